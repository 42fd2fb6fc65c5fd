/// <summary>
/// The real-money purchase in progress with the store platform: the product and what it costs,
/// and the platform's receipt once it answers.
/// </summary>
public class CurrentPremiumCurrencyTransactionDO : DomainObject
{
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _ProductId; public string ProductId { get { return _ProductId; } set { _ProductId = value; Change(); } }
    private int _ItemType; public int ItemType { get { return _ItemType; } set { _ItemType = value; Change(); } }
    private int _PaymentCurrency; public int PaymentCurrency { get { return _PaymentCurrency; } set { _PaymentCurrency = value; Change(); } }
    private int _PaymentAmountInCents; public int PaymentAmountInCents { get { return _PaymentAmountInCents; } set { _PaymentAmountInCents = value; Change(); } }
    private string _Receipt; public string Receipt { get { return _Receipt; } set { _Receipt = value; Change(); } }
    private string _Signature; public string Signature { get { return _Signature; } set { _Signature = value; Change(); } }
}
