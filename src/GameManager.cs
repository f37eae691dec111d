/*
 * Sets up the bear and camera, moves the player between life states, plays the death and
 * completion timelines, and reschedules local notifications when the app is paused. Hospital
 * check-out, Revive and Reborn each clear a saved flag, restore stats through SetInitParams and
 * reload the Room scene. Reset restores the same stats but changes no scene or state. Static flags
 * such as BearManager.isTachable and RewardManager.isSettleItem are shared with other managers.
 * The coroutines bind scene objects to timeline tracks by their stream names, so those names must
 * match the timeline assets.
 */
using System.Collections;
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.Playables;
using DG.Tweening;
using System.Linq;

public class GameManager : Singleton<GameManager>, ManagerBase
{
    /// <summary>
    /// Set to true only by InitFinished; nothing here sets it back to false.
    /// </summary>
    bool isInitFinished;

    public Bear bear;

    /// <summary>
    /// Holds the four DOShakePosition arguments in order: x duration, y strength, z vibrato (cut to
    /// an int) and w randomness.
    /// </summary>
    public Vector4 shakeCamera;
    public Transform mainVurtualCamera;
    public PlayableDirector completeTimeline;
    public PlayableDirector deadTimeline;

    // Methods

    public void Init()
    {

        GameObject bearPrefab = Singleton<GameDataManager>.Instance.GetCharcterObject("Bear");

        // Destroys any bear spawned by an earlier Init, so calling Init again leaves one bear held
        // by this manager.
        if (bear != null && bear.gameObject != null)
        {
            Destroy(bear.gameObject);
        }


        GameObject bearObject = Instantiate(bearPrefab);
        bear = bearObject.GetComponent<Bear>();



        Singleton<ResultManager>.Instance.AddNumberStarts();

        var vCam = mainVurtualCamera.GetComponent<Cinemachine.CinemachineVirtualCamera>();

        // Divides the longer screen side by the shorter, so orientation doesn't matter: 2340x1080
        // gives 2.17 and FOV 50, while 1920x1080 gives 1.78 and FOV 45.
        if ((float)Mathf.Max(Screen.height, Screen.width) / (float)Mathf.Min(Screen.height, Screen.width) > 2.0f)
        {
            vCam.m_Lens.FieldOfView = 50;
        }
        else
        {
            vCam.m_Lens.FieldOfView = 45;
        }

        // Copies the saved mute settings into SoundManager's static flags on every Init.
        SoundManager.isMuteMusic = SaveDataManager.CommonData.GetMusicMute();
        SoundManager.isMuteSE = SaveDataManager.CommonData.GetSoundMute();

        // 배너 광고 보여주기
        Singleton<AdManager>.Instance.ShowBanner();
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    public void InitFinished()
    {
        isInitFinished = true;

        Debug.Log("initialized " + GetType().Name);
    }

    public void Pet()
    {
        Singleton<BearManager>.Instance.Pet();
    }
    public void Beat()
    {
    }
    public void PutItem(int itemID)
    {

    }

    public void ShakeCamera(float amount = 1f)
    {
        // Only duration and strength are scaled: amount 2 with (0.5, 1, 10, 90) shakes for 1
        // second at strength 2, with vibrato 10 and randomness 90.
        mainVurtualCamera.DOShakePosition(shakeCamera.x * amount, shakeCamera.y * amount, (int)shakeCamera.z, shakeCamera.w);
    }

    public void CheckInHospital()
    {
        int currentLife = SaveDataManager.PlayerData.GetCurrentLife();
        // Does nothing while life is above zero; at zero or below, the hospital flag and entry
        // time are saved before the UI and player state change.
        if (currentLife <= 0)
        {

            // Cleared here and set back to true by CheckOutHospital, Revive and Reborn.
            BearManager.isTachable = false;
            SaveDataManager.PlayerData.SetIsHospital(true);
            SaveDataManager.PlayerData.SetInHospitalTime();
            Singleton<GameUIManager>.Instance.CheckInHospital();
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.BeInHospital);

            SoundManager.Instance.StopMusic();
            SoundManager.Instance.PlayMusic(SoundManager.Music.Hospital);

            Singleton<ResultManager>.Instance.AddNumberInHospital();

            RewardManager.isSettleItem = false;

            AnalyticsManager.CheckInHospital();
        }

    }

