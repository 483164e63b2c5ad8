namespace AS
{
    // Ad pacing groups, named by PreferenceData TEST_TYPE_A/B and IntersstitialAd.csv.
    public enum ABTestType : int
    {
        None = 0,
        A,
        B,
    }
}
