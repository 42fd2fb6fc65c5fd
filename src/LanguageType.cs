/// <summary>
/// The game's languages (LanguageUtil converts them to and from the server's language codes).
/// </summary>
public enum LanguageType
{
    ENG_US,
    FRE_FR,
    ITA_IT,
    GER_DE,
    SPA_XM,
    POR_BR,
    DUT_NL,
    RUS_RU,
    JPN_JP,
    KOR_KR,
    CHS_CN,
    CHT_CN
}
