// Stand-in for the interstitial ad SDK (GoogleMobileAds.Api): a requested ad is loaded at once; showing it prints and
// raises AdOpened then AdClosed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        private bool _loaded;

        /// <summary>
        /// Never raised in this stub; the real SDK raises it when a load fails.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            _loaded = true;
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            Console.WriteLine("[ad] interstitial");
            _loaded = false;
            if (AdOpened != null)
            {
                AdOpened(this, EventArgs.Empty);
            }
            if (AdClosed != null)
            {
                AdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            // The real SDK frees the ad here; this stub only clears the loaded flag.
            _loaded = false;
        }
    }
}
