/*
 * Drives the main game screen's UI. It copies bear and player values from save data into gauges,
 * opens the toy and food boxes with countdowns refreshed every second, and shows the hospital,
 * death, result and name-entry panels. It also plays DOTween effects such as the claw attack,
 * finger pointer, icon pop and gauge warning flash. Init fills everything from save data, and
 * other code then calls the Show/Set methods as the game changes. Three repeating coroutines are
 * kept in fields so each can be stopped before it is restarted. Several methods switch
 * BearManager.isTachable to block or allow touching the bear.
 */
using Mad2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EnergyBarToolkit;
using System;
using System.Linq;
using TMPro;

public class GameUIManager : Singleton<GameUIManager>, ManagerBase
{

#region レベル制限に関する

    /// <summary>
    /// There is one entry per RoomManager.RoomItems value, indexed by the enum's integer value.
    /// SetAllCleanUpPoints walks indices from 0 up to RoomItems.Max, so every index below Max needs
    /// an assigned RectTransform.
    /// </summary>
    public RectTransform[] cleanUpPoints = new RectTransform[(int)RoomManager.RoomItems.Max];

#endregion

    /// <summary>
    /// Stays false until InitFinished is called. Init itself does not set it, so the caller decides
    /// when setup counts as done.
    /// </summary>
    private bool isInitFinished;

    /// <summary>
    /// Indexes bearCrawPath. Upper is where the claw icon starts, Bottom is where it ends and where
    /// the guard button and feedback texts sit, and Left or Right can serve as the curved path's
    /// middle point. Max is only a count.
    /// </summary>
    public enum BearCrawWayPoints
    {
        Upper,
        Bottom,
        Left,
        Right,
        Max
    }

    /// <summary>
    /// Indexes the buttons array. UIActive with animation slides only Feel, Eat and Sleep; the
    /// other entries only have their interactable flag changed.
    /// </summary>
    public enum UIButtons
    {
        Feel,
        Eat,
        Sleep,
        Settings,
        Camera,
        RankBudge,
        AidKit,
        EditNameButton,
        Max
    }

    /// 共通パーツ類 ////////////////////////////////////////////

    /*メインキャンバス*/
    public RectTransform mainCanvas;
    /*ボタン類*/
    public Button[] buttons;
    /*フレンドシップゲージ*/
    public EnergyBar friendShipGauge;
    /*満足値ゲージ*/
    public EnergyBar feelGauge;
    /*空腹値ゲージ*/
    public EnergyBar eatGauge;
    /*睡眠値ゲージ*/
    public EnergyBar sleepGauge;
    /*HPゲージ*/
    public EnergyBar playerLifeGauge;
    /*ベア状態記録*/
    public RectTransform bearState;
    /*メインUI関連*/
    public GameObject[] mainUIElements;
    /*フェード関連*/
    public CanvasGroup canvasGroup;

    /////////////////////////////////////////////////////////////



    ////// おもちゃ箱 /////////////////////////////////////////////

    /*回復アイテム数*/
    public Text aidKitsNum;
    /*アイテム箱全体*/
    public RectTransform itemBox;

    /*アイテム箱ウィンドウ*/
    public RectTransform itemBoxWindow;
    /*アイテム箱のアイテムクールタイムバー*/
    public GameObject[] timeLockBars;
    /*アイテム箱のアイテムクールタイム表示*/
    public Text[] timeLockTimes;
    /*アイテム箱クールタイム管理のコルーチン*/
    IEnumerator timeLockTimer;
    /*アイテム箱アイテム*/
    public Button[] items;
    /*アイテム箱のアイテムクールタイムバー*/
    public GameObject[] timeLockIcons;
    /*新アイテムバッジ*/
    public GameObject newItemBudge;
    /*新アイテムバッジ*/
    public Text newItemsNum;
    /*個別新アイテムバッジ*/
    public GameObject[] newItemBudges;

    /////////////////////////////////////////////////////////////



    ////// フードボックス //////////////////////////////////////////

    /*フードボックス全体*/
    public RectTransform foodBox;

    /*フードボックスウィンドウ*/
    public RectTransform foodBoxWindow;
    /*フードボックスのアイテムクールタイムバー*/
    public GameObject[] foodTimeLockBars;
    /*フードボックスのアイテムクールタイム表示*/
    public Text[] foodTimeLockTimes;
    /*フードボックスクールタイム管理のコルーチン*/
    IEnumerator foodTimeLockTimer;
    /*フードボックスアイテム*/
    public Button[] foodItems;

    /////////////////////////////////////////////////////////////



    ////// 病院ダイアログ /////////////////////////////////////////

    /*病院*/
    public RectTransform inHospitalPanel;
    /*入院中表示*/
    public Text inHospitalTime;
    /*入院カウントダウン*/
    IEnumerator inHospitalTimer;

    /////////////////////////////////////////////////////////////



    ////// 死亡 /////////////////////////////////////////

    /*死亡パネル */
    public RectTransform deathPanel;

    /////////////////////////////////////////////////////////////



    ////// 終了ダイアログ /////////////////////////////////////////

