/*
 * Wraps the Heyzap ad SDK for the game, showing a bottom banner, interstitials and tagged rewarded
 * videos, and reporting finished rewarded videos through a static event. Start runs Init and then
 * ShowBanner. Init starts the SDK and preloads one rewarded and one interstitial ad before they
 * are requested. The two flags keep the SDK from being started twice until DestroyBanner clears
 * them on quit.
 */
using System;
using UnityEngine;
public class AdManager : Singleton<AdManager>, ManagerBase
{
    private bool isInitFinished = false;
    private bool isHeyzapInit = false;
    /// <summary>
    /// Subscribers receive the tag of a rewarded ad watched to the end; the empty delegate lets it
    /// be raised when nobody has subscribed.
    /// </summary>
    public static event Action<string> RewardedAdCompleted = delegate { };
    static bool rewardIsReplay = false;

    public const string tagItemiOS = "Items iOS";
    public const string tagItemAndroid = "Items Android";

    public const string tagHospitaliOS = "Hospital iOS";
    public const string tagHospitalAndroid = "Hospital Android";

    public const string tagReviveiOS = "Revive iOS";
    public const string tagReviveAndroid = "Revive Android";



    /// <summary>
    /// Handles every state change of rewarded ads; only the complete result raises
    /// RewardedAdCompleted, and all other states are just logged.
    /// </summary>
    Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
    {
        if (adState.Equals("show"))
        {
            Debug.Log("show ad");
        }
        if (adState.Equals("hide"))
        {
            Debug.Log("hide ad");
        }
        if (adState.Equals("click"))
        {
            Debug.Log("click ad");
        }
        if (adState.Equals("failed"))
        {
            Debug.Log("failed ad");
        }
        if (adState.Equals("available"))
        {
            Debug.Log("available ad");
        }
        if (adState.Equals("fetch_failed"))
        {
            Debug.Log("fetch_failed ad");
        }
        if (adState.Equals("audio_starting"))
        {
            Debug.Log("audio_starting ad");
        }
        if (adState.Equals("audio_finished"))
        {
            Debug.Log("audio_finished ad");
        }
        if (adState.Equals("incentivized_result_complete"))
        {
            // The tag is passed on so listeners can tell which of the item, hospital or revive
            // placements earned the reward.
            RewardedAdCompleted(adTag);
            Debug.Log("incentivized ad complete");
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            Debug.Log("incentivized ad incomplete");
        }
    };

    public void Init()
    {
        // Repeated Init calls neither restart the SDK nor fetch again, but InitFinished runs
        // either way.
        if (!isHeyzapInit)
        {
            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
            Heyzap.HZIncentivizedAd.Fetch();
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
            isHeyzapInit = true;
            Debug.Log("Hayzap init finished");
            Heyzap.HZInterstitialAd.Fetch();
        }


        InitFinished();
    }

    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("Ad Init finished");
    }


    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    private void Awake()
    {
        // The count includes this object, so a second AdManager arriving with a new scene destroys
        // itself while the earlier one, already kept across loads, stays.
        var obj = GameObject.FindGameObjectsWithTag("AdManager");
        if (obj.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {
        Init();
        ShowBanner();
    }

    public void Update()
    {
        // Unity reports the Android back button as Escape, so pressing back quits the app.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnApplicationQuit()
    {
        DestroyBanner();
    }

    public void ShowBanner()
    {
        Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
        showOptions.Position = Heyzap.HZBannerShowOptions.POSITION_BOTTOM;
        Heyzap.HZBannerAd.ShowWithOptions(showOptions);
    }
    public void ShowInterstitial()
    {
        // If no interstitial is loaded, nothing is shown.
        if (Heyzap.HZInterstitialAd.IsAvailable())
        {
            Heyzap.HZInterstitialAd.Show();
        }
  
    }
    
    public void HideBanner()
    {
        Heyzap.HZBannerAd.Hide();
    }

    public void DestroyBanner()
    {
        Heyzap.HZBannerAd.Destroy();
        // Clearing both flags lets a later Init start the SDK again.
        isInitFinished = false;
        isHeyzapInit = false;
    }

    public void ShowRewardVideoAd(string tag)
    {
        // If no ad is loaded for this tag, nothing is shown and RewardedAdCompleted never fires,
        // so the caller gets no reward and no callback.
        if (Heyzap.HZIncentivizedAd.IsAvailable(tag))
        {
            Heyzap.HZIncentivizedShowOptions showOptions = new Heyzap.HZIncentivizedShowOptions();
            showOptions.Tag = tag;
            Heyzap.HZIncentivizedAd.ShowWithOptions(showOptions);
        }
    }
}
