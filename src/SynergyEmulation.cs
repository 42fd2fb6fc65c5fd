/*
 * Provides the web-build Synergy service: it answers identity, store and telemetry queries from
 * injected plugins and runs Facebook Canvas purchases through a state machine. PurchaseItem opens
 * the payment dialog and sets PURCHASING. PaymentCallback stores the parsed Facebook response in a
 * static FBPurchase and sets PURCHASED. Each TickInProgressTransaction call moves the purchase one
 * step forward, through crediting on the game server and timeouts, to a DONE step that reports the
 * result and returns to NONE. Services.BuyItem does the server credit, and its callbacks decide
 * whether the purchase is credited, given up, or left to time out. Game telemetry is gated by a
 * stored opt-out flag; required telemetry is not.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Protos;
using UnityEngine;

public class SynergyEmulation : PrototypeSynergyService
{
    [Inject] LifecycleController                        _lifecycleController;
    [Inject] IGameServicePlugin                         _gameServicePlugin;
    [Inject] PurchaseResultHelper                       _purchaseResultHelper;
    [Inject] public Client                              _client;
    [Inject] public WebPlayerTelemetryManager           _telemetryManager;
    [Inject] NanigansTelemetry                          _nanigansTelemetry;
          
    private const string                                SELL_ID = "869371";
    private const string                                DUMMY_DEVICE_ID = "";

    /// <summary>
    /// Subscribes the exit handler, which Reset removes, and then runs the callback synchronously
    /// with this instance.
    /// </summary>
    override public void Initialize( InstanceInitializedCallback initializedCallback = null )
    {
        this.Log( "Initialize()" ); 
        _lifecycleController.SubscribeOnExit( HandleOnExit );

        if( initializedCallback != null ) {
            initializedCallback( this );
        }
    }
    
    override public void Reset()
    {
        _lifecycleController.UnsubscribeOnExit( HandleOnExit );
    }
    
    private void HandleOnExit()
    {
    }

    override public string GetSellID() {
        return SELL_ID;
    }

    override public string GetSynergyID()
    {
        return _domain.Player.SynergyId;
    }

    override public string GetEADeviceID()
    {
        return string.Empty;
    }

    override public bool IsSetup()
    {
        // IsSetup and IsSynergyAvail both report only whether the game service plugin has
        // authenticated.
        return _gameServicePlugin.HasBeenAuthenticated;
    }

    override public bool IsSynergyAvail()
    {
        return _gameServicePlugin.HasBeenAuthenticated;
    }
    
    bool _mtxCatalogLoaded;
    /// <summary>
    /// Set true as soon as a catalog load is requested, before its callback runs, and only when a
    /// callback was supplied.
    /// </summary>
    override public bool IsMTXCatalogLoaded() {
        return _mtxCatalogLoaded;
    }

    override public void LoadMTXCatalog( UserLoadMTXCatalogCallback userLoadMTXCatalogCallback )
    {
        if( userLoadMTXCatalogCallback != null )
        {
            WebPlatformStoreSupport.Instance.LoadData( () => { userLoadMTXCatalogCallback(); } );
            _mtxCatalogLoaded = true;
        }
    }
    
    override public string GetFormattedItemPrice( string sku )
    {
        // The SKU must be numeric; int.Parse throws on anything else.
        return WebPlatformStoreSupport.Instance.GetFormattedPrice( int.Parse( sku ) );
    }

    /// <summary>
    /// Records when focus returns. PurchaseItem resets this to 0, so the PURCHASING timeout starts
    /// counting only after the app regains focus following the payment dialog.
    /// </summary>
    override public void OnApplicationFocus( bool focus ) {
        if( focus ) {
            _appInFocusAt = Time.time;
        }
    }

    override public int CheckForRecoveredTransactions()
    {
        return 0;
    }

    override public bool ProcessNextRecoveredTransaction()
    {
        return false;
    }

    override protected bool ProcessNextPendingTransaction()
    {
        return false;
    }

    /// <summary>
    /// Returns true once the payment dialog is requested. The outcome arrives later through
    /// PaymentCallback and the state machine. It refuses to start when the plugin is not
    /// authenticated or a purchase is already past NONE.
    /// </summary>
    override public bool PurchaseItem( string sellID ) 
    {
        this.Log( "redirected to WebPurchaseItem(" + sellID + ")" );
        if( _gameServicePlugin == null )
        {
            _gameServicePlugin = Injector.Instance.Get<IGameServicePlugin>();
        }            

        if( !_gameServicePlugin.HasBeenAuthenticated )
        {
            this.LogError( "WebPurchaseItem() failed: FB SDK not setup!" );
            return false;
        }
            
        if( _purchaseState != PurchaseState.NONE )
        {
            this.LogError( "PurchaseItem() failed: Purchase already in progress..." );
            return false;
        }
            
        // Clearing the result here lets the DONE step tell a purchase that never set a result from
        // one that did.
        SetPurchaseResult( PurchaseResult.UNDEFINED );
        SetPurchaseState( PurchaseState.PURCHASING );
        _appInFocusAt = 0.00f;
            
        // The sell ID must be numeric; Convert.ToInt32 throws otherwise.
        var productUrl = WebPlatformStoreSupport.Instance.GetProductUrl( Convert.ToInt32( sellID ) );
        this.LogInfo( "ProductUrl = " + productUrl );
            
        // Ensure fullscreen is disabled if on OSX
        if( Application.platform == RuntimePlatform.OSXWebPlayer &&
           Screen.fullScreen )
        {
            Screen.fullScreen = false;
        }
        
        const string nanigansTrackingId = "purchaseitem";
        // A new GUID is made for each purchase and passed with the product URL to the Facebook
        // Canvas payment call.
        string guid = System.Guid.NewGuid().ToString();
        this.Log( "PurchaseItem: GUID generation for Nanigans: "+guid );
        FB.Canvas.Pay( productUrl, nanigansTrackingId, 1, 0, 0, guid, null, null, PaymentCallback );

        // PaymentCallback reads this static value into the FBPurchase and then clears it.
        _sellID = sellID;
            
        return true;
    }
    
    Action<string> _mtxNotificationCallback;
    override public void SetMTXNotificationCallback( Action<string> value )
    {
        _mtxNotificationCallback = value;
    }
    
    override public Action<string> GetMTXNotificationCallback()
    {
        return _mtxNotificationCallback;
    }
    
    /// <summary>
    /// Static, so it is shared by every instance. It holds the sell ID between PurchaseItem and
    /// PaymentCallback.
    /// </summary>
    private static string _sellID = null;

    /// <summary>
    /// Holds the Facebook payment response fields as strings. The constructor fills every field
    /// except productId with an empty string.
    /// </summary>
    private struct FBPurchase
    {
        public string paymentID;
        public string paymentCurrency;
        public string amount;
        public string signedRequest;
        public string requestID;
        public string quantity;
        public string status;
        public string productId;
        public string errorCode;
        public string errorMessage;

        public FBPurchase(string prodID){
            this.paymentID = string.Empty; // This value will be assigned during process receiving message
            this.paymentCurrency = string.Empty;
            this.amount = string.Empty;
            this.signedRequest = string.Empty;
            this.requestID = string.Empty;
            this.quantity = string.Empty;
            this.status = string.Empty;
            this.errorCode = string.Empty;
            this.errorMessage = string.Empty;
            this.productId = prodID;
        }
    }

    /// <summary>
    /// Moves to PURCHASED whether or not Facebook reported an error; the PURCHASED tick decides. A
    /// response that does not deserialize to a JSON object leaves dict null, and the first GetValue
    /// call then throws.
    /// </summary>
    private void PaymentCallback(FBResult result)
    {
        this.LogInfo("PaymentCallback " + result.Text);

        var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
        FBPurchase fbPurchase = new FBPurchase(_sellID);

        fbPurchase.errorCode = GetValue(dict, "error_code");
        fbPurchase.errorMessage = GetValue(dict, "error_message");
        fbPurchase.paymentID = GetValue(dict, "payment_id");
        fbPurchase.amount = GetValue(dict, "amount");
        fbPurchase.paymentCurrency = GetValue(dict, "currency");
        fbPurchase.quantity = GetValue(dict, "quantity");
        fbPurchase.requestID = GetValue(dict, "request_id");
        fbPurchase.signedRequest = GetValue(dict, "signed_request");
        fbPurchase.status = GetValue(dict, "status");

		_sellID = null;
        _facebookPurchase = fbPurchase;
        SetPurchaseState(PurchaseState.PURCHASED);
    }

    /// <summary>
    /// A missing key gives an empty string. A present value is converted with ToString, so numbers
    /// become their text form.
    /// </summary>
    private string GetValue(Dictionary<string, object> dict, string key)
    {
        object output;
        if(!dict.TryGetValue(key, out output)){
            this.Log("Reading Facebook response. There is no " + key);
            output = string.Empty;
        }
        return output.ToString();
    }
    
    /// <summary>
    /// Holds Time.time when the server credit started; 0 means no credit timer is running.
    /// </summary>
    float   _timeSinceBuyItem;
    /// <summary>
    /// 0 means the PURCHASING timeout is not armed.
    /// </summary>
    float   _appInFocusAt;

    bool    _completedCreditTransactionSucceeded = false;
    string _completedCreditTransactionError;

    readonly float _purchasingForegroundTimeout = 10f;
    readonly float _creditingTimeout = 40f;

    /// <summary>
    /// Static, so the last Facebook response is shared across instances until the next
    /// PaymentCallback replaces it.
    /// </summary>
    static FBPurchase _facebookPurchase;

    /// <summary>
    /// Advances at most one state per call, and does nothing while the state is NONE.
    /// </summary>
    override protected void TickInProgressTransaction()
    {
        if( _purchaseState == PurchaseState.NONE )
        {
            return;
        }
        
        this.Log("TickInProgressTransaction() Current progress state " + _purchaseState);
        switch( _purchaseState )
        {
            case PurchaseState.PURCHASING:
                // With focus regained at t = 100, the purchase is cancelled on the first tick
                // after t = 110 if Facebook has not answered.
                if( _appInFocusAt > 0.00f && Time.time > _appInFocusAt + _purchasingForegroundTimeout )
                {
                    // It's been too long since the browser was interacted with...
                    _appInFocusAt = 0.00f;
                    this.Log( "Timeout expired waiting for Facebook purchase callback." );
                    SetPurchaseResult( PurchaseResult.FAILURE_PURCHASE_CANCELLED );
                    SetPurchaseState( PurchaseState.DONE );
                }
                break;

            case PurchaseState.PURCHASED:
                this.Log( "Transaction completed. Granting/Finalizing..." );
                //  ..and proceed to the next step in the state machine.
                if (string.IsNullOrEmpty(_facebookPurchase.errorCode)
                            && string.IsNullOrEmpty(_facebookPurchase.errorMessage))
                {
                    // A response with both error fields empty counts as paid. The error branch
                    // maps code 1383010 to a cancelled result and every other code, 1383051
                    // included, to FAILURE_UNKNOWN.
                    SetPurchaseState( PurchaseState.WAITING_TO_CREDIT );
                }
                else
                {
                    this.Log( "error_code: " + _facebookPurchase.errorCode);
                    this.Log( "error_message: " + _facebookPurchase.errorMessage);
                    SetPurchaseActionPending( false ); //exit
                    if (_facebookPurchase.errorCode.Equals("1383010")){
                        SetPurchaseResult( PurchaseResult.FAILURE_PURCHASE_CANCELLED );
                    }else if (_facebookPurchase.errorCode.Equals("1383051")){
                        SetPurchaseResult( PurchaseResult.FAILURE_UNKNOWN );
                    }else {
                        SetPurchaseResult( PurchaseResult.FAILURE_UNKNOWN );
                    }
                    SetPurchaseState( PurchaseState.DONE );
                }
                break;
                
            case PurchaseState.WAITING_TO_CREDIT:
                // The state moves to CREDITING before the server call so that a Completed
                // callback, if it runs at once, sets CREDITED or DONE after it rather than being
                // overwritten. The signed request is sent as the receipt, with a fixed currency
                // value of 6 and an empty signature.
                SetPurchaseState( PurchaseState.CREDITING );
                CreditFacebookPremiumPurchaseOnGameServer(
                    _facebookPurchase.requestID,
                    _facebookPurchase.productId,
                    6,
                    _facebookPurchase.signedRequest,
                    String.Empty,  // no receipt
                    String.Empty);
                SetPurchaseActionPending( false ); //exit
                break;

            case PurchaseState.CREDITING:
                // With a credit started at t = 200 and no Completed callback, the state returns to
                // WAITING_TO_CREDIT on the first tick after t = 240, and the next tick resubmits.
                if( _timeSinceBuyItem != 0.00f && 
                    Time.time > _timeSinceBuyItem + _creditingTimeout )
                {
                    // Attempted credit on server timed out
                    this.Log("Purchase credit attempt timed out. (> " + _creditingTimeout + " seconds)");
                    _timeSinceBuyItem = 0.00f;
                    SetPurchaseState( PurchaseState.WAITING_TO_CREDIT );
                }
                break;
                
            case PurchaseState.CREDITED:
                SetPurchaseState( PurchaseState.DONE );
                // SUCCESS is applied only when nothing earlier set a result.
                if( _purchaseResult == PurchaseResult.UNDEFINED ) {
                    SetPurchaseResult( PurchaseResult.SUCCESS );
                }
                break;

            case PurchaseState.DONE:
                // A registered user callback receives the result, with UNDEFINED reported as
                // FAILURE_UNKNOWN. Without one, the helper is told only about defined results.
                // Returning to NONE then allows the next PurchaseItem.
                if (UserPurchaseItemCallback != null) {
                    
                    if( _purchaseResult != PurchaseResult.UNDEFINED ) {
                        FireAndForgetUserPurchaseItemCallback( _purchaseResult );
                    } else {
                        FireAndForgetUserPurchaseItemCallback( PurchaseResult.FAILURE_UNKNOWN );
                    }
                } else {
                    if( _purchaseResult != PurchaseResult.UNDEFINED ) {
                        _purchaseResultHelper.PurchaseCompleted( _purchaseResult );
                    }
                }
                SetPurchaseState( PurchaseState.NONE );
                break;
        }
    }
    
    /// <summary>
    /// Resets the success flag and starts the credit timer used by the CREDITING timeout. The
    /// transaction ID is only logged, and the product ID goes to the Completed handler for
    /// telemetry. The profile started here ends in OnProcessFacebookReceiptCompleted.
    /// </summary>
    public void CreditFacebookPremiumPurchaseOnGameServer(
        string  transactionId,
        string  productId,
        int     paymentCurrency,
        string  receipt,
        string  signature,
        string  version = "")
    {
        Profile.StartProfile( "PremiumPurchase-CreditPurchase" );
        _completedCreditTransactionSucceeded = false;
        _timeSinceBuyItem = Time.time;

        BlockMTXReceiptCrediting = true;
        
        this.LogInfo( "Services.BuyItem: transactionId = "+ transactionId );
        this.LogInfo( "Services.BuyItem: productId = " + productId );
        this.LogInfo( "Services.BuyItem: Receipt = " + receipt );
        this.LogInfo( "Services.BuyItem: PaymentCurrency = " + paymentCurrency );
        this.LogInfo( "Services.BuyItem: Signature = " + signature );
        this.LogInfo( "Services.BuyItem: StorePlatform = " + Client.Instance.GetStorePlatform() );
        this.LogInfo( "Services.BuyItem: StoreVersion = " + version );
        // Completed reads the flag and error that Succeeded or Failed record. Because the flag was
        // reset above, a completion with no success callback counts as a failure.
        var serviceActions = new ServiceActions(null, null, null, true, true, true) {
                Completed = () => OnProcessFacebookReceiptCompleted(productId, receipt),
                Succeeded = OnProcessFacebookReceiptSuccess,
                Failed = OnProcessFacebookReceiptFailed,
            };
        Services.BuyItem(
                serviceActions,
                new StoreTransactionRequest {
                    Receipt         = receipt,
                    PaymentCurrency = paymentCurrency,
                    Signature       = signature,
                    StorePlatform   = Client.Instance.GetStorePlatform(),
                    StoreVersion    = version
                });
    }
    
    void OnProcessFacebookReceiptSuccess() {
        this.LogInfo("OnProcessFacebookReceiptSuccess");
        _completedCreditTransactionSucceeded = true;
        _completedCreditTransactionError = string.Empty;
    }
    
    void OnProcessFacebookReceiptFailed(string error) {
        this.LogInfo("OnProcessFacebookReceiptFailed");
        _completedCreditTransactionSucceeded = false;
        _completedCreditTransactionError = error;
    }
    
    void OnProcessFacebookReceiptCompleted(string productId, string receiptData) {
        this.LogInfo("OnProcessFacebookReceiptCompleted");
        // Clearing the timer stops the CREDITING timeout from firing for this attempt.
        _timeSinceBuyItem = 0.00f;
        if( _completedCreditTransactionSucceeded )
        {
            this.Log( "Receipt submitted/credited successfully" );
            SetPurchaseState( PurchaseState.CREDITED ); // Credit succeeded!

            //Skip telemetry if the dev store is enabled
            if( !Client.Instance.GetDevStoreEnabled() )
            {
                SendRequiredTelemetryEvent( (int)SynergyLogEventType.FRONTEND_STORE_PURCHASE_FINISH, SynergyTrackingEventKey.DOLLAR_PRICE, productId, SynergyTrackingEventKey.STORE_PROVIDER, "StoreTabsPopup", SynergyTrackingEventKey.UNDEFINED, string.Empty );
                // The first dollar parameter carries the price in cents as text, and the third
                // slot carries the product ID.
                SendGameTelemetryEvent( (int)SynergyLogEventType.GSF_PREMIUM_PURCHASE_SUCCESS, SynergyTrackingEventKey.DOLLAR_PRICE, Injector.Instance.Get<Domain>().Store.GetDollarValueInCents(productId).ToString(), SynergyTrackingEventKey.STORE_PROVIDER, Client.Instance.GetStorePlatform().ToString(), SynergyTrackingEventKey.DOLLAR_PRICE, productId );

                // Report an in-app purchase event to Nanigans
                _nanigansTelemetry.PostPurchaseEvent(productId, _facebookPurchase.requestID);
            }
        }
        else
        {
            // Credit failed...
            this.Log( "Receipt submission failed. Error: " + _completedCreditTransactionError );
            //  Check if the receipt was invalid - seems the server already processed the transaction                                    
            if (_completedCreditTransactionError != null && _completedCreditTransactionError.Contains("INVALIDRECEIPT"))
            {
                // No result is set here, so the DONE step reports FAILURE_UNKNOWN to a registered
                // callback and nothing to the helper. Error text matching none of these checks
                // leaves the state unchanged.
                SetPurchaseState( PurchaseState.DONE ); // Give up
                this.Log( "Game server rejected receipt: \n\t" + receiptData );
            }
            //  Check if the payment is still pending
            else if (_completedCreditTransactionError.Contains("PAYMENTPENDING"))
            {
                // A pending payment ends the purchase with a delayed result and turns on the
                // player's pending-payment icon.
                SetPurchaseResult(PurchaseResult.DELAYED_TRANSACTION_PENDING);
                SetPurchaseState(PurchaseState.DONE); // Give up
                _domain.Player.ShowPendingPaymentIcon = true;
            
            }//  All other error reasons are server issues
            else if (_completedCreditTransactionError.Contains("SERVER_ERROR")
                    || _completedCreditTransactionError.Contains("INVALID_DATA"))
            {
                SetPurchaseState(PurchaseState.DONE); // Give up
                SetPurchaseResult(PurchaseResult.FAILURE_UNKNOWN);
            }
        }
        
        Profile.EndProfile( "PremiumPurchase-CreditPurchase" );
    }
    
    override public bool ReceiptQueueIsEmpty()
    {
        // Always reports an empty queue, just as the recovered and pending transaction methods
        // above always report none.
        return true;
    }    
    

    private const string                            TELEMETRY_ENABLED_PREF_KEY = "TelemetryEnabled";
    private bool                                    _optionalTelemetryEnabledPrefRead = false;
    private bool                                    _optionalTelemetryEnabled = true;
    
    override public bool IsOptionalTelemetryEnabled() {
        if( !_optionalTelemetryEnabledPrefRead )
        {
            // Read from shared prefs only once, on first use. The current value, true, is the
            // default when nothing is stored.
            _optionalTelemetryEnabled = Injector.Instance.Get<LocalPrefs>().GetSharedBool( TELEMETRY_ENABLED_PREF_KEY, _optionalTelemetryEnabled );
            _optionalTelemetryEnabledPrefRead = true;
        }
        return _optionalTelemetryEnabled;
    }

    override public void SetOptionalTelemetryEnabled( bool enabled ) {
        _optionalTelemetryEnabled = enabled;
        // Stores the choice as well as caching it. Turning telemetry off sends a required event,
        // which is not gated, so the opt-out itself is still recorded.
        Injector.Instance.Get<LocalPrefs>().SetSharedBool( TELEMETRY_ENABLED_PREF_KEY, _optionalTelemetryEnabled, true );
        if( !enabled )
        {
            SendRequiredTelemetryEvent( (int)SynergyLogEventType.CORE_SELECT_NO_TELEMETRY_NAMED );
        }
    }

    override public void SendGameTelemetryEvent(
        int eventType,
        SynergyTrackingEventKey param1Type = SynergyTrackingEventKey.UNDEFINED,
        string param1Value = "",
        SynergyTrackingEventKey param2Type = SynergyTrackingEventKey.UNDEFINED,
        string param2Value = "",
        SynergyTrackingEventKey param3Type = SynergyTrackingEventKey.UNDEFINED,
        string param3Value = "")
    {
        // Nanigans sees every game event whatever the opt-out. Only the telemetry manager call is
        // gated.
        _nanigansTelemetry.TryToUseSynergyEvent(eventType, param1Type, param1Value, param2Type, param2Value, param3Type, param3Value);
        if( IsOptionalTelemetryEnabled() )
        {
            _telemetryManager.SendLogEvent(
                    eventType,
                    param1Type,
                    param1Value,
                    param2Type,
                    param2Value,
                    param3Type,
                    param3Value
            );
        }
    }
    
    override public void SendRequiredTelemetryEvent(
        int eventType,
        SynergyTrackingEventKey param1Type = SynergyTrackingEventKey.UNDEFINED,
        string param1Value = "",
        SynergyTrackingEventKey param2Type = SynergyTrackingEventKey.UNDEFINED,
        string param2Value = "",
        SynergyTrackingEventKey param3Type = SynergyTrackingEventKey.UNDEFINED,
        string param3Value = "")
    {
        // Unlike game events, required events always reach both Nanigans and the telemetry
        // manager.
        _nanigansTelemetry.TryToUseSynergyEvent(eventType, param1Type, param1Value, param2Type, param2Value, param3Type, param3Value);
        _telemetryManager.SendLogEvent(
                eventType,
                param1Type,
                param1Value,
                param2Type,
                param2Value,
                param3Type,
                param3Value
        );
    }
}
