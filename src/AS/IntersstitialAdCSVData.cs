/*
 * Holds one row of interstitial-ad settings for an A/B test type: count increments for saves and
 * captures, an ad view count and a save flag.
 */
using UnityEngine;
using System;

namespace AS
{
    public class IntersstitialAdCSVData
    {
        #region columns

        /// <summary>
        /// The only column marked true in the attribute's second argument.
        /// </summary>
        [CSVColumnAttribute("ABTestType", true)]
        public ABTestType Type { get; private set; }

        [CSVColumnAttribute("SaveIncreaseCount", false)]
        public int SaveIncreaseCount { get; private set; }

        [CSVColumnAttribute("CaptureIncreaseCount", false)]
        public int CaptureIncreaseCount { get; private set; }

        [CSVColumnAttribute("ViewADCount", false)]
        public int ViewADCount { get; private set; }

        [CSVColumnAttribute("IsSave", false)]
        public bool IsSave { get; private set; }

        #endregion
    }
}
