/// <summary>
/// Converts between device language codes, lowercase language strings and LanguageType values, and
/// maps each type to a localization key that names it. GetLanguageCode produces strings such as
/// "zh-hans" that ConvertLanguageStringToEnum accepts, and ConvertLanguageTypeToString reverses
/// that conversion. Any unrecognized input is logged and falls back to English.
/// </summary>
public class LanguageUtil
{
    /// <summary>
    /// These values are lowercase because GetLanguageCode lowercases the device code before
    /// comparing against them.
    /// </summary>
    private const string CHINESE = "zh";
    private const string TRADITIONAL_CHINESE = "zh-hant";
    private const string SIMPIFIED_CHINESE = "zh-hans";

    public static string GetLanguageCode()
    {
        // Lowercasing lets device codes such as "ZH" or "En" match the comparison below and the
        // case labels in ConvertLanguageStringToEnum.
        string retVal = DeviceUtil.GetDeviceLanguageCode().ToLower();

        // Only an exact "zh" is refined by country, and any other code, including one that already
        // carries a script suffix, is returned unchanged.
        if(retVal.Equals(LanguageUtil.CHINESE))
        {
            string countryCode = DeviceUtil.GetDeviceCountryCode().ToLower();
            // Taiwan, Hong Kong and Macau get traditional script, and every other country,
            // including an empty code, gets simplified. For example, language "ZH" with country
            // "HK" yields "zh-hant".
            if(countryCode == "tw" || countryCode == "hk" || countryCode == "mo")
            {
                retVal = LanguageUtil.TRADITIONAL_CHINESE;
            }
            else
            {
                retVal = LanguageUtil.SIMPIFIED_CHINESE;
            }
        }

        return retVal;
    }
    
    /// <summary>
    /// Returns the localization key for the text that names the given language.
    /// </summary>
    public static string GetLocKeyForLanguageType(LanguageType language)
    {
        switch(language)
        {
        case LanguageType.CHS_CN:
            return "LANGUAGE_CHINESE_SIMPLIFIED";
        case LanguageType.CHT_CN:
            return "LANGUAGE_CHINESE_TRADITIONAL";
        case LanguageType.DUT_NL:
            return "LANGUAGE_DUTCH";
        case LanguageType.ENG_US:
            return "LANGUAGE_ENGLISH";
        case LanguageType.FRE_FR:
            return "LANGUAGE_FRENCH";
        case LanguageType.GER_DE:
            return "LANGUAGE_GERMAN";
        case LanguageType.ITA_IT:
            return "LANGUAGE_ITALIAN";
        case LanguageType.JPN_JP:
            return "LANGUAGE_JAPANESE";
        case LanguageType.KOR_KR:
            return "LANGUAGE_KOREAN";
        case LanguageType.POR_BR:
            return "LANGUAGE_PORTUGUESE";
        case LanguageType.RUS_RU:
            return "LANGUAGE_RUSSIAN";
        case LanguageType.SPA_XM:
            return "LANGUAGE_SPANISH";
        // An unlisted value is logged and gets the English key, so callers still receive a key
        // they can look up.
        default:
            Log.Error("Invalid LanguageType: " + language);
            return "LANGUAGE_ENGLISH";
        }

    }

    /// <summary>
    /// Matching is exact and case-sensitive, so the input should be lowercase like GetLanguageCode
    /// output, and "EN" or "en-US" falls to the default.
    /// </summary>
    public static LanguageType ConvertLanguageStringToEnum(string languageString)
    {
        LanguageType retVal;
        switch (languageString)
        {
            case "en":
                retVal = LanguageType.ENG_US;
                break;
            case "fr":
                retVal = LanguageType.FRE_FR;
                break;
            case "it":
                retVal = LanguageType.ITA_IT;
                break;
            case "de":
                retVal = LanguageType.GER_DE;
                break;
            case "es":
                retVal = LanguageType.SPA_XM;
                break;
            case "pt":
                retVal = LanguageType.POR_BR;
                break;
            case "ja":
                retVal = LanguageType.JPN_JP;
                break;
            case "ko":
                retVal = LanguageType.KOR_KR;
                break;
            case "ru":
                retVal = LanguageType.RUS_RU;
                break;
            case "nl":
                retVal = LanguageType.DUT_NL;
                break;
            // Chinese is only recognized with its script suffix, so a bare "zh" becomes English,
            // which is why GetLanguageCode expands it first.
            case LanguageUtil.SIMPIFIED_CHINESE:
                retVal = LanguageType.CHS_CN;
                break;
            case LanguageUtil.TRADITIONAL_CHINESE:
                retVal = LanguageType.CHT_CN;
                break;
            // An unrecognized string is logged and English is returned, so callers always get a
            // LanguageType.
            default:
                retVal = LanguageType.ENG_US;
                Log.Error("Unknown language string: " + languageString);
                break;
        }

        return retVal;
    }

    /// <summary>
    /// For each listed type, feeding the result back into ConvertLanguageStringToEnum gives the
    /// same type, for example CHT_CN becomes "zh-hant" and then CHT_CN again.
    /// </summary>
    public static string ConvertLanguageTypeToString(LanguageType languageType)
    {
        string retVal;
        switch (languageType)
        {
            case LanguageType.ENG_US:
                retVal = "en";
                break;
            case LanguageType.FRE_FR:
                retVal = "fr";
                break;
            case LanguageType.ITA_IT:
                retVal = "it";
                break;
            case LanguageType.GER_DE:
                retVal = "de";
                break;
            case LanguageType.SPA_XM:
                retVal = "es";
                break;
            case LanguageType.POR_BR:
                retVal = "pt";
                break;
            case LanguageType.JPN_JP:
                retVal = "ja";
                break;
            case LanguageType.KOR_KR:
                retVal = "ko";
                break;
            case LanguageType.RUS_RU:
                retVal = "ru";
                break;
            case LanguageType.DUT_NL:
                retVal = "nl";
                break;
            case LanguageType.CHS_CN:
                retVal = LanguageUtil.SIMPIFIED_CHINESE;
                break;
            case LanguageType.CHT_CN:
                retVal = LanguageUtil.TRADITIONAL_CHINESE;
                break;
            // Any value outside the listed cases is logged and reported as "en".
            default:
                retVal = "en";
                Log.Error("Unknown language type: " + languageType.ToString());
                break;
        }

        return retVal;
    }
}