    /*ゲーム終了ダイアログ */
    public RectTransform resultPanel;
    /*ゲーム終了ダイアログ本体 */
    public RectTransform resultBody;
    /*ゲーム終了統計テキスト */
    public Text[] resultPointStrings;
    /*ゲーム終了統計評価 */
    public Text resultRating;
    /*ゲーム終了統計判子　*/
    public RectTransform resultMark;
    /*ゲーム終了ランキングボタン　*/
    public Button rankButton;
    /*ゲーム終了ランキング文字　*/
    public Text rankButtonString;
    /*クマの名前入力欄　*/
    public InputField bearNameText;
    /// <summary>
    /// Shows the current bear name. Init loads it from save data, and ShowInputBearName copies it
    /// into the input field.
    /// </summary>
    public Text bearName;
    /*クマの名前入力パネル　*/
    public RectTransform inputBearNamePanel;
    /// <summary>
    /// Scaled up from zero each time the name panel opens.
    /// </summary>
    public RectTransform inputBearNameBody;

    /////////////////////////////////////////////////////////////



    ////// 通常パット /////////////////////////////////////////

    /*ガードボタン */
    public Button guardButton;
    /*クマの文鎮の経路 */
    public RectTransform[] bearCrawPath;
    /*MISSの文字 */
    public RectTransform missText;
    /*Successの文字 */
    public RectTransform successText;
    /*Warning表示 */
    public TextMeshProUGUI warningMessage;

    /////////////////////////////////////////////////////////////


    GameObject heartPoints;
    GameObject aidKitIcon;
    GameObject sleepIcon;

    /// <summary>
    /// Holds the icon most recently made by GotIconAnim. DestroyGotIcon destroys whatever object
    /// this field refers to when it runs.
    /// </summary>
    GameObject gotItemIcon;

