/*
 * Lets the player give a toy to the bear. When the bear is idle and the toy is owned and its
 * cooldown has passed, a coroutine hides the UI, plays the toy's animation state, restores the
 * scene and then raises the friendship and feel values. A toy the player does not own instead
 * opens a message with its unlock condition. The per-toy tuning arrays, bearState and unlockItems
 * are all indexed by the ItemID value, so each needs one entry per toy in enum order. Cooldowns
 * come from last-use timestamps kept in save data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class ItemManager : Singleton<ItemManager>, ManagerBase {

    /// <summary>
    /// Unlock requirement shown for a toy the player does not own; a positive unlockFriendShip
    /// selects the friendship message, otherwise unlockRating is shown.
    /// </summary>
    [Serializable]
    public struct Item
    { 
        public ItemID itemID;
        public ResultManager.Rating unlockRating;
        public float unlockFriendShip;
    }

    /// <summary>
    /// Values double as array indices; Max (7) is the toy count and sizes bearState.
    /// </summary>
    public enum ItemID
    {
        Item01,
        Item02,
        Item03,
        Item04,
        Item05,
        Item06,
        Item07,
        Max
    }

    /// <summary>
    /// Set by InitFinished, which ManagerInitializer calls right after Init.
    /// </summary>
    bool isInitFinished;

    /// <summary>
    /// Per-toy tuning read by ItemID index: feel is added after every play, and friendship is added
    /// only while feel is below 0.98.
    /// </summary>
    public float[] feelPointByItems;
    public float[] friendShipPointByItems;
    /// <summary>
    /// Cooldown in seconds, compared against the whole seconds returned by GetItemPastTime.
    /// </summary>
    public float[] timeSpanByItems;
    //Sleepというより会話パラメータ
    public float[] decreaseSleepPointByItems;
    public float[] playTimes;

    public GameObject itemObj;
    public Item[] unlockItems;

    /// <summary>
    /// Animation state played for each toy, filled in Init in ItemID order.
    /// </summary>
    public BearState.CurrentBearState[] bearState = new BearState.CurrentBearState[(int)ItemID.Max];

    public void Init()
    {
        bearState[0] = BearState.CurrentBearState.PlayWithTeddy;
        bearState[1] = BearState.CurrentBearState.PlayWithTire;
        bearState[2] = BearState.CurrentBearState.PlayWithPiano;
        bearState[3] = BearState.CurrentBearState.PlayWithTrumpet;
        bearState[4] = BearState.CurrentBearState.PlayWithHulaHoop;
        bearState[5] = BearState.CurrentBearState.PlayWithBall;
        bearState[6] = BearState.CurrentBearState.PlayWithKickScooter;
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

    public void PutItem(ItemID itemID)
    {
        // Toys are ignored unless the bear is idle, so a second tap during play does nothing.
        if (Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle)
        {
            int[] ownToys = SaveDataManager.ItemData.GetOwnToys();
            int[] newOwnToys = SaveDataManager.ItemData.GetNewOwnToys();

            if (Array.IndexOf(ownToys, (int)itemID) >= 0)
            {
                //前回から指定時間たったら遊ぶ 
                if (GetItemPastTime(itemID) > GetTimeSpanByItem(itemID))
                {
                    // Elapsed time must strictly exceed the span: with a 60 s span, 61 seconds
                    // plays and 60 does not. StartCoroutine runs PlayWithItem only up to its first
                    // yield, so the last-use time is stamped while play is still under way and the
                    // next cooldown counts from the start of play.
                    StartCoroutine(PlayWithItem(itemID));
                    //遊び終わったら次に遊んだ時間を再リセット
                    SaveDataManager.ItemData.SetLastUseItemTime((int)itemID);
                }

                //New!マークの消去
                if (Array.IndexOf(newOwnToys, (int)itemID) >= 0)
                {
                    // Ownership is checked before the cooldown branch, so the New badge clears
                    // even while the toy is still cooling down; the badge UI is refreshed
                    // afterwards.
                    SaveDataManager.ItemData.DeleteNewOwnToys((int)itemID);
                    Singleton<GameUIManager>.Instance.SetNewUnlockBudge();
                }
            }
            else
            {
                //解放条件を表示
                Item unLockItem = unlockItems[(int)itemID];
                string text;
                // Unowned toy: a message window is spawned with its unlock condition, so
                // unlockItems needs an entry at this toy's index.
                GameObject msg = Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
                if (unLockItem.unlockFriendShip > 0)
                {
                    text = string.Format(I2.Loc.ScriptLocalization.Get("FriendShipUnlockMsg"), unLockItem.unlockFriendShip);
                }
                else
                {
                    // The rating enum is formatted by its name, so APlus appears as that name
                    // rather than as the A+ string ResultManager uses.
                    text = string.Format(I2.Loc.ScriptLocalization.Get("RankUnlockMsg"), unLockItem.unlockRating);
                }
                msg.GetComponent<MessageWindow>().Init(text, "OK");
            }
        }
    }

    IEnumerator PlayWithItem(ItemID itemID)
    {
        //UI非表示
        Singleton<GameUIManager>.Instance.UIActive(false, true, false);
        // UI and cleanup points stay hidden for the whole animation and are restored after it in
        // the same order.
        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);

        Singleton<GameManager>.Instance.bear.playItems[(int)itemID].SetActive(true);
        // The animation runs in its own coroutine; this one polls the static isAnimationPlaying
        // flag once per frame until it clears.
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(bearState[(int)itemID]));

        while (BearStateManager.isAnimationPlaying)
        {
            yield return null;
        }

        //Bearのplayitemsの座標をリセット
        if (itemID != ItemID.Item01 && itemID != ItemID.Item02)
        {
            // Toys other than Item01 and Item02 end with the bear landing. From() makes it start
            // at height 0.35 and bounce down to the origin over half a second, while a camera
            // shake fires the ground particle when it finishes.
            Singleton<GameManager>.Instance.bear.transform.position = Vector3.zero;
            Singleton<GameManager>.Instance.bear.transform.DOMove(new Vector3(0, 0.35f, 0), 0.5f).From().SetEase(Ease.OutBounce);
            Singleton<GameManager>.Instance.mainVurtualCamera.DOShakePosition(0.35f, 0.125f, 5, 90).
                OnComplete(() => { Singleton<BearManager>.Instance.GroundParticle(); });

            SoundManager.Instance.PlaySE(SoundManager.SE.Sofa);
        }

        // The bear returns to Idle before the toy is hidden and the parameters are updated, so
        // PutItem accepts toys again from this point.
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        //アイテムを非表示
        Singleton<GameManager>.Instance.bear.playItems[(int)itemID].SetActive(false);

        //UI再表示
        Singleton<GameUIManager>.Instance.UIActive(true, true, false);
        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);

        //遊び終わったらますコットのパラメータを更新
        SetBearParams(itemID);
    }

    void SetBearParams(ItemID itemID)
    {
        //ふれあい度が次のランクに行く前ならまず先に上げる
        float feel = SaveDataManager.BearData.GetCurrentFeel();
        // Friendship is granted before feel is raised and only while feel is below 0.98, so the
        // play that pushes feel past that value still grants friendship.
        if (feel < 0.98f)
        {
            Singleton<BearManager>.Instance.AddFriendShipPoint(Singleton<ItemManager>.Instance.friendShipPointByItems[(int)itemID]);
        }
        //ふれあい度上げる
        SaveDataManager.BearData.AddCurrentFeel(Singleton<ItemManager>.Instance.feelPointByItems[(int)itemID]);

        // Derived bear parameters and the feel display are refreshed after the save data changes;
        // the tutorial advances one step per play until Done6.
        Singleton<BearManager>.Instance.SetCurrentParams();
        Singleton<GameUIManager>.Instance.SetFeel();
        if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial() && Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done6)
        {
            Singleton<TutorialManager>.Instance.NextStep();
        }
    }

    public float GetTimeSpanByItem(ItemID itemID)
    {
        return timeSpanByItems[(int)itemID];
    }
        
    public float GetItemPastTime(ItemID itemID)
    {
        //経過時間チェック
        long nowTime = DateTime.Now.Ticks;
        long prevTime = SaveDataManager.ItemData.GetLastUseItemTime((int)itemID);
        // Ticks are 100 ns, so dividing by 10,000,000 gives seconds; the long division truncates
        // before the float conversion, so 25,000,000 ticks gives 2.
        float cast = (nowTime - prevTime) / 10000000;

        return cast;
    }
        
    public bool HasItem(ItemID itemID)
    {
        //カギがかかっているかもっているかチェック
        int[] ownToys = SaveDataManager.ItemData.GetOwnToys();
        // Ownership means the toy's index appears in the saved owned list; ResultManager uses this
        // to decide which toys to flag as new.
        if (Array.IndexOf(ownToys, (int)itemID) >= 0)
        {
            return true;
        }
        return false;
    }
}
