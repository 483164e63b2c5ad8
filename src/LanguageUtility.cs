using System.Collections.Generic;
using System.Globalization;
using AS;

/// <summary>
/// Texts of the Language table in the option language.
/// </summary>
public static class LanguageUtility
{
    /// <summary>
    /// The bundle table first, then the built-in one. Never null: an empty key gives "", and a
    /// missing key or empty cell gives the key itself.
    /// </summary>
    public static string GetDescription(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        string text = GetText(CSVDataManager.LANGUAGE, key);
        if (string.IsNullOrEmpty(text))
        {
            text = GetText(CSVDataManager.DEFAULT_LANGUAGE, key);
        }

        return string.IsNullOrEmpty(text) ? key : text;
    }

    private static string GetText(Dictionary<string, LanguageCSVData> table, string key)
    {
        LanguageCSVData data;
        if (table == null || !table.TryGetValue(key, out data))
        {
            return null;
        }

        switch (OptionDataManager.Instance.LanguageType)
        {
            case LanguageType.KO_KR: return data.Korean;
            case LanguageType.JA_JP: return data.Japanese;
            case LanguageType.ID_ID: return data.Indonesia;
            case LanguageType.ZH_CN: return data.ChineseSimplified;
            case LanguageType.ZH_TW: return data.ChineseTraditional;
            case LanguageType.PT_PT: return data.Portuguese;
            case LanguageType.ES_ES: return data.Spanish;
            case LanguageType.RU_RU: return data.Russian;
            case LanguageType.TH_TH: return data.Thai;
            case LanguageType.FR_FR: return data.French;
            case LanguageType.DE_DE: return data.German;
            case LanguageType.IT_IT: return data.Italian;
            case LanguageType.TR_TR: return data.Turkish;
            case LanguageType.VI_VN: return data.Vietnamese;
            default: return data.English;
        }
    }

    /// <summary>
    /// The device language (the host's UI culture), or English when the game has no column for it.
    /// </summary>
    public static LanguageType GetDefaultLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        switch (culture.TwoLetterISOLanguageName)
        {
            case "ko": return LanguageType.KO_KR;
            case "ja": return LanguageType.JA_JP;
            case "id": return LanguageType.ID_ID;
            case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? LanguageType.ZH_TW : LanguageType.ZH_CN;
            case "pt": return LanguageType.PT_PT;
            case "es": return LanguageType.ES_ES;
            case "ru": return LanguageType.RU_RU;
            case "th": return LanguageType.TH_TH;
            case "fr": return LanguageType.FR_FR;
            case "de": return LanguageType.DE_DE;
            case "it": return LanguageType.IT_IT;
            case "tr": return LanguageType.TR_TR;
            case "vi": return LanguageType.VI_VN;
            default: return LanguageType.EN_US;
        }
    }
}