    /// <summary>
    /// Order matters here. Gauges refresh first, then a saved hospital stay reopens its panel,
    /// starts its countdown and switches to hospital music. The rank button then appears only when
    /// a non-empty rank string is stored, followed by the name, the finger hint and the badges.
    /// </summary>
    public void Init()
    {
        SetAllParams();

        if (SaveDataManager.PlayerData.GetIsHospital())
        {
            ShowInHospitalPanel(true);
        }

        string rank = SaveDataManager.CommonData.GetCompleteGameRank();

        if (!string.IsNullOrEmpty(rank))
        {
            rankButton.gameObject.SetActive(true);
            rankButtonString.text = rank;
        }else{
            rankButton.gameObject.SetActive(false);
        }

        bearName.text = SaveDataManager.BearData.GetBearName();

        bool isCompleteGame = SaveDataManager.CommonData.GetCompleteGame();

            // After a completed game, a finger pointer is anchored to the top-right corner and
            // bounces between y -350 and -300 every 0.5 s. It is not clickable itself (isButton
            // false) and is destroyed when rankButton is clicked.
            if (isCompleteGame)
        {
            ShowFingerPointer(
            new Vector2(-50f,-350f),
            new Vector2(-50,-300),
            0,
            0.5f,
            UIAnchor.RightTop, false,rankButton, null, Ease.Linear);
        }

        SetNewUnlockBudge();
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    /// <summary>
    /// Separate from Init, so the code that calls Init decides when this manager counts as fully
    /// set up.
    /// </summary>
    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + GetType().Name);
    }

    /// <summary>
    /// Friendship is scaled by 1000, while the other gauges use 100. The int cast truncates, so
    /// 0.4567 becomes 456. The badge refresh runs on every friendship update, including through
    /// SetAllParams.
    /// </summary>
    public void SetFriendShip()
    {

        SetNewUnlockBudge();

        friendShipGauge.valueCurrent = (int)(SaveDataManager.BearData.GetCurrentFriendShip()*1000f);
    }

    public void SetFeel()
    {
        // Feel is stored as a fraction, and the cast truncates. For example, 0.759 × 100 = 75.9
        // becomes 75.
        feelGauge.valueCurrent = (int)(SaveDataManager.BearData.GetCurrentFeel()*100f);
    }
    public void SetEat()
    {
        eatGauge.valueCurrent = (int)(SaveDataManager.BearData.GetCurrentEat()*100f);
    }
    public void SetSleep()
    {
        sleepGauge.valueCurrent = (int)(SaveDataManager.BearData.GetCurrentSleep()*100f);
    }

    public void SetPlayerLife()
    {
        // Life goes to the gauge unscaled. The aid-kit count text is refreshed here as well, so
        // any change to kits must come through this setter or SetAllParams.
        playerLifeGauge.valueCurrent = SaveDataManager.PlayerData.GetCurrentLife();
        aidKitsNum.text = SaveDataManager.PlayerData.GetCurrentAidKit().ToString();
    }
    /// <summary>
    /// Each setter reads fresh values from SaveDataManager. Call this after save data changes to
    /// bring every gauge and count back in line.
    /// </summary>
    public void SetAllParams()
    {
        SetFriendShip();
        SetFeel();
        SetEat();
        SetSleep();
        SetPlayerLife();
    }

    /// <summary>
    /// On show, the box is refreshed at once so the first frame is right, and then the one-second
    /// refresh loop restarts. The window slides to anchored y 250 in 0.5 s, with snapping set to
    /// true so it lands on whole units. On hide, the box is deactivated in the same call, before
    /// the slide to -150 runs.
    /// </summary>
    public void ShowItemBox(bool isShow)
    {
        itemBox.gameObject.SetActive(isShow);

        if(isShow)
        {
            SetItemsAvailable();
            // Stopping the old loop first keeps a single refresh coroutine per box, even when the
            // box is opened repeatedly.
            if(timeLockTimer != null)
            {
                StopCoroutine(timeLockTimer);
            }
            timeLockTimer = SetItemLockTimer();
            StartCoroutine(timeLockTimer);
            itemBoxWindow.DOAnchorPosY(250,0.5f,true).SetEase(Ease.OutCubic);
        }else{
            itemBoxWindow.DOAnchorPosY(-150,0.5f,true).SetEase(Ease.OutCubic);
        }
    }

    /// <summary>
    /// Index i is used as the ItemID and also indexes timeLockBars, timeLockTimes and
    /// timeLockIcons, so those arrays must be at least as long as timeSpanByItems. An owned toy
    /// shows a lock bar with the remaining mm:ss until its cooldown passes. A toy that is not owned
    /// hides its lock icon and shows the localized not-unlocked title.
    /// </summary>
    public void SetItemsAvailable()
    {

        for (int i = 0; i < Singleton<ItemManager>.Instance.timeSpanByItems.Length; i++)
        {
            ItemManager.ItemID itemID = (ItemManager.ItemID)i;
            
            // 持っているかどうか
            int[] ownItemIds = SaveDataManager.ItemData.GetOwnToys();

            if(System.Array.IndexOf(ownItemIds,i) >= 0 ){
                // The comparison is strict. When elapsed time exactly equals the span, the toy
                // stays locked and shows 00:00.
                if(Singleton<ItemManager>.Instance.GetItemPastTime(itemID) > Singleton<ItemManager>.Instance.GetTimeSpanByItem(itemID))
                {
                    timeLockBars[i].SetActive(false);
                }else{
                    timeLockBars[i].SetActive(true);
                    // Example: with a span of 300 and 125.5 elapsed, 174.5 s remain, giving 2 min
                    // 54 s and the text "02:54". Only the Minutes and Seconds components are
                    // printed, so 3725 s remaining shows "02:05".
                    var ts = System.TimeSpan.FromSeconds(Singleton<ItemManager>.Instance.GetTimeSpanByItem(itemID) - Singleton<ItemManager>.Instance.GetItemPastTime(itemID));
                    timeLockTimes[i].text = string.Format("{0:d2}:{1:d2}",ts.Minutes,ts.Seconds);
                }
            }else{
                timeLockIcons[i].SetActive(false); 
                timeLockTimes[i].text = I2.Loc.ScriptLocalization.Get("NotUnlockedTitle"); 
            }
        }
    }

    /// <summary>
    /// Runs until StopCoroutine is called. It waits before each refresh because ShowItemBox has
    /// already refreshed once.
    /// </summary>
    IEnumerator SetItemLockTimer()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            SetItemsAvailable();
        }

    }

    /// <summary>
    /// Works like ShowItemBox, but for food, with its own coroutine field and window.
    /// </summary>
    public void ShowFoodItemBox(bool isShow)
    {
        foodBox.gameObject.SetActive(isShow);

        if(isShow)
        {
            SetFoodItemsAvailable();
            if(foodTimeLockTimer != null)
            {
                StopCoroutine(foodTimeLockTimer);
            }
            foodTimeLockTimer = SetFoodItemLockTimer();
            StartCoroutine(foodTimeLockTimer);
            foodBoxWindow.DOAnchorPosY(250,0.5f,true).SetEase(Ease.OutCubic);
        }else{
            foodBoxWindow.DOAnchorPosY(-150,0.5f,true).SetEase(Ease.OutCubic);
        }
    }

    /// <summary>
    /// Unlike toys, there is no ownership check here: every food index gets a lock bar or has it
    /// cleared. foodTimeLockBars and foodTimeLockTimes must cover every index of timeSpanByFoods.
    /// </summary>
    public void SetFoodItemsAvailable()
    {
        for (int i = 0; i < Singleton<FoodManager>.Instance.timeSpanByFoods.Length; i++)
        {
            FoodManager.FoodID foodID = (FoodManager.FoodID)i;
            if(Singleton<FoodManager>.Instance.GetFoodItemPastTime(foodID) > Singleton<FoodManager>.Instance.GetTimeSpanByFood(foodID))
            {
                foodTimeLockBars[i].SetActive(false);
            }else{
                foodTimeLockBars[i].SetActive(true);
                // Example: with a span of 60 and 12.3 elapsed, 47.7 s remain, giving "00:47".
                var ts = System.TimeSpan.FromSeconds(Singleton<FoodManager>.Instance.GetTimeSpanByFood(foodID) - Singleton<FoodManager>.Instance.GetFoodItemPastTime(foodID));
                foodTimeLockTimes[i].text = string.Format("{0:d2}:{1:d2}",ts.Minutes,ts.Seconds);
            }
        }
    }

    IEnumerator SetFoodItemLockTimer()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            SetFoodItemsAvailable();
        }
    }

    /// <summary>
    /// Only showing the panel has side effects: it starts the countdown and changes the music to
    /// the hospital track. Hiding leaves the coroutine and music as they are.
    /// </summary>
    public void ShowInHospitalPanel(bool isShow)
    {
        inHospitalPanel.gameObject.SetActive(isShow);

        if(isShow){
            EnableInHospitalTime();
            SoundManager.Instance.StopMusic();
            SoundManager.Instance.PlayMusic(SoundManager.Music.Hospital);
        }
    }


    /// <summary>
    /// Restarts the countdown so that only one hospital timer loop runs at a time.
    /// </summary>
    public void EnableInHospitalTime()
    {
        if(inHospitalTimer != null)
        {
            StopCoroutine(inHospitalTimer);
        }
        inHospitalTimer = SetInHospitalTimer();
        StartCoroutine(inHospitalTimer);
    }

    /// <summary>
    /// The check comes before the wait, so the time text updates as soon as the loop starts. While
    /// the save data says the player is not in hospital, the loop keeps ticking without touching
    /// the UI.
    /// </summary>
    IEnumerator SetInHospitalTimer()
    {
        while(true)
        {
            if(SaveDataManager.PlayerData.GetIsHospital())
            {
                // Uses >=, so an elapsed time exactly equal to inHospitalSpanTime already checks
                // out.
                if(Singleton<LifeManager>.Instance.GetInHospitalPastTime() >= LifeManager.inHospitalSpanTime){
                    CheckOutHospital();
                }else{
                    SetInHospitalTime();
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    public void SetInHospitalTime()
    {
        // Formats hh:mm:ss from the Hours, Minutes and Seconds components. For example, a span of
        // 3600 with 1000 elapsed leaves 2600 s, which shows "00:43:20".
        var ts = System.TimeSpan.FromSeconds(LifeManager.inHospitalSpanTime - Singleton<LifeManager>.Instance.GetInHospitalPastTime());
        inHospitalTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}",ts.Hours,ts.Minutes,ts.Seconds);
    }
    
    /// <summary>
    /// GameManager updates the game state first, and then the hospital panel is closed through the
    /// transition manager.
    /// </summary>
    public void CheckOutHospital()
    {
        Singleton<GameManager>.Instance.CheckOutHospital();
        Singleton<UIPanelTransitionManager>.Instance.LoadPanel(UIPanelTransitionManager.ePanel.InHospital, false);
    }

    /// <summary>
    /// The panel transition opens whatever the state is, but the countdown restarts only if the
    /// save data already marks the player as in hospital.
    /// </summary>
    public void CheckInHospital()
    {
        if(SaveDataManager.PlayerData.GetIsHospital()){
            EnableInHospitalTime();
        }
        Singleton<UIPanelTransitionManager>.Instance.LoadPanel(UIPanelTransitionManager.ePanel.InHospital, true);
    }

    /// <summary>
    /// Besides showing the panel, this blocks touching the bear. Nothing in this method turns
    /// touching back on.
    /// </summary>
    public void SetDeath()
    {
        ShowDeathPanel(true);
        BearManager.isTachable = false;
    }

    public void ShowDeathPanel(bool isShow)
    {
        deathPanel.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// On show, the body scales up from 0 over 0.25 s. Five stat lines then slide in at 0.5, 0.85,
    /// 1.2, 1.55 and 1.9 s, each 0.35 s after the last and each paired with a typing sound at the
    /// same delay (the last uses TypeEnd). The stamp lands at 2.5 s. resultPointStrings needs at
    /// least five entries.
    /// </summary>
    public void ShowResultPanel(bool isShow)
    {
        resultPanel.gameObject.SetActive(isShow);

        if(isShow)
        {
            resultMark.gameObject.SetActive(false);
            // From() animates from scale 0 back to the body's scale as set when the tween is
            // created.
            resultBody.DOScale(0,0.25f).From();


                int startNumber = SaveDataManager.PlayerData.GetCurrentNumberStart();
                int pettingNumber = SaveDataManager.PlayerData.GetCurrentPettingNumber();
                int getAttackNumber = SaveDataManager.PlayerData.GetCurrentGetAttackNumber();
                int inHospitalNumber = SaveDataManager.PlayerData.GetCurrentInHospitalNumber();
                int deathNumber = SaveDataManager.PlayerData.GetCurrentDeathNumber();
                // The rating is cast to int to index ratingString, so that array must have an
                // entry for every Rating value that CheckTotalScore can return.
                ResultManager.Rating result = Singleton<ResultManager>.Instance.CheckTotalScore();

                // Each localized template takes the counter as {0}.
                resultPointStrings[0].text = string.Format(I2.Loc.ScriptLocalization.Get("ResultStartNumberTxt"),startNumber);
                DoTextAnimation(resultPointStrings[0],0.0f,0.25f,0.5f);
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.SingleType,0.5f));

                resultPointStrings[1].text = string.Format(I2.Loc.ScriptLocalization.Get("ResultPettingNumberTxt"),pettingNumber);
                DoTextAnimation(resultPointStrings[1],0.0f,0.25f,0.85f);
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.SingleType,0.85f));
                
                resultPointStrings[2].text = string.Format(I2.Loc.ScriptLocalization.Get("ResultGetAttackNumberTxt"),getAttackNumber);
                DoTextAnimation(resultPointStrings[2],0.0f,0.25f,1.2f);
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.SingleType,1.2f));
                
                resultPointStrings[3].text = string.Format(I2.Loc.ScriptLocalization.Get("ResultInHospitalNumberTxt"),inHospitalNumber);
                DoTextAnimation(resultPointStrings[3],0.0f,0.25f,1.55f);
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.SingleType,1.55f));
                
                resultPointStrings[4].text = string.Format(I2.Loc.ScriptLocalization.Get("ResultDeathlNumberTxt"),deathNumber);
                DoTextAnimation(resultPointStrings[4],0.0f,0.25f,1.9f);
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.TypeEnd,1.9f));
                
                // The stamp is activated here, and its From() tween grows it from scale 0 with a
                // bounce after a 2.5 s delay, in time with the Stamp sound.
                resultMark.gameObject.SetActive(true);
                resultRating.text = Singleton<ResultManager>.Instance.ratingString[(int)result];
                resultMark.DOScale(0,0.25f).SetEase(Ease.OutBounce).SetDelay(2.5f).From();
                StartCoroutine(SoundManager.Instance.PlaySEDelay(SoundManager.SE.Stamp,2.5f));
        }

    }

    /// <summary>
    /// OnStart makes the text a transparent dark grey and moves it to local x -100, keeping y and
    /// z. It then slides to x = pos while fading in over animtime. Because of this reset, replaying
    /// the animation always starts from the same point.
    /// </summary>
    void DoTextAnimation(Text txt, float pos, float animtime, float delayTime)
    {
        Sequence sequence = DOTween.Sequence().OnStart(() =>
            {
                txt.color = new Color(0.2f,0.2f,0.2f,0);
                txt.rectTransform.localPosition = new Vector3(-100f,txt.rectTransform.localPosition.y,txt.rectTransform.localPosition.z);
            });
        sequence.Join(txt.rectTransform.DOLocalMoveX(pos,animtime));
        sequence.Join(DOTween.To(()=> txt.color, color => txt.color = color,new Color(0.2f,0.2f,0.2f,1), animtime));
        // The delay is set on the sequence, which staggers the lines in ShowResultPanel.
        sequence.Play().SetDelay(delayTime);
    }

    /// <summary>
    /// The item's enum value is the array index, so item must be below RoomItems.Max.
    /// </summary>
    public void SetCleanUpPoints(RoomManager.RoomItems item,bool isActive)
    {
        cleanUpPoints[(int)item].gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Activating shows only the points whose room is flagged in RoomManager.isDestroyRoom and
    /// leaves the others as they are. Deactivating hides every point.
    /// </summary>
    public void SetAllCleanUpPoints(bool isActive)
    {
        for (int i = 0; i < (int)RoomManager.RoomItems.Max; i++)
        {
            if(RoomManager.isDestroyRoom[i]||!isActive)
            {
                Singleton<GameUIManager>.Instance.SetCleanUpPoints((RoomManager.RoomItems)i,isActive);
            }
        }
    }

    /// <summary>
    /// Touching the bear is blocked first in both branches, and only the hide branch turns it back
    /// on. On show, the body pops in from scale zero and the input field is prefilled with the
    /// displayed name.
    /// </summary>
    public void ShowInputBearName(bool isShow)
    {

        BearManager.isTachable = false;

        inputBearNamePanel.gameObject.SetActive(isShow);

        if(isShow)
        {
            inputBearNameBody.DOScale(Vector3.zero,0.25f).From();

            bearNameText.text = bearName.text;

        }else{
               BearManager.isTachable = true;
        }
    }
    public void ShareScreenShot()
    {
        StartCoroutine(Singleton<GameManager>.Instance.ShareScreenShot());
    }

    /// <summary>
    /// Every button's interactable flag changes. Only with isAnimation do Feel, Eat and Sleep
    /// slide, to y 200 when active and -200 when inactive. bearState moves only when
    /// isShowBearStates is false: to -180 when activating and to 120 when deactivating.
    /// </summary>
    public void UIActive(bool isActive,bool isAnimation = false,bool isShowBearStates = true)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = isActive;
        }

        if(isAnimation == true){
            if(isActive)
            {
                if(!isShowBearStates){
                    bearState.DOAnchorPosY(-180f,0.5f);
                }
                buttons[(int)UIButtons.Feel].rectTransform().DOAnchorPosY(200f,0.5f);
                buttons[(int)UIButtons.Eat].rectTransform().DOAnchorPosY(200f,0.5f);
                buttons[(int)UIButtons.Sleep].rectTransform().DOAnchorPosY(200f,0.5f);
            }else{
                if(!isShowBearStates){
                    bearState.DOAnchorPosY(120f,0.5f);
                }
                buttons[(int)UIButtons.Feel].rectTransform().DOAnchorPosY(-200f,0.5f);
                buttons[(int)UIButtons.Eat].rectTransform().DOAnchorPosY(-200f,0.5f);
                buttons[(int)UIButtons.Sleep].rectTransform().DOAnchorPosY(-200f,0.5f);
            }
        }

        Debug.Log("UIActive : " + isActive);
    }

    /// <summary>
    /// Interactivity always changes. The slide runs only after the tutorial has finished, so during
    /// the tutorial the button stays in place.
    /// </summary>
    public void UIActive(bool isActive, UIButtons activateButton)
    {
        buttons[(int)activateButton].interactable = isActive;

        if(Singleton<TutorialManager>.Instance.IsFinishedTutorial()){
            if(isActive)
            {
                buttons[(int)activateButton].rectTransform().DOAnchorPosY(200f,0.5f);
            }else{
                buttons[(int)activateButton].rectTransform().DOAnchorPosY(-200f,0.5f);
            }
        }


        Debug.Log("UIActive By Parts : " + isActive);
    }

    /// <summary>
    /// Must be run with StartCoroutine. After the tutorial, this locks all buttons and touching for
    /// intervalTime seconds and then unlocks them, without the slide animation. During the tutorial
    /// it only yields one frame.
    /// </summary>
    public IEnumerator UILock(float intervalTime)
    {   
        if(Singleton<TutorialManager>.Instance.IsFinishedTutorial()){
            UIActive(false,false);
            BearManager.isTachable = false;
            yield return new WaitForSeconds(intervalTime);
            UIActive(true,false);
            BearManager.isTachable = true;
        }
        yield return null;
    }

    public void UIMainShow(bool isShow)
    {
        for (int i = 0; i < mainUIElements.Length; i++)
        {
            mainUIElements[i].SetActive(isShow);
        }
    }

    /// <summary>
    /// To show the button, OnStart first places it 400 units below the Bottom waypoint's local
    /// position and activates it, and then it rises to that waypoint's anchored y in 0.5 s. To hide
    /// it, the button slides to y -200 and stays active.
    /// </summary>
    public void GuardButtonActive(bool isActive)
    {
        Sequence sequence = DOTween.Sequence().OnStart(() =>
            {
                if(isActive)
                {
                    guardButton.rectTransform().localPosition = new Vector2(bearCrawPath[(int)BearCrawWayPoints.Bottom].localPosition.x,bearCrawPath[(int)BearCrawWayPoints.Bottom].localPosition.y - 400f);
                    guardButton.gameObject.SetActive(isActive);
                }
            });

        if(isActive){
            sequence.Join(guardButton.rectTransform().DOAnchorPosY(bearCrawPath[(int)BearCrawWayPoints.Bottom].anchoredPosition.y,0.5f));
        }else{
            sequence.Join(guardButton.rectTransform().DOAnchorPosY(-200f,0.5f));
        }
        sequence.Play();
    }

    /// <summary>
    /// The claw icon is spawned under the main canvas at Upper. It follows a Catmull-Rom curve
    /// through the world positions of Upper, the given middle waypoint and Bottom in 1 s, fading
    /// from alpha 0 to 1.
    /// </summary>
    public void MoveBearCraw(BearCrawWayPoints midWaypoint)
    {
        var prefab = Singleton<GameDataManager>.Instance.GetGUIObject("BearCrawIcon");
        GameObject bearCrawObj = Instantiate(prefab);
        bearCrawObj.transform.SetParent(mainCanvas.transform);
        bearCrawObj.transform.rectTransform().localPosition = bearCrawPath[(int)BearCrawWayPoints.Upper].localPosition;
        // SetParent keeps the world transform by default, so the local position and scale are set
        // again after parenting.
        bearCrawObj.transform.rectTransform().localScale = Vector3.one;
        Vector3[] wayPath = new Vector3[3];
        wayPath[0] = bearCrawPath[(int)BearCrawWayPoints.Upper].position;
        wayPath[1] = bearCrawPath[(int)midWaypoint].position;
        wayPath[2] = bearCrawPath[(int)BearCrawWayPoints.Bottom].position;

        Image bearCrawImage = bearCrawObj.GetComponent<Image>();

        //アニメーションの作成
        Sequence sequence = DOTween.Sequence().OnStart(() =>
            {
                bearCrawImage.color = new Color(1,1,1,0);
            });
        sequence.Join(bearCrawObj.transform.rectTransform().DOPath(wayPath,1,PathType.CatmullRom,PathMode.Sidescroller2D).SetEase(Ease.Linear));
        sequence.Join(DOTween.To(()=> bearCrawImage.color, color => bearCrawImage.color = color,new Color(1,1,1,1), 1));
        // The icon grows from half size to full size during the 1-second path, then shrinks to 0
        // over 0.25 seconds and is destroyed.
        sequence.Join(bearCrawObj.transform.rectTransform().DOScale(Vector2.one*0.5f,1).From());
        sequence.Append(bearCrawObj.transform.rectTransform().DOScale(Vector3.zero,0.25f));
        sequence.OnComplete(() => Destroy(bearCrawObj));
        sequence.Play();
    }

    /// <summary>
    /// This is the straight-line variant. It goes from Upper to Bottom over animTime, and
    /// completion goes to DestroyBearCraw instead of destroying the icon directly, so the tutorial
    /// can keep the icon.
    /// </summary>
    public void MoveBearCraw(float animTime)
    {
        var prefab = Singleton<GameDataManager>.Instance.GetGUIObject("BearCrawIcon");
        GameObject bearCrawObj = Instantiate(prefab);
        bearCrawObj.transform.SetParent(mainCanvas.transform);
        bearCrawObj.transform.rectTransform().localPosition = bearCrawPath[(int)BearCrawWayPoints.Upper].localPosition;
        bearCrawObj.transform.rectTransform().localScale = Vector3.one;
        Vector3[] wayPath = new Vector3[2];
        wayPath[0] = bearCrawPath[(int)BearCrawWayPoints.Upper].position;
        wayPath[1] = bearCrawPath[(int)BearCrawWayPoints.Bottom].position;

        Image bearCrawImage = bearCrawObj.GetComponent<Image>();

        //アニメーションの作成
        Sequence sequence = DOTween.Sequence().OnStart(() =>
            {
                bearCrawImage.color = new Color(1,1,1,0);
            });
        sequence.Join(bearCrawObj.transform.rectTransform().DOPath(wayPath,animTime,PathType.Linear,PathMode.Sidescroller2D).SetEase(Ease.Linear));
        // The fade is fixed at 1 s. Since a sequence lasts as long as its longest joined tween,
        // OnComplete fires after the larger of animTime and 1 s. For example, animTime 0.6 still
        // completes at 1 s.
        sequence.Join(DOTween.To(()=> bearCrawImage.color, color => bearCrawImage.color = color,new Color(1,1,1,1), 1));
        sequence.Join(bearCrawObj.transform.rectTransform().DOScale(Vector2.one*0.5f,animTime).From());
        sequence.OnComplete(() => {
            DestroyBearCraw(bearCrawObj);
        });

        sequence.Play();
    }

    /// <summary>
    /// At tutorial step Done2, before the tutorial ends, a non-clickable pointer is shown over the
    /// guard button and the icon is passed to GameManager.WaitForBlock instead of being destroyed.
    /// In every other case the icon is destroyed at once.
    /// </summary>
    void DestroyBearCraw(GameObject bearCrawObj)
    {
        if(Singleton<TutorialManager>.Instance.currentDoneSteps == TutorialManager.Steps.Done2 && !Singleton<TutorialManager>.Instance.IsFinishedTutorial())
        {
            //チュートリアルなら
            ShowFingerPointer(
            new Vector2(0,450f),
            new Vector2(0,500),
            -180,
            0.5f,
            UIAnchor.CenterBottom, false, guardButton, null, Ease.OutCirc);
            StartCoroutine(Singleton<GameManager>.Instance.WaitForBlock(bearCrawObj));
            return;
        }
        // 普通のゲームなら
        Destroy(bearCrawObj);
    }

    /// <summary>
    /// Builds a bouncing pointer from the GUI prefab and returns it so the caller can remove it.
    /// Setting anchorMin and anchorMax to the same anchorPos makes initPos and lastPos offsets from
    /// that one point. When isButton is true, clicking the pointer destroys it and runs fireAction.
    /// When it is false, the Button component and all child objects are removed.
    /// </summary>
    public GameObject ShowFingerPointer(Vector2 initPos, Vector2 lastPos, float zRotation, float duration,Vector2 anchorPos,bool isButton, Button destroyFingerOnClickButton = null,System.Action fireAction = null, Ease easeType = Ease.Linear)
    {
        var prefab = Singleton<GameDataManager>.Instance.GetGUIObject("FingerPointer");
        GameObject fingerPointer = Instantiate(prefab);
        fingerPointer.transform.SetParent(Singleton<GameUIManager>.Instance.mainCanvas.rectTransform());
        fingerPointer.transform.rectTransform().localScale = Vector3.one;
        fingerPointer.transform.rectTransform().anchoredPosition = initPos;

        fingerPointer.transform.rectTransform().localEulerAngles = new Vector3(0,0,zRotation);

        fingerPointer.transform.rectTransform().anchorMin = anchorPos;
        fingerPointer.transform.rectTransform().anchorMax = anchorPos;

        // Loops forever in yoyo mode. SetUpdate(true) makes it use unscaled time, so it keeps
        // moving when Time.timeScale is 0.
        fingerPointer.transform.rectTransform().DOAnchorPos(lastPos,duration).SetLoops(-1,LoopType.Yoyo).SetEase(easeType).SetUpdate(true);

        if(!isButton){
            Destroy(fingerPointer.GetComponent<Button>());
            foreach (Transform child in fingerPointer.transform) {
                Destroy(child.gameObject);
            }
        }else{
            fingerPointer.GetComponent<Button>().onClick.AddListener(()=>{
                Destroy(fingerPointer);
                if(fireAction !=null)
                {
                    fireAction();
                }
            });
        }
        
        if(destroyFingerOnClickButton!=null)
        {
            // The listener removes itself, so later clicks on that button neither destroy the
            // pointer again nor call fireAction again.
            UnityEngine.Events.UnityAction onClick = null;
            onClick = () => {
                destroyFingerOnClickButton.onClick.RemoveListener(onClick);
                Destroy(fingerPointer);
                if(fireAction !=null)
                {
                    fireAction();
                }
            };
            destroyFingerOnClickButton.onClick.AddListener(onClick);
        }

        return fingerPointer;
    }

    /// <summary>
    /// Does nothing until the tutorial has reached Done2, relying on the order of the Steps enum.
    /// OnStart places both texts at the Bottom waypoint with zero scale and activates them. Only
    /// the chosen text then grows and rises to anchored y 400 in 0.25 s and, after 0.5 s, shrinks
    /// back to zero. It stays active.
    /// </summary>
    public void FeedBackAttackText(bool isSuccess)
    {

        if(Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done2){
            return;
        }


        Sequence sequence = DOTween.Sequence().OnStart(() =>
            {
                successText.rectTransform().localScale = Vector3.zero;
                missText.rectTransform().localScale = Vector3.zero;
                successText.localPosition = bearCrawPath[(int)BearCrawWayPoints.Bottom].localPosition;
                missText.localPosition = bearCrawPath[(int)BearCrawWayPoints.Bottom].localPosition;
                successText.gameObject.SetActive(true);
                missText.gameObject.SetActive(true);
            });
        
        if(isSuccess){
           sequence.Join(successText.rectTransform().DOScale(Vector3.one,0.25f).SetEase(Ease.InCubic));
           sequence.Join(successText.rectTransform().DOAnchorPosY(400,0.25f).SetEase(Ease.InCubic));
           sequence.Append(successText.rectTransform().DOScale(Vector3.zero,0.25f).SetDelay(0.5f));
        }else{
           sequence.Join(missText.rectTransform().DOScale(Vector3.one,0.25f).SetEase(Ease.OutBounce));
           sequence.Join(missText.rectTransform().DOAnchorPosY(400,0.25f).SetEase(Ease.OutBounce));
           sequence.Append(missText.rectTransform().DOScale(Vector3.zero,0.25f).SetDelay(0.5f));
        }
        sequence.Play();
    }

    /// <summary>
    /// The dialog appears only after a completed game. Its OK button resets the game through
    /// GameManager and then loads the Room scene.
    /// </summary>
    public void ShowResetMessageWindow()
    {
        bool isCompleteGame = SaveDataManager.CommonData.GetCompleteGame();

        if (isCompleteGame)
        {
            var prefab = Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow");
            GameObject messageWindowObj = Instantiate(prefab);
            MessageWindow messageWindow = messageWindowObj.GetComponent<MessageWindow>();

            messageWindow.Init(I2.Loc.ScriptLocalization.Get("ResetGameMsg"),I2.Loc.ScriptLocalization.Get("StartOverButton"),true);

            Button okButton = messageWindow.okButton;
            okButton.onClick.AddListener(() => {
                Singleton<GameManager>.Instance.Reset();
                Singleton<SceneTransitionManager>.Instance.LoadScene(SceneTransitionManager.eScene.Room);
            });
        }
    }

    /// <summary>
    /// HeartExp, AddAidKit and AddSleep differ only in the GUI prefab name passed to GotIconAnim.
    /// </summary>
    public void HeartExp()
    {
        GotIconAnim("HeartExp");
    }

    public void AddAidKit()
    {
        GotIconAnim("AidKitIcon");
    }

    public void AddSleep()
    {
        GotIconAnim("SleepIcon");
    }

    /// <summary>
    /// Example: new toy IDs {2, 5} show the total badge with "2" and turn on per-item badges 2 and
    /// 5, with every other badge off. newItemBudges needs one entry per ItemID below Max.
    /// </summary>
    public void SetNewUnlockBudge()
    {
        int[] newItemIDs = SaveDataManager.ItemData.GetNewOwnToys();

        // 未使用アイテムがあれば
        if(newItemIDs.Length > 0)
        {
            newItemBudge.SetActive(true);
            newItemsNum.text = newItemIDs.Length.ToString();
        } else {
            newItemBudge.SetActive(false);
        }

        // 各アイテム用バッヂ
        for (int i = 0; i < (int)ItemManager.ItemID.Max; i++)
        {
            if(System.Array.IndexOf(newItemIDs,i) >= 0 ){
                newItemBudges[i].SetActive(true);
            }else{
                newItemBudges[i].SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// OnStart sets the icon to zero scale at local (0, 150) and full opacity. Over 1 s with
    /// OutQuad easing it grows to three times its size while fading to transparent, and then
    /// DestroyGotIcon removes it.
    /// </summary>
    public void GotIconAnim(string iconName)
    {

        var prefab = Singleton<GameDataManager>.Instance.GetGUIObject(iconName);
        gotItemIcon = Instantiate(prefab);
        gotItemIcon.transform.SetParent(Singleton<GameUIManager>.Instance.mainCanvas.rectTransform());

        Image gotItemIconImage = gotItemIcon.GetComponent<Image>();

        Sequence sequence = DOTween.Sequence().OnStart(() =>
        {

            gotItemIcon.transform.rectTransform().localScale = Vector3.zero;
            gotItemIcon.transform.rectTransform().localPosition = new Vector2(0,150);
            gotItemIconImage.color = new Color(1,1,1,1);

        });
        sequence.Join(gotItemIcon.transform.rectTransform().DOScale(new Vector3(3,3,1),1f));
        sequence.Join(DOTween.To(()=> gotItemIconImage.color, color => gotItemIconImage.color = color,new Color(1,1,1,0), 1f));

        sequence.OnComplete(()=>{
            DestroyGotIcon();
        }).SetEase(Ease.OutQuad);
        sequence.Play();
        
    }

    /// <summary>
    /// The warning text becomes fully visible and the matching gauge flashes; any other state
    /// flashes all three gauges. The text's fade runs five 1 s yoyo loops (1→0, 0→1, 1→0, 0→1,
    /// 1→0), so after 5 s it ends at alpha 0 while its object stays active.
    /// </summary>
    public void WarningShakeGauge(BearState.CurrentBearAttackState state)
    {

        CanvasGroup messageCanvasGroup = warningMessage.GetComponent<CanvasGroup>();
        warningMessage.gameObject.SetActive(true);
        messageCanvasGroup.alpha = 1f;

        warningMessage.text = I2.Loc.ScriptLocalization.Get("WarningMessageTxt");

        switch(state)
        {
            case BearState.CurrentBearAttackState.Feeling:
                WarningGauge(feelGauge);
                break;
            case BearState.CurrentBearAttackState.Hungry:
                WarningGauge(eatGauge);
                break;
            case BearState.CurrentBearAttackState.Sleep:
                WarningGauge(sleepGauge);
                break;
            default:
                WarningAllGauge();
                break;
        }

        messageCanvasGroup.DOFade(0,1).SetEase(Ease.InExpo).SetLoops(5,LoopType.Yoyo);
        SoundManager.Instance.PlaySE(SoundManager.SE.Warning);

    }

    /// <summary>
    /// Tweens the alpha of the first foreground sprite entry on the gauge's FilledRendererUGUI
    /// toward 0.75 in 0.3 s steps. Ten yoyo loops take 3 s and end back at the starting alpha, and
    /// then the completion callback sets alpha to 0.
    /// </summary>
    void WarningGauge(EnergyBar energyBar)
    {
        EnergyBarUGUIBase.SpriteTex gaugeColor = energyBar.GetComponent<FilledRendererUGUI>().spritesForeground.First();

        DOTween.ToAlpha(()=> gaugeColor.color,color => gaugeColor.color = color,0.75f,0.3f).SetEase(Ease.Linear).SetLoops(10,LoopType.Yoyo).OnComplete(()=>{
            gaugeColor.color.a = 0;
        });
    }

    /// <summary>
    /// All three flashes start together and run in parallel.
    /// </summary>
    public void WarningAllGauge()
    {
        WarningGauge(feelGauge);
        WarningGauge(eatGauge);
        WarningGauge(sleepGauge);
    }

    /// <summary>
    /// The 1 s delay comes on top of the 1 s pop animation, so the icon has already faded to
    /// transparent when it is removed.
    /// </summary>
    void DestroyGotIcon()
    {
        Destroy(gotItemIcon,1f);
    }

}
