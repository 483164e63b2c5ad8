using UnityEngine;

namespace AS
{
    public static class ConstantUtility
    {
        /// <summary>
        /// UI sorting order distance
        /// </summary>
        private const int _layerOrderDistance = 100;

        /// <summary>
        /// Gap in sorting order between stacked UI layers, for example 0, 100, 200.
        /// </summary>
        public static int LayerOrderDistance
        {
            get
            {
                return _layerOrderDistance;
            }
        }

        /// <summary>
        /// Character Max Count
        /// </summary>
        public const int CHARACTER_MAX_COUNT = 10;

        /// <summary>
        /// Decoration Max Count
        /// </summary>
        public const int DECORATION_MAX_COUNT = 10;

        /// <summary>
        /// Decoration Free Save Count
        /// </summary>
        public const int DECORATION_SAVE_FREE_COUNT = 3;

        /// <summary>
        /// Up to 10 clicks
        /// </summary>
        public const int CAPTURE_BUTTON_CLICK_COUNT_MAX = 10;

        private const string MARKET_URL = "https://play.google.com/store/apps/details?id=com.belbetec.AuditionStar";

        public static string Market_URL
        {
            get
            {
                // An address from preferences overrides the built-in one. Null or empty falls back
                // to the constant, so this never returns empty.
                var url = PreferenceDataUtility.MarketUrl();
                if (string.IsNullOrEmpty(url) == false)
                    return url;

                return MARKET_URL;
            }
        }
    }
}
