namespace AS
{
    // One member per Language.csv column, in column order; stored as int.
    public enum LanguageType
    {
        KO_KR,
        EN_US,
        JA_JP,
        ID_ID,
        ZH_CN,
        ZH_TW,
        PT_PT,
        ES_ES,
        RU_RU,
        TH_TH,
        FR_FR,
        DE_DE,
        IT_IT,
        TR_TR,
        VI_VN,
        Max,
        KOREAN = KO_KR,
    }
}
