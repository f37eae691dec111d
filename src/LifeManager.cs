/*
 * Keeps the player's saved life total between 0 and 100. One life returns per 60 seconds, measured
 * from a saved timestamp, so time spent with the game closed is credited on the next Init. A
 * repeating coroutine applies the same recovery while the game runs. Damage, aid kits and
 * purchases change the total directly. Recovery and aid kits also refresh a blood overlay whose
 * minimum strength grows as life drops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class LifeManager : Singleton<LifeManager>, ManagerBase {

    bool isInitFinished;

    //ライフが回復する短縮時間
    //テスト用
    public const int timeForRecoverLife = 60;
    //生き返すときにかかる時間
    public const int inHospitalSpanTime = 120 * 60;

    public const int maxLifes = 100;
    public const int recoverLifeForAidKit = 30;

    /// <summary>
    /// Handle to the running recovery coroutine, kept so that Init can stop it before starting
    /// another.
    /// </summary>
    IEnumerator livesTimer;

    public void Init()
    {
        // Credits lives earned while the game was closed before the periodic timer takes over;
        // stopping any earlier timer lets Init run again without leaving two recovery loops.
        RecoverLife();
        if (livesTimer != null)
        {
            StopCoroutine(livesTimer);
        }
        livesTimer = SetRecoverLife();
        StartCoroutine(livesTimer);
        RefreshBloodScreen();
    }

    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    //最後に減った時間から今までの時間を取得
    public static float GetPastTime()
    {
        //今
        long nowTime = DateTime.Now.Ticks;
        //以前の使用した時間
        long prevTime = SaveDataManager.PlayerData.GetLastLifeTime();
        //キャストを秒に
        float cast = (nowTime - prevTime) / 10000000;

        // Uses the same tick-to-seconds conversion as the item cooldown and returns whole seconds
        // since the last life timestamp.
        return cast;
    }

    /// <summary>
    /// Whole lives earned since the last life timestamp: elapsed seconds divided by 60 and
    /// truncated, so 150 s gives 2 and anything under 60 s gives 0.
    /// </summary>
    public static int CheckAddLife()
    {
        //経過時間取得
        float cast = GetPastTime();

        //プレイヤー人生時間リフレッシュ
        if (cast >= timeForRecoverLife)
        {
            //経過時間から回復する個数を計算
            int addNum = (int)(cast / timeForRecoverLife);
            return addNum;
        }

        return 0;
    }

    public void ReduceLife(int damage)
    {
        // Damage restarts the recovery clock, so lives only start returning 60 seconds after the
        // latest hit; the total is floored at 0.
        SaveDataManager.PlayerData.SetLastLifeTime();
        int currentLife = SaveDataManager.PlayerData.GetCurrentLife();
        if (currentLife - damage <= 0)
        {
            SaveDataManager.PlayerData.SetCurrentLife(0);
        }
        else
        {
            SaveDataManager.PlayerData.SetCurrentLife(currentLife - damage);
        }
    }

    public void RecoverLife()
    {
        int currentLife = SaveDataManager.PlayerData.GetCurrentLife();

        int addLife = CheckAddLife();

        //回復されるライフが入るなら一旦カット（回復なし）
        if (currentLife >= maxLifes)
        { 
            // At or above the cap nothing is added, and the timestamp is left untouched.
            addLife = 0;
        }
        //回復されるライフが超えるなら差分回復量を計算
        else if (currentLife < maxLifes && addLife + currentLife >= maxLifes)
        {
            // Partial top-up: with 95 lives and 8 earned, only 5 are added, reaching exactly 100.
            addLife = maxLifes - currentLife;
        }

        int finalLife = currentLife + addLife;

        //回復時に時間リセット
        if (addLife > 0)
        {
            // The timestamp moves to now only when lives were granted. Seconds past the last whole
            // minute are not carried over: 150 s grants 2 lives and the remaining 30 s restart
            // from zero.
            SaveDataManager.PlayerData.SetLastLifeTime();
        }
        SaveDataManager.PlayerData.SetCurrentLife(finalLife);
    }

    public void AddLife(int addLives)
    {
        int currentLife = SaveDataManager.PlayerData.GetCurrentLife();
        currentLife += addLives;

        // Caps at 100; the recovery timestamp is left unchanged.
        if (currentLife >= maxLifes)
        {
            currentLife = maxLifes;
        }
        SaveDataManager.PlayerData.SetCurrentLife(currentLife);
    }

    public void RecoverLifeByAidKit()
    {
        //アイテムがあるか確認
        int currentAidKitNum = SaveDataManager.PlayerData.GetCurrentAidKit();
        //すでにFullなら不要な回復させない
        int currentLife = SaveDataManager.PlayerData.GetCurrentLife();
        // A full life bar is rejected before the kit count is checked, so no kit is spent; both
        // refusals play the error sound.
        if (currentLife >= maxLifes)
        {
            //Noさせる
            SoundManager.Instance.PlaySE(SoundManager.SE.Error);
            return;
        }
        if (currentAidKitNum > 0)
        {
            //回復音
            SoundManager.Instance.PlaySE(SoundManager.SE.Heal);

            // Adds 30 lives capped at 100, then removes one kit and updates the life display.
            AddLife(recoverLifeForAidKit);
            SaveDataManager.PlayerData.AddCurrentAidKit(-1);
            Singleton<GameUIManager>.Instance.SetPlayerLife();

            // During the tutorial, before Done5, using an aid kit removes the pointing finger and
            // advances the tutorial; a destroyed Unity object compares equal to null, so this runs
            // only once.
            if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial() && Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done5
                && TutorialSteps05.fingerPointer != null)
            {
                Destroy(TutorialSteps05.fingerPointer);
                Singleton<TutorialManager>.Instance.NextStep();
            }

            RefreshBloodScreen();
        }
        else
        {
            //Noさせる
            SoundManager.Instance.PlaySE(SoundManager.SE.Error);
            return;
        }
    }

    public void BuyInifinateLives()
    {
        // Sets life straight to the cap without refreshing the display, the overlay or the
        // timestamp.
        SaveDataManager.PlayerData.SetCurrentLife(maxLifes);
    }

    IEnumerator SetRecoverLife()
    {
        while (true)
        {
            // Ticks every 60 seconds of scaled game time; the lives granted still come from the
            // saved timestamp, so a tick can grant none, one or several.
            yield return new WaitForSeconds(timeForRecoverLife);
            RecoverLife();
            Singleton<GameUIManager>.Instance.SetPlayerLife();
            RefreshBloodScreen();
        }
    }

    void RefreshBloodScreen()
    {
        // Missing life fraction scaled to the 0 to 0.5 range: 100 lives gives 0, 40 gives
        // (60/100)*0.5 = 0.3, and 0 gives 0.5.
        BleedBehavior.minBloodAmount = ((float)(maxLifes - SaveDataManager.PlayerData.GetCurrentLife()) / maxLifes) * 0.5f;
    }

    //入院からの経過時間取得（秒）
    public float GetInHospitalPastTime()
    {
        //今
        long nowTime = DateTime.Now.Ticks;
        //以前の使用した時間
        long prevTime = SaveDataManager.PlayerData.GetInHospitalTime();
        //キャストを秒に
        float cast = (nowTime - prevTime) / 10000000;

        // Whole seconds since the saved hospital entry time, converted the same way as
        // GetPastTime.
        return cast;
    }

}
