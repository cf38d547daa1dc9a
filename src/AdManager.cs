/*
 * Keeps one Google Mobile Ads interstitial loaded and shows Unity Ads videos, with other scripts
 * reaching it through the static Instance. Start sets up Unity Ads and makes the first
 * interstitial request. RequestInterstitial runs only while m_IsNeedRequestInterstitial is true,
 * and it clears that flag before loading. The load-failure handler, the close handler and
 * ShowInterstitial set the flag again. The close handler also reloads at once, so each shown ad is
 * replaced. IsInterstitialReady triggers a request whenever no ad is loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using GoogleMobileAds.Api;
using FensaTra;

public class AdManager : MonoBehaviour {

    private InterstitialAd m_Interstitial;
    /// <summary>
    /// Starts true so the first RequestInterstitial call goes through; while a load is pending it
    /// stays false.
    /// </summary>
    private bool m_IsNeedRequestInterstitial = true;
    /// <summary>
    /// The first AdManager to run Awake keeps this slot, and later ones only log an error.
    /// </summary>
    public static AdManager Instance = null;

    void Awake () {
        if (Instance != null) {
            Debug.LogError ("More than one AdManager found in the scene");
        } else {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        // The second argument turns Unity Ads test mode off.
        Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
        m_IsNeedRequestInterstitial = true;
        RequestInterstitial();
    }

    private void RequestInterstitial () {
        // This gate stops repeated IsInterstitialReady or ShowInterstitial calls from starting
        // overlapping loads.
        if (!m_IsNeedRequestInterstitial) {
            return; 
        }
        m_IsNeedRequestInterstitial = false; 

        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        // Clean up interstitial ad before creating a new one.
        if (m_Interstitial != null) {
            // The handlers are unhooked before Destroy so the discarded ad's events no longer
            // reach this manager.
            m_Interstitial.AdFailedToLoad -= InterstitialAdFailedToLoad;
            m_Interstitial.AdClosed -= InterstitialAdClosed;
            m_Interstitial.AdOpened -= InterstitialAdOpened;
            m_Interstitial.Destroy ();
            m_Interstitial = null;
        }

        // Create an interstitial.
        m_Interstitial = new InterstitialAd (adUnitId);

        m_Interstitial.AdFailedToLoad += InterstitialAdFailedToLoad;
        m_Interstitial.AdClosed += InterstitialAdClosed;
        m_Interstitial.AdOpened += InterstitialAdOpened;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        m_Interstitial.LoadAd(request);
    }

    /// <summary>
    /// A failure re-arms the flag without retrying; the next IsInterstitialReady or
    /// ShowInterstitial call starts the retry.
    /// </summary>
    void InterstitialAdFailedToLoad (object sender, AdFailedToLoadEventArgs e) {
        m_IsNeedRequestInterstitial = true;
    }

    /// <summary>
    /// Re-arming first is required, because RequestInterstitial returns early while the flag is
    /// false.
    /// </summary>
    void InterstitialAdClosed (object sender, EventArgs e) {
        m_IsNeedRequestInterstitial = true;
        RequestInterstitial ();
    }

    void InterstitialAdOpened (object sender, EventArgs e) {
        DCManager.Instance.HitBannerAds();
    }

    public void ShowInterstitial () {
        if (IsInterstitialReady ()) {
            DCManager.Instance.ShowBannerAds ();
            m_Interstitial.Show ();
            // Re-armed right after Show, so a later request may replace this ad even before it
            // closes.
            m_IsNeedRequestInterstitial = true;
        } else if (m_IsNeedRequestInterstitial) {
            RequestInterstitial ();
        }
    }

    public bool IsInterstitialReady () {
        // The null check covers the time before the first ad object exists.
        bool ready = m_Interstitial != null && m_Interstitial.IsLoaded ();
        if (!ready) {
            RequestInterstitial ();
        }
        return ready;
    }

    public bool IsVideoReady () {
        return Advertisement.IsReady ();
    }

    public void ShowAdVideo(ShowOptions options) {
        if (IsVideoReady ()) {
            DCManager.Instance.HitVideoAdsBtn ();
            // Only reached when a video is ready; otherwise nothing is shown and the options'
            // callbacks are not invoked here.
            Advertisement.Show(null, options);
        }

    }
}
