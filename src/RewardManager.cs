/*
 * Runs a repeating timer that, while no ad is playing, waits a set number of seconds and then may
 * place one reward item in the room. It places an item only when the bear is idle and no reward
 * item is already placed: an aid kit if the player has fewer than three, otherwise an energy can
 * if the bear's sleep value is below 0.2. The RewardFor methods set isAdPlaying, stop the timer
 * and request a rewarded video. When the ad module raises RewardedAdCompleted, the handler routes
 * by tag to a grant method, which clears isAdPlaying and calls Init to restart the timer.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class RewardManager : Singleton<RewardManager>, ManagerBase
{
    private bool isInitFinished = false;

    //報酬アイテム生成秒数
    const float waitForGenerateRewardItemTime = 10f;
    const float waitForReGenerateRewardItemTime = 60f;

    //報酬アイテムを一定量以下にならないように抑える
    const int minAidKitForReward = 3;
    const float minBearSleepingForReward = 0.2f;

    //報酬アイテム生成状態フラグ
    public static bool isSettleItem = false;

    //広告表示中フラグ
    public static bool isAdPlaying = false;

    //逐次広告表示秒数
    public const float waitForInterstitialTime = 5;

    /// <summary>
    /// Holds the running generator so Init, SwitchGenTime and the ad requests can stop it before
    /// starting or showing anything; without the stop, two generators could each place items.
    /// </summary>
    IEnumerator rewardTimer;
    float waitForGenerateItemTime;
    bool isAidKit = false;
    bool isEnergyCan = false;

    public GameObject aidKit;
    public GameObject energyCan;
    
    void OnEnable()
    {
        // Subscribed only while the component is enabled, so ad completions that arrive while it
        // is disabled grant nothing.
        AdManager.RewardedAdCompleted += RewardedAdCompleted;
    }

    void OnDisable()
    {
        AdManager.RewardedAdCompleted -= RewardedAdCompleted;
    }

    //初期化
    public void Init()
    {
        isAdPlaying = false;
        isSettleItem = false;
        if (!GetInitFinished())
        {
            InitFinished();
            // The 10-second wait is set only on the first Init; later calls keep whatever value
            // SwitchGenTime set.
            waitForGenerateItemTime = waitForGenerateRewardItemTime;
        }

        // Before the tutorial is finished no generator runs, so no reward items appear.
        if (SaveDataManager.CommonData.GetTutorialFinished())
        {
            if (rewardTimer != null)
            {
                StopCoroutine(rewardTimer);
            }
            rewardTimer = GenerateRewardItem();
            StartCoroutine(rewardTimer);
        }
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }

    //報酬アイテムを生成
    IEnumerator GenerateRewardItem()
    {
        Debug.Log("isAdPlay? : " + isAdPlaying);
        // The condition is checked before each wait, so a generator that sees isAdPlaying set at
        // the top of a pass exits instead of waiting again.
        while (!isAdPlaying)
        {
            yield return new WaitForSeconds(waitForGenerateItemTime);

            var aidKitNum = SaveDataManager.PlayerData.GetCurrentAidKit();
            var bearSleeping = SaveDataManager.BearData.GetCurrentSleep();

            //Bear通常状態以外、報酬アイテム生成中は新しく生成しない
            var currentState = BearStateManager.Instance.CurrentState();
            // Example: 2 aid kits places an aid kit; 3 aid kits with sleep 0.1 places an energy
            // can; 3 aid kits with sleep 0.2 places nothing this pass.
            if (!isSettleItem && currentState == BearState.CurrentBearState.Idle)
            {
                //報酬アイテム：数が少ない場合は補充を優先する
                if (aidKitNum < minAidKitForReward)
                {
                    SettleAidKit();
                }
                else if (bearSleeping < minBearSleepingForReward)
                {
                    SettleEnergyCan();
                }
            }
        }
    }

    #region 広告表示
    public void RewardedAdCompleted(string adTag)
    {
        switch (adTag)
        {
            case AdManager.tagItemiOS:
            case AdManager.tagItemAndroid:
                // Both item requests show the same ad tag, so these flags, set in RewardForAidKit
                // or RewardForBearSleep, decide which item is granted.
                if (isAidKit)
                {
                    AddAidKit();
                    AnalyticsManager.GetRewardItem("AidKit");
                }
                else if (isEnergyCan)
                {
                    AddBearSleeping();
                    AnalyticsManager.GetRewardItem("EnergyCan");
                }
                break;
            case AdManager.tagReviveiOS:
            case AdManager.tagReviveAndroid:
                Revive();
                AnalyticsManager.Revive();
                break;
            case AdManager.tagHospitaliOS:
            case AdManager.tagHospitalAndroid:
                CheckOutHospital();
                AnalyticsManager.CheckOutHospital();
                break;
        }
        Debug.Log("RewardedAdCompleted : " + adTag);
        Debug.Log("isAidKit : " + isAidKit);
        Debug.Log("isEnergyCan : " + isEnergyCan);
        SoundManager.Instance.PlayPausedMusic();
    }

    //病院で復活する
    public void RewardForCheckOutHospital()
    {
        isAdPlaying = true;
        if (rewardTimer != null)
        {
            StopCoroutine(rewardTimer);
        }
        AdManager.Instance.ShowRewardVideoAd(AdManager.tagHospitalAndroid);
    }
    public void CheckOutHospital()
    {
        GameManager.Instance.CheckOutHospital();
        isAdPlaying = false;
        // Init clears isSettleItem and restarts the generator that RewardForCheckOutHospital
        // stopped.
        Init();
    }

    //その場で復活する
    public void RewardForRevivel()
    {
        isAdPlaying = true;
        if (rewardTimer != null)
        {
            StopCoroutine(rewardTimer);
        }


        SoundManager.Instance.PauseMusic();
        AdManager.Instance.ShowRewardVideoAd(AdManager.tagReviveAndroid);
    }
    public void Revive()
    {
        GameManager.Instance.Revive();
        isAdPlaying = false;
        Init();
    }

    //救急キットを追加する
    public void RewardForAidKit()
    {
        isAdPlaying = true;
        // Flags are set before the ad is shown so the completion handler knows which reward was
        // asked for.
        isAidKit = true;
        isEnergyCan = false;
        if (rewardTimer != null)
        {
            StopCoroutine(rewardTimer);
        }
        SoundManager.Instance.PauseMusic();
        AdManager.Instance.ShowRewardVideoAd(AdManager.tagItemAndroid);
    }

    //クマの体力を追加する
    public void RewardForBearSleep()
    {
        isAdPlaying = true;
        isAidKit = false;
        isEnergyCan = true;
        if (rewardTimer != null)
        {
            StopCoroutine(rewardTimer);
        }
        SoundManager.Instance.PauseMusic();
        AdManager.Instance.ShowRewardVideoAd(AdManager.tagItemAndroid);
    }
    #endregion 広告表示

    //救急キットと体力を得る
    public void AddAidKit()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.FriendShipCollect);
        // Grants one aid kit; Init then clears isSettleItem so a new item can be generated.
        SaveDataManager.PlayerData.AddCurrentAidKit(1);
        GameUIManager.Instance.SetAllParams();
        isAdPlaying = false;
        Init();
        GameUIManager.Instance.AddAidKit();
        SoundManager.Instance.PlayPausedMusic();
    }
    
    public void AddBearSleeping()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.FriendShipCollect);
        // Adds 0.5 to the bear's sleep value.
        SaveDataManager.BearData.AddCurrentSleep(0.5f);
        GameUIManager.Instance.SetAllParams();
        isAdPlaying = false;
        Init();
        GameUIManager.Instance.AddSleep();
        SoundManager.Instance.PlayPausedMusic();
    }

    //救急キットを生成する
    public void SettleAidKit()
    {
        aidKit = GameDataManager.Instance.GetRoomItemsObject("FirstAidKit");
        aidKit = Instantiate(aidKit);
        // With From(), the kit starts at height 0.35 and bounces to its spawned position over half
        // a second.
        aidKit.transform.DOMove(new Vector3(aidKit.transform.position.x, 0.35f, aidKit.transform.position.z), 0.5f).From().SetEase(Ease.OutBounce);

        SoundManager.Instance.PlaySE(SoundManager.SE.Bed);
        // Blocks further generation until Init clears the flag after a grant.
        isSettleItem = true;
    }

    //クマ用の体力缶を生成する
    public void SettleEnergyCan()
    {
        energyCan = GameDataManager.Instance.GetRoomItemsObject("BearEnergyCan");
        energyCan = Instantiate(energyCan);
        energyCan.transform.DOMove(new Vector3(energyCan.transform.position.x, 0.35f, energyCan.transform.position.z), 0.5f).From().SetEase(Ease.OutBounce);

        SoundManager.Instance.PlaySE(SoundManager.SE.Sofa);
        isSettleItem = true;
    }

    public void SwitchGenTime()
    {
        if (rewardTimer != null)
        {
            StopCoroutine(rewardTimer);
        }
        // The 60-second wait persists through later Init calls, since Init sets the 10-second
        // value only on the first initialization.
        waitForGenerateItemTime = waitForReGenerateRewardItemTime;
        Init();
    }
}
