namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Event arguments passed when a <see cref="RewardBasedVideoAd" /> failed to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// The error message for the failure.
        /// </summary>
        public string Message {get; set;}
    }

}
