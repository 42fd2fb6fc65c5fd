using System;
using System.Collections.Generic;
using UnityEngine;
using Translation;

/// <summary>
/// Where the legal texts (EULA, privacy policy) shown to the player come from.
/// </summary>
public enum LegalRegion
{
    NA,
    EU,
    GERMANY,
    ROW
}

/// <summary>
/// Turns text keys into the player's language. Each language is a text file shipped under
/// Resources/Localization (one "KEY=text" a line, see <see cref="LocalizationTable"/>). A key the
/// language does not have falls back to the default language, and then to the key itself.
/// </summary>
public class LocalizationManager : IInitializable, ILoggable
{
    public const string DEFAULT_LANGUAGE = "ENG_US";
    public static readonly string[] ALL_LANGUAGE_CODES = { "ENG_US", "FRE_FR", "GER_DE", "ITA_IT", "SPA_ES", "POR_BR", "RUS_RU", "JPN_JP", "KOR_KR", "CHI_CN", "CHI_TW" };

    public static string[] AllLanguageCodes
    {
        get { return ALL_LANGUAGE_CODES; }
    }

    private const string LOCALIZATION_FOLDER = "Localization/";
    private const string OVERRIDE_LANGUAGE_KEY = "OverrideLanguage";
    private const string COUNTRY_KEY_PREFIX = "COUNTRY_NAME_";

    private static readonly string[] EU_COUNTRY_CODES = { "AT", "BE", "BG", "CY", "CZ", "DK", "EE", "ES", "FI", "FR", "GB", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };

    private Dictionary<string, string> _defaultTable;
    private Dictionary<string, string> _table = new Dictionary<string, string>();
    private string _language;

    public static LocalizationManager Instance
    {
        get { return Injector.Instance.Get<LocalizationManager>(); }
    }

    public LegalRegion LegalRegion { get; private set; }

    public string Language
    {
        get { return _language; }
    }

    /// <summary>
    /// Gives a newly made element the font of the current language. Every language shipped here
    /// reads in the elements' own font, so nothing changes.
    /// </summary>
    public static void UpdateFontsInElement(iGUI.iGUIElement element)
    {
    }

    /// <summary>
    /// The font for languages the default font cannot draw; null when the default serves, as it
    /// does for every language shipped here.
    /// </summary>
    public static Font LoadAlternativeFontToInquisition()
    {
        return null;
    }

    public void Initialize(Action initializedCallback = null)
    {
        string overrideLanguage = GetOverrideLanguage();
        if (string.IsNullOrEmpty(overrideLanguage))
        {
            LoadDefaultLanguage();
        }
        else
        {
            LoadLanguage(overrideLanguage, false);
        }
        if (initializedCallback != null)
        {
            initializedCallback();
        }
    }

    public string Localize(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        EnsureLoaded();
        string text;
        if (_table.TryGetValue(key, out text) || _defaultTable.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public string LocalizeString(string key)
    {
        return Localize(key);
    }

    public string LocalizeAndFormat(string key, params object[] args)
    {
        string text = Localize(key);
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            this.LogError("Text for " + key + " does not take " + args.Length + " values: " + text);
            return text;
        }
    }

    /// <summary>
    /// The language the player picked, or empty when the device's language is used.
    /// </summary>
    public string GetOverrideLanguage()
    {
        return PlayerPrefs.GetString(OVERRIDE_LANGUAGE_KEY, string.Empty);
    }

    public void LoadDefaultLanguage()
    {
        PlayerPrefs.DeleteKey(OVERRIDE_LANGUAGE_KEY);
        LoadTable(DEFAULT_LANGUAGE);
    }

    /// <summary>
    /// Loads a language by code ("ENG_US"); saveAsOverride keeps it as the player's choice.
    /// </summary>
    public void LoadLanguage(string languageCode, bool saveAsOverride)
    {
        if (saveAsOverride)
        {
            PlayerPrefs.SetString(OVERRIDE_LANGUAGE_KEY, languageCode);
        }
        LoadTable(languageCode);
    }

    public void LoadLanguage(LanguageType language, bool saveAsOverride)
    {
        LoadLanguage(language.ToString(), saveAsOverride);
    }

    /// <summary>
    /// Picks the language from the device's language and country codes ("fr", "CA" gives
    /// FRE_FR), unless the player chose one, and sets the legal region from the country.
    /// </summary>
    public void LoadLanguageFromCodes(string languageCode, string countryCode)
    {
        string country = (countryCode ?? string.Empty).ToUpperInvariant();
        LegalRegion = country == "DE" ? LegalRegion.GERMANY
            : Array.IndexOf(EU_COUNTRY_CODES, country) >= 0 ? LegalRegion.EU
            : (country == "US" || country == "CA" || country == string.Empty) ? LegalRegion.NA
            : LegalRegion.ROW;

        if (!string.IsNullOrEmpty(GetOverrideLanguage()))
        {
            return;
        }
        string prefix = LanguagePrefix((languageCode ?? string.Empty).ToLowerInvariant());
        foreach (string code in ALL_LANGUAGE_CODES)
        {
            if (code.StartsWith(prefix) && (prefix != "CHI" || code.EndsWith(country == "TW" || country == "HK" || country == "MO" ? "TW" : "CN")))
            {
                LoadTable(code);
                return;
            }
        }
        LoadTable(DEFAULT_LANGUAGE);
    }

    private static string LanguagePrefix(string languageCode)
    {
        switch (languageCode.Length >= 2 ? languageCode.Substring(0, 2) : languageCode)
        {
            case "fr": return "FRE";
            case "de": return "GER";
            case "it": return "ITA";
            case "es": return "SPA";
            case "pt": return "POR";
            case "ru": return "RUS";
            case "ja": return "JPN";
            case "ko": return "KOR";
            case "zh": return "CHI";
            default: return "ENG";
        }
    }

    /// <summary>
    /// The country keys ("COUNTRY_NAME_US", …) the texts hold.
    /// </summary>
    public List<string> GetAllCountries()
    {
        EnsureLoaded();
        List<string> countries = new List<string>();
        foreach (string key in _defaultTable.Keys)
        {
            if (key.StartsWith(COUNTRY_KEY_PREFIX))
            {
                countries.Add(key);
            }
        }
        return countries;
    }

    private void EnsureLoaded()
    {
        if (_defaultTable == null)
        {
            LoadTable(DEFAULT_LANGUAGE);
        }
    }

    private void LoadTable(string languageCode)
    {
        if (_defaultTable == null)
        {
            _defaultTable = ReadTable(DEFAULT_LANGUAGE) ?? new Dictionary<string, string>();
        }
        Dictionary<string, string> table = languageCode == DEFAULT_LANGUAGE ? _defaultTable : ReadTable(languageCode);
        if (table == null)
        {
            this.LogWarning("No texts for language " + languageCode + ", using " + DEFAULT_LANGUAGE);
            languageCode = DEFAULT_LANGUAGE;
            table = _defaultTable;
        }
        _language = languageCode;
        _table = table;
    }

    private Dictionary<string, string> ReadTable(string languageCode)
    {
        TextAsset file = Resources.Load(LOCALIZATION_FOLDER + languageCode) as TextAsset;
        return file == null ? null : LocalizationTable.Parse(file.text);
    }
}