    public void CheckOutHospital()
    {
        // Guarded by the saved hospital flag, so a second call does nothing until the player is
        // hospitalised again.
        if (SaveDataManager.PlayerData.GetIsHospital())
        {

            BearManager.isTachable = true;
            SaveDataManager.PlayerData.SetIsHospital(false);
            SetInitParams();
            SaveDataManager.SetLastExitTime();

            Singleton<SceneTransitionManager>.Instance.LoadScene(SceneTransitionManager.eScene.Room);
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);

        }
    }

    public void Revive()
    {
        // Revive keeps friendship and result counts, while Reborn zeroes friendship and resets the
        // result counts.
        if (SaveDataManager.PlayerData.GetIsDead())
        {
            SaveDataManager.PlayerData.SetIsDead(false);
            SetInitParams();
            SaveDataManager.SetLastExitTime();

            BearManager.isTachable = true;

            Singleton<SceneTransitionManager>.Instance.LoadScene(SceneTransitionManager.eScene.Room);
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);

        }
    }


    public void Reborn()
    {
        if (SaveDataManager.PlayerData.GetIsDead())
        {
            SaveDataManager.PlayerData.SetIsDead(false);
            SetInitParams();

            float currentFriendShip = SaveDataManager.BearData.GetCurrentFriendShip();
            // Friendship is zeroed by adding its negation, e.g. 37.5 + (-37.5) = 0.
            SaveDataManager.BearData.AddCurrentFriendShip(-currentFriendShip);

            Singleton<ResultManager>.Instance.RestResultNumbers();

            SaveDataManager.SetLastExitTime();
            BearManager.isTachable = true;

            Singleton<SceneTransitionManager>.Instance.LoadScene(SceneTransitionManager.eScene.Room);
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);

        }
    }

    public void Reset()
    {
        // Runs only after a completed game and clears that completion flag; unlike Reborn it loads
        // no scene and changes no player state.
        if (SaveDataManager.CommonData.GetCompleteGame())
        {
            SaveDataManager.PlayerData.SetIsDead(false);
            SetInitParams();

            float currentFriendShip = SaveDataManager.BearData.GetCurrentFriendShip();
            SaveDataManager.BearData.AddCurrentFriendShip(-currentFriendShip);

            Singleton<ResultManager>.Instance.RestResultNumbers();

            SaveDataManager.SetLastExitTime();
            SaveDataManager.CommonData.SetCompleteGame(false);
        }
    }

    public void SetInitParams()
    {
        // Life returns to LifeManager.maxLifes and the three stats to 0.21 each. On the next pause
        // that gives a hungry notice after 0.21 / 0.00054 ≈ 388 seconds and a sleepy notice after
        // 0.21 / 0.00037 ≈ 567 seconds.
        SaveDataManager.PlayerData.SetCurrentLife(LifeManager.maxLifes);

        SaveDataManager.BearData.SetCurrentFeel(0.21f);
        SaveDataManager.BearData.SetCurrentEat(0.21f);
        SaveDataManager.BearData.SetCurrentSleep(0.21f);


    }

    public IEnumerator PlayDeathTimeline()
    {
        // Hides every room item before the death animation; roomItems must not contain null
        // entries.
        for (int i = 0; i < Singleton<RoomManager>.Instance.roomItems.Length; i++)
        {
            Singleton<RoomManager>.Instance.roomItems[i].SetActive(false);
        }


        Destroy(Singleton<RewardManager>.Instance.energyCan);
        Destroy(Singleton<RewardManager>.Instance.aidKit);

        AnalyticsManager.Death();

        //Bind Scene Object
        PlayableBinding binding1 = Singleton<GameManager>.Instance.deadTimeline.playableAsset.outputs.First(c => c.streamName == "Animation Track");
        // First throws if the dead timeline has no output named "Animation Track"; the bear's
        // animator is bound to that output before Play.
        Singleton<GameManager>.Instance.deadTimeline.SetGenericBinding(binding1.sourceObject, Singleton<BearManager>.Instance.bearAnimator);

        deadTimeline.Play();

        // WaitForSeconds counts scaled time, so the death UI appears one second of game time after
        // the timeline starts.
        yield return new WaitForSeconds(1f);
        Singleton<GameUIManager>.Instance.SetDeath();
        Singleton<GameUIManager>.Instance.UIMainShow(false);
        RewardManager.isSettleItem = false;
    }


    public IEnumerator PlayCompleteTimeline()
    {
        SoundManager.Instance.StopMusic();
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Complete);

        Singleton<GameUIManager>.Instance.UIMainShow(false);

        AnalyticsManager.GameComplete();

        Destroy(Singleton<RewardManager>.Instance.energyCan);
        Destroy(Singleton<RewardManager>.Instance.aidKit);

        //Bind Scene Object
        PlayableBinding binding1 = Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Animation Track");
        PlayableBinding binding2 = Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Activation Sofa");
        PlayableBinding binding3 = Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Activation RoomBase");
        PlayableBinding binding4 = Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Activation Bed");
        PlayableBinding binding5 = Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Activation Curtain");

        Singleton<GameManager>.Instance.completeTimeline.SetGenericBinding(binding1.sourceObject, Singleton<BearManager>.Instance.bearAnimator);
        // Binds by fixed index: 0 sofa, 1 curtain, 2 bed and 3 room base. roomItems needs at least
        // four entries in this order, or the wrong objects get bound.
        Singleton<GameManager>.Instance.completeTimeline.SetGenericBinding(binding2.sourceObject, Singleton<RoomManager>.Instance.roomItems[0]);
        Singleton<GameManager>.Instance.completeTimeline.SetGenericBinding(binding3.sourceObject, Singleton<RoomManager>.Instance.roomItems[3]);
        Singleton<GameManager>.Instance.completeTimeline.SetGenericBinding(binding4.sourceObject, Singleton<RoomManager>.Instance.roomItems[2]);
        Singleton<GameManager>.Instance.completeTimeline.SetGenericBinding(binding5.sourceObject, Singleton<RoomManager>.Instance.roomItems[1]);

        completeTimeline.Play();
        // Called after Play so that completeTimeline.playableGraph exists when each shot's camera
        // is resolved.
        BindVCamToTimeLine();

        // Polls once per frame until the director leaves the Playing state, then hides the fade,
        // turns off the spotlight and shows results.
        while (completeTimeline.state == PlayState.Playing)
        {
            yield return null;
        }

        Singleton<UIPanelTransitionManager>.Instance.fade.SetActive(false);
        Singleton<RoomManager>.Instance.stageSpotLight.enabled = false;

        Singleton<GameUIManager>.Instance.ShowResultPanel(true);

    }

    void BindVCamToTimeLine()
    {
        // Every clip on the "Cinemachine Track" output has its virtual camera aimed at the object
        // tagged BearFace; only clips named "DollyCamera" also follow it.
        foreach (var bind in Singleton<GameManager>.Instance.completeTimeline.playableAsset.outputs)
        {
            if (bind.streamName == "Cinemachine Track")
            {
                var cinemachineTrack = bind.sourceObject as Cinemachine.Timeline.CinemachineTrack;
                foreach (var clip in cinemachineTrack.GetClips())
                {
                    var shot = clip.asset as Cinemachine.Timeline.CinemachineShot;

                    // timeline의 목표가 되는 버추얼 카메라
                    var vCam = shot.VirtualCamera.Resolve(Singleton<GameManager>.Instance.completeTimeline.playableGraph.GetResolver());

                    // 곰인형의 얼굴 쳐다보기
                    vCam.LookAt = GameObject.FindWithTag("BearFace").transform;

                    if (clip.displayName == "DollyCamera")
                    {
                        vCam.Follow = GameObject.FindWithTag("BearFace").transform;
                    }
                }
            }
        }
    }



    public void SetBearName()
    {
        // The typed name is saved as entered, including an empty string, then shown on the label,
        // and the input panel is closed.
        string name = Singleton<GameUIManager>.Instance.bearNameText.text;

        SaveDataManager.BearData.SetBearName(name);
        Singleton<GameUIManager>.Instance.bearName.text = name;

        Singleton<GameUIManager>.Instance.ShowInputBearName(false);

    }


    public IEnumerator ShareScreenShot()
    {
        // Waits for the end of the frame so the screenshot shows the fully rendered frame.
        yield return new WaitForEndOfFrame();
        MobileNativeShare.ShareScreenshot("screenshot", I2.Loc.ScriptLocalization.Get("ShareMsg01"), string.Empty);
    }



    // 게임이 멈추거나 돌아올 때
    void OnApplicationPause(bool pauseStatus)
    {
        // On resume the Room scene is reloaded. On pause all pending notifications are cancelled
        // before three are posted again, so earlier ones don't pile up.
        if (!pauseStatus)
        {
            // 게임 멈추에서 돌아올 때, 방으로 이동하게 하기
            Singleton<SceneTransitionManager>.Instance.LoadScene(SceneTransitionManager.eScene.Room);
        }
        else
        {
            // 알림 추가
            GameNotificationManager.DeleteAllLocalNotifications();
            SetHungryNotification();
            SetDeathNotification();
            SetSleepyNotification();
        }
    }

    // 배고픔 알림 추가
    void SetHungryNotification()
    {
        float currentEat = SaveDataManager.BearData.GetCurrentEat();
        bool isSleeping = SaveDataManager.BearData.GetIsSleeping();
        // Posts nothing when eat is 0.2 or below, or while the bear sleeps.
        if (currentEat > 0.2f && !isSleeping)
        {
            // 배고파질 시간       
            float hungryNotifyTime = currentEat / 0.00054f;
            // Eat 0.54 gives 0.54 / 0.00054 = 1000 seconds; the cast to int drops any fraction.
            Singleton<GameNotificationManager>.Instance.PostLocalNotification(I2.Loc.ScriptLocalization.Get("HungryNotificationMsg"), (int)hungryNotifyTime);
        }
    }

    // 사망 알림 추가

    void SetDeathNotification()
    {
        // Fixed at 60 * 60 * 24 = 86400 seconds, whatever the bear's stats are.
        Singleton<GameNotificationManager>.Instance.PostLocalNotification(I2.Loc.ScriptLocalization.Get("DeathNotificationMsg"), 60 * 60 * 24);
    }

    // 졸음 알림 추가

    void SetSleepyNotification()
    {
        float currentSleep = SaveDataManager.BearData.GetCurrentSleep();

        if (currentSleep > 0.2f && !SaveDataManager.BearData.GetIsSleeping())
        {
            // 졸려질 시간       
            float sleepyNotifyTime = currentSleep / 0.00037f;
            Singleton<GameNotificationManager>.Instance.PostLocalNotification(I2.Loc.ScriptLocalization.Get("SleepyNotificationMsg"), (int)sleepyNotifyTime);
        }

        if(SaveDataManager.BearData.GetIsSleeping())
        {
            // While sleeping, only a wake-up notice is posted: sleep 0.63 gives 0.37 / 0.00037 =
            // 1000 seconds.
            float wakeUpNotifyTime = (1 - currentSleep) / 0.00037f;
            Singleton<GameNotificationManager>.Instance.PostLocalNotification(I2.Loc.ScriptLocalization.Get("LightOnNotificationMsg"), (int)wakeUpNotifyTime);
        }
    }


    public IEnumerator WaitForBlock(GameObject bearCrawObj)
    {
        // Freezing timeScale doesn't stop this loop, because yield return null still resumes every
        // frame; afterwards timeScale is set to 1, not to its earlier value.
        Time.timeScale = 0;
        // Clears the tap flag before waiting for BearAttackManager.isBlockSucess to become true.
        BearAttackManager.isButtonTap = false;
        while (!BearAttackManager.isBlockSucess)
        {
            yield return null;
        }


        Destroy(bearCrawObj);
        Time.timeScale = 1;

    }


    public IEnumerator WaitForInterstitialAd(float seconds)
    {
        // The delay uses scaled time, so it lasts longer while timeScale is below 1.
        yield return new WaitForSeconds(seconds);
        Singleton<AdManager>.Instance.ShowInterstitial();

    }


}
