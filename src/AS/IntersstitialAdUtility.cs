namespace AS
{
    public class IntersstitialAdUtility
    {
        /// <summary>
        /// The ad row of the test group, or null before the bundle tables are loaded.
        /// </summary>
        public static IntersstitialAdCSVData GetInterstitialADInfo(ABTestType type)
        {
            if (CSVDataManager.INTERSTITIAL_AD_INFO != null &&
                CSVDataManager.INTERSTITIAL_AD_INFO.ContainsKey((int)type))
            {
                return CSVDataManager.INTERSTITIAL_AD_INFO[(int)type];
            }

            return null;
        }
    }
}
