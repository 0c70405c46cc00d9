/*
 * Runs the game's interstitial, banner and rewarded-video ads from events on the shared
 * EventManager bus. Awake reads a stored ads-removed flag, and OnEnable subscribes the
 * interstitial and banner handlers only while ads are not removed; the video-watch and disable-ads
 * handlers are subscribed in every case. Start initialises MobileAds, attaches the rewarded
 * callbacks once and preloads an interstitial. Interstitials and rewarded videos are reloaded
 * after they close, and failed loads are retried through one counter that both ad kinds share.
 * rewardString picks the rewarded flow: a character name unlocks that character, and an empty
 * string means the rewind flow, which on close either fires REWIND or falls back to the reject
 * path.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    /// <summary>
    /// Set when an interstitial was due but not loaded, so the next rejection tries again whatever
    /// the game count is.
    /// </summary>
    bool isAdFailedToShow;
    bool isAdsRemoved;
    /// <summary>
    /// Set by the reward callback in the rewind flow, then read and cleared by the close callback.
    /// </summary>
    bool watchedFullVideo;
    public GameObject eventSystem;
    /// <summary>
    /// Name of the character being unlocked by the video now showing; empty selects the rewind
    /// flow.
    /// </summary>
    string rewardString;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;
    BannerView bannerView;
    /// <summary>
    /// Shared by interstitial and rewarded load failures, and only a loaded interstitial resets it,
    /// so rewarded failures keep counting up across successful rewarded loads.
    /// </summary>
    int failedLoadTries;
    private void Awake()
    {
        instance = this;
        eventSystem = GameObject.Find("EventSystem");
        isAdFailedToShow = false;
        watchedFullVideo = false;
        rewardString = string.Empty;
        failedLoadTries = 0;
        // Awake runs before OnEnable, so the subscription choice there already sees the stored
        // flag.
        isAdsRemoved = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(Prefs.ADS_REMOVED, false);
    }

    private void OnEnable()
    {
        // OnDisable tests the same flag, so each subscribe here has a matching unsubscribe.
        if (!isAdsRemoved)
        {
            EventManager.Subscribe(Events.REJECT_VIDEO, OnRejectVideo);
            EventManager.Subscribe(Events.ENTER_HOME_MENU, OnHomeMenuEnter);
            EventManager.Subscribe(Events.EXIT_HOME_MENU, OnHomeMenuExit);
        }

        // Subscribed in every case, so rewarded videos stay available after ads are removed.
        EventManager.Subscribe(Events.WATCH_VIDEO, OnWatchVideo);
        EventManager.Subscribe(Events.DISABLE_ADS, OnDisableAds);
    }

    private void OnDisable()
    {
        if (!isAdsRemoved)
        {
            EventManager.Unsubscribe(Events.REJECT_VIDEO, OnRejectVideo);
            EventManager.Unsubscribe(Events.ENTER_HOME_MENU, OnHomeMenuEnter);
            EventManager.Unsubscribe(Events.EXIT_HOME_MENU, OnHomeMenuExit);
        }

        EventManager.Unsubscribe(Events.WATCH_VIDEO, OnWatchVideo);
        EventManager.Unsubscribe(Events.DISABLE_ADS, OnDisableAds);
    }

    // Use this for initialization
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Handlers are attached only once because the rewarded object is a single shared instance.
        // No rewarded load is requested here: the first load starts when a show is attempted and
        // nothing is loaded yet.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        RequestInterstitial();
    }

    void OnHomeMenuEnter(Model obj)
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    void OnHomeMenuExit(Model obj)
    {
        if (!TutorialManager.instance)
        {
            RequestBanner();
        }
    }

    void OnDisableAds(Model obj)
    {
        // Save writes the flag at once, so the next Awake reads it. With isAdsRemoved now true,
        // OnDisable will not unsubscribe these three handlers a second time.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(Prefs.ADS_REMOVED, true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        isAdsRemoved = true;
        EventManager.Unsubscribe(Events.REJECT_VIDEO, OnRejectVideo);
        EventManager.Unsubscribe(Events.ENTER_HOME_MENU, OnHomeMenuEnter);
        EventManager.Unsubscribe(Events.EXIT_HOME_MENU, OnHomeMenuExit);
    }

    void OnWatchVideo(Model obj)
    {
        ShowRewardedVideo();        
    }

    void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        // A new BannerView is created on every home-menu exit; the previous one is destroyed first.
        if (bannerView != null)
            bannerView.Destroy();
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    void RequestInterstitial()
    {
        print("Requested");
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // A fresh InterstitialAd is built for each load, so handlers are attached to the new
        // object every time; the previous one is destroyed first.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    void RequestRewarded()
    {
        print("Requested Video");
        string id = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        // The ad unit id is passed with each load because the rewarded object is shared.
        rewardBasedVideo.LoadAd(request, id);
    }

    void HandleRewardBasedVideoOpened(object sender, System.EventArgs e)
    {

    }

    void HandleRewardBasedVideoRewarded(object sender, Reward e)
    {
        print("Rewarded");
        if (rewardString != string.Empty)
        {
            // FirstOrDefault gives null when no character has this name, and the check below then
            // skips the unlock.
            CharacterButton character = CharacterMenuManager.instance.characters.Where(x => x.PlayerName == rewardString).FirstOrDefault();
            if (character)
            {
                CharacterMenuManager.instance.UnlockCharacter(character.Id);
                UiManager.instance.shopMenuPurchaseButtonText.text = "USE";
                CharacterMenuManager.instance.ActivateCharacter(character.PlayerName);
            }
        }
        else
            watchedFullVideo = true;
    }

    void HandleRewardBasedVideoClosed(object sender, System.EventArgs e)
    {
        print("closed");
        // After the unlock flow only rewardString is cleared. In the rewind flow a completed video
        // sets IsVideoWatched and fires REWIND, otherwise the reject path runs, and
        // watchedFullVideo is reset for the next video.
        if (rewardString == string.Empty)
        {
            if (watchedFullVideo)
            {
                GameManager.instance.IsVideoWatched = true;
                EventManager.TriggerEvent(Events.REWIND, new Model());
            }
            else
                UiManager.instance.OnRejectVideoButtonClick();

            watchedFullVideo = false;
        }
        else
            rewardString = string.Empty;
        // A new video is loaded after each close so that the next show can succeed.
        RequestRewarded();
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        print("Failed to load rewarded: " + e.Message);
        // Retries while the counter is 0, 1 or 2, then stops; the fourth straight failure gets no
        // retry.
        if (failedLoadTries < 3)
            RequestRewarded();
        failedLoadTries++;
    }

    void HandleOnAdClosed(object sender, System.EventArgs e)
    {
        print("Closed");
        RequestInterstitial();
    }

    void HandleOnAdLoaded(object sender, System.EventArgs e)
    {
        failedLoadTries = 0;
    }

    void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        print("Failed to load: " + e.Message);
        if (failedLoadTries < 3)
            RequestInterstitial();
        failedLoadTries++;
    }

    void OnRejectVideo(Model obj)
    {
        // Shows an interstitial on every third game (GameCount 0, 3, 6...), or on the next
        // rejection after a failed attempt because the ad was not loaded, until one is shown.
        if (isAdFailedToShow || AnalyticsManager.instance.GameCount % 3 == 0)
        {
            // When the ad is not loaded, a load starts and isAdFailedToShow makes the next
            // rejection try again.
            if (interstitial.IsLoaded())
            {
                print("Show");
                interstitial.Show();
                isAdFailedToShow = false;
            }
            else
            {
                print("Not Loaded");
                RequestInterstitial();
                isAdFailedToShow = true;
            }
        }
    }

    public void WatchVideoToUnlockCharacter(string name)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            // rewardString is set only when the video really shows; otherwise the call just starts
            // a load and the player has to try again.
            rewardString = name;
            rewardBasedVideo.Show();
        }
        else
        {
            RequestRewarded();
        }
    }

    void ShowRewardedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            // The watch-video menu is hidden only when a video actually shows.
            UiManager.instance.WatchVideoMenu.SetActive(false);
        }
        else
        {
            RequestRewarded();
        }
    }
}
