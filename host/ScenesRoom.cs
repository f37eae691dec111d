// The Room scene (see Scenes.cs for the values and building blocks): every manager, the world
// objects their fields name (cameras, timelines, lights, the promo monitor, the tutorial steps),
// the game UI with its panels, gauges, texts and buttons, the settings and debug panels, and last
// the ManagerInitializer.
using Cinemachine;
using Cinemachine.Timeline;
using EnergyBarToolkit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildRoom()
    {
        // Kept from the Title if it was loaded: these two copies then remove themselves (Awake).
        BuildSoundManager();
        BuildAdManager();

        SaveDataManager save = Manager<SaveDataManager>();
        SceneTransitionManager transition = BuildSceneTransition();
        GameDataManager gameData = Manager<GameDataManager>();
        AnalyticsManager analytics = Manager<AnalyticsManager>();
        GameStateManager gameState = Manager<GameStateManager>();
        GameNotificationManager notification = Manager<GameNotificationManager>();
        RoomUIManager roomUI = Manager<RoomUIManager>();
        SettingsManager settings = Manager<SettingsManager>();
        ResultManager result = Manager<ResultManager>();
        ItemManager items = Manager<ItemManager>();
        FoodManager foods = Manager<FoodManager>();
        LifeManager life = Manager<LifeManager>();
        GameManager game = Manager<GameManager>();
        PlayerStateMangaer player = Manager<PlayerStateMangaer>();
        GameUIManager gameUI = Manager<GameUIManager>();
        UIPanelTransitionManager panels = Manager<UIPanelTransitionManager>();
        BearManager bear = Manager<BearManager>();
        BearStateManager bearState = Manager<BearStateManager>();
        TutorialManager tutorial = Manager<TutorialManager>();
        RoomManager room = Manager<RoomManager>();
        BearAttackManager attack = Manager<BearAttackManager>();
        RewardManager reward = Manager<RewardManager>();
        GameDebugger debugger = Manager<GameDebugger>();

        SetToyTable(items);
        SetFoodTable(foods);
        BuildCameras(game);
        BuildTimelines(game);
        BuildRoomObjects(room, bear);
        BuildTutorialSteps(tutorial);
        BuildMonitor();

        RectTransform canvas = UiNode("MainCanvas", null, UIAnchor.CenterMiddle, Vector2.zero);
        BuildGameUI(canvas, gameUI, game, room, life, settings, reward, attack);
        BuildSettingPanel(canvas, settings, gameUI);
        BuildDebugPanel(canvas, debugger);
        // Over everything else on the canvas.
        panels.fade = MakeImage("PanelFade", canvas, UIAnchor.CenterMiddle, Vector2.zero, PanelFadeColor).gameObject;
        panels.fade.SetActive(false);

        // Each reads only saved data or managers listed before it. AdManager is not listed: the one
        // kept from the Title is initialized, and one made here initializes itself in Start.
        BuildInitializer(
            save,          // the save keys and the first-launch data every other manager reads
            transition,    // the scene names (a rebirth or a checkout reloads the room)
            gameData,      // the prefab loader (bear, room items, GUI)
            analytics,
            gameState,
            notification,
            roomUI,
            settings,
            result,        // the result tables; GameManager counts a start, a rebirth clears the counters
            items,         // the toys' play states and unlock table
            foods,
            life,          // life recovered while away, before the gauges show it
            game,          // spawns the bear, counts the start, shows the banner
            player,        // the player's state machine; a saved death is reborn (GameManager)
            gameUI,        // the gauges; a saved hospital stay reopens its panel (GameManager, player)
            panels,        // the panel table from GameUIManager's panels
            bear,          // the bear's stats from GameManager's bear, offline decay, gauges
            bearState,     // the bear's state machine (GameManager's bear, player, BearManager's animator)
            tutorial,      // the current step (bear state, game UI, GUI prefabs)
            room,          // furniture and lights (bear come-back checks, tutorial flag, timeline binding)
            attack,        // a come-back death or attack (bear, player, bear state, UI, room items)
            reward);       // the reward item timer (tutorial flag, bear state)
    }

    // ---- inspector tables ----

    private static void SetToyTable(ItemManager items)
    {
        int count = (int)ItemManager.ItemID.Max;
        items.feelPointByItems = (float[])ToyFeelPoints.Clone();
        items.friendShipPointByItems = (float[])ToyFriendShipPoints.Clone();
        items.timeSpanByItems = (float[])ToyCooldowns.Clone();
        items.unlockItems = new ItemManager.Item[count];
        for (int i = 0; i < count; i++)
        {
            items.unlockItems[i] = new ItemManager.Item
            {
                itemID = (ItemManager.ItemID)i,
                unlockRating = ToyUnlockRating[i],
                unlockFriendShip = ToyUnlockFriendShip[i],
            };
        }
    }

    private static void SetFoodTable(FoodManager foods)
    {
        foods.eatPointByItems = (float[])FoodEatPoints.Clone();
        foods.friendShipPointByFoods = (float[])FoodFriendShipPoints.Clone();
        foods.timeSpanByFoods = (float[])FoodCooldowns.Clone();
    }

    // ---- world ----

    /// <summary>The camera (blood effect, angle clamp), its virtual camera, and a dolly path (CurveMove).</summary>
    private static void BuildCameras(GameManager game)
    {
        GameObject camera = Node("Main Camera", MainCameraPosition);
        camera.transform.rotation = Quaternion.Euler(MainCameraAngles);
        camera.AddComponent<BleedBehavior>();
        camera.AddComponent<ClampCamera>().clampAngle = CameraClampAngle;

        GameObject virtualCamera = Node("MainVirtualCamera", MainCameraPosition);
        virtualCamera.transform.rotation = Quaternion.Euler(MainCameraAngles);
        virtualCamera.AddComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = CameraFieldOfView;
        game.mainVurtualCamera = virtualCamera.transform;
        game.shakeCamera = HitCameraShake;

        var dolly = Node("CameraDolly", DollyBeginPosition).AddComponent<CurveMove>();
        dolly.ac = new AnimationCurve();
        dolly.transformBegin = Node("DollyBegin", DollyBeginPosition).transform;
        dolly.transformEnd = Node("DollyEnd", DollyEndPosition).transform;
        dolly.duration = DollyDuration;
    }

    /// <summary>
    /// The death timeline (the bear's animation track) and the ending (the bear, the four room
    /// pieces' activation tracks, and a Cinemachine track with a close-up and a dolly shot), their
    /// outputs in the order GameManager reads them.
    /// </summary>
    private static void BuildTimelines(GameManager game)
    {
        game.deadTimeline = Node("DeadTimeline").AddComponent<PlayableDirector>();
        game.deadTimeline.playableAsset = Timeline("DeadTimeline", DeadTimelineDuration, Track(AnimationTrack));

        PlayableDirector complete = Node("CompleteTimeline").AddComponent<PlayableDirector>();
        var cameraTrack = new CinemachineTrack { name = CinemachineTrackName };
        cameraTrack.clips.Add(Shot(complete, CloseUpShot, VirtualCamera(CloseUpShot, CloseUpCameraPosition)));
        cameraTrack.clips.Add(Shot(complete, DollyShot, VirtualCamera(DollyShot, DollyCameraPosition)));
        complete.playableAsset = Timeline("CompleteTimeline", CompleteTimelineDuration,
            Track(AnimationTrack),
            Track(CompleteActivationTracks[0]),
            Track(CompleteActivationTracks[1]),
            Track(CompleteActivationTracks[2]),
            Track(CompleteActivationTracks[3]),
            new PlayableBinding(CinemachineTrackName, cameraTrack));
        game.completeTimeline = complete;
    }

    private static CinemachineVirtualCamera VirtualCamera(string name, Vector3 position)
    {
        var camera = Node(name, position).AddComponent<CinemachineVirtualCamera>();
        camera.m_Lens.FieldOfView = CameraFieldOfView;
        return camera;
    }

    /// <summary>Lights, the clean room-base material, the furniture slots, the bear's places.</summary>
    private static void BuildRoomObjects(RoomManager room, BearManager bear)
    {
        room.roomLight = Node("RoomLight", new Vector3(0f, 3f, 0f)).AddComponent<Light>();
        room.floorLight = Node("FloorLight", new Vector3(0f, 0.3f, -1f)).AddComponent<Light>();
        room.floorLight.gameObject.SetActive(false);
        room.stageSpotLight = Node("StageSpotLight", new Vector3(0f, 3f, -1f)).AddComponent<Light>();
        room.envLightOn = EnvLightOn;
        room.envLightOff = EnvLightOff;
        room.roomBaseMaterial = new Material { name = RoomManager.RoomItems.RoomBase.ToString() };
        // Filled by GenerateRoom from the prefabs, in RoomItems order.
        room.roomItems = new GameObject[(int)RoomManager.RoomItems.Max];

        bear.visitStandingPosition = VisitStandingPosition;
        bear.groundParticles = Node("GroundParticles", GroundParticlesPosition);
    }

    /// <summary>The ten steps, in order, each on its own object under the manager.</summary>
    private static void BuildTutorialSteps(TutorialManager tutorial)
    {
        tutorial.tutorialSteps = new TutorialSteps[]
        {
            Node("Step01", tutorial.transform).AddComponent<TutorialSteps01>(),
            Node("Step02", tutorial.transform).AddComponent<TutorialSteps02>(),
            Node("Step03", tutorial.transform).AddComponent<TutorialSteps03>(),
            Node("Step04", tutorial.transform).AddComponent<TutorialSteps04>(),
            Node("Step05", tutorial.transform).AddComponent<TutorialSteps05>(),
            Node("Step06", tutorial.transform).AddComponent<TutorialSteps06>(),
            Node("Step07", tutorial.transform).AddComponent<TutorialSteps07>(),
            Node("Step08", tutorial.transform).AddComponent<TutorialSteps08>(),
            Node("Step09", tutorial.transform).AddComponent<TutorialSteps09>(),
            Node("Step10", tutorial.transform).AddComponent<TutorialSteps10>(),
        };
    }

    /// <summary>The promo monitor: its screen's renderer and material, and its remote settings keys.</summary>
    private static void BuildMonitor()
    {
        GameObject monitor = Node("Monitor", MonitorPosition);
        monitor.AddComponent<Renderer>().sharedMaterial = new Material { name = "MonitorScreen" };
        monitor.AddComponent<MonitorLoader>().remoteSettingKeys = (string[])MonitorRemoteKeys.Clone();
    }

    // ---- game UI ----

    private static void BuildGameUI(RectTransform canvas, GameUIManager ui, GameManager game, RoomManager room,
        LifeManager life, SettingsManager settings, RewardManager reward, BearAttackManager attack)
    {
        ui.mainCanvas = canvas;
        ui.canvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();

        // The bear's gauges, name and the player's life.
        RectTransform state = UiNode("BearState", canvas, UIAnchor.CenterTop, new Vector2(0f, BearStateShownY));
        ui.bearState = state;
        ui.friendShipGauge = MakeGauge("FriendShipGauge", state, UIAnchor.CenterTop, new Vector2(0f, 0f), FriendShipColor);
        ui.feelGauge = MakeGauge("FeelGauge", state, UIAnchor.CenterTop, new Vector2(-200f, -60f), FeelColor);
        ui.eatGauge = MakeGauge("EatGauge", state, UIAnchor.CenterTop, new Vector2(0f, -60f), EatColor);
        ui.sleepGauge = MakeGauge("SleepGauge", state, UIAnchor.CenterTop, new Vector2(200f, -60f), SleepColor);
        ui.playerLifeGauge = MakeGauge("PlayerLifeGauge", state, UIAnchor.CenterTop, new Vector2(0f, -120f), LifeColor);
        ui.bearName = MakeText("BearName", state, UIAnchor.CenterTop, new Vector2(-60f, 60f));
        Button editName = MakeButton("EditNameButton", state, UIAnchor.CenterTop, new Vector2(100f, 60f),
            () => ui.ShowInputBearName(true));

        // The buttons, in UIButtons order.
        Button feel = MakeButton("Feel", canvas, UIAnchor.LeftBottom, new Vector2(CareButtonSideX, CareButtonShownY),
            () => ui.ShowItemBox(true));
        Button eat = MakeButton("Eat", canvas, UIAnchor.CenterBottom, new Vector2(0f, CareButtonShownY),
            () => ui.ShowFoodItemBox(true));
        Button sleep = MakeButton("Sleep", canvas, UIAnchor.RightBottom, new Vector2(-CareButtonSideX, CareButtonShownY),
            room.SwirchLight);
        Button settingsButton = MakeButton("Settings", canvas, UIAnchor.LeftTop, new Vector2(60f, -60f),
            () => settings.ShowSettingPanel(true));
        Button camera = MakeButton("Camera", canvas, UIAnchor.RightTop, new Vector2(-50f, -360f), ui.ShareScreenShot);
        Button rank = MakeButton("RankBudge", canvas, UIAnchor.RightTop, new Vector2(-50f, -230f),
            () => ui.ShowResultPanel(true));
        Button aidKit = MakeButton("AidKit", canvas, UIAnchor.RightTop, new Vector2(-50f, -100f), life.RecoverLifeByAidKit);
        ui.buttons = new[] { feel, eat, sleep, settingsButton, camera, rank, aidKit, editName };
        foreach (Button button in ui.buttons) AddSound(button, SoundManager.SE.Button);
        AddGameState(feel, GameStateManager.CurrentState.Petting);
        AddGameState(eat, GameStateManager.CurrentState.Feeding);
        AddGameState(settingsButton, GameStateManager.CurrentState.Settings);
        ui.rankButton = rank;
        ui.rankButtonString = MakeText("RankText", rank.transform, UIAnchor.CenterMiddle, Vector2.zero);
        ui.aidKitsNum = MakeText("AidKitsNum", aidKit.transform, UIAnchor.RightBottom, Vector2.zero, "0");
        ui.newItemBudge = MakeImage("NewItemBudge", feel.transform, UIAnchor.RightTop, Vector2.zero, Color.white).gameObject;
        ui.newItemsNum = MakeText("NewItemsNum", ui.newItemBudge.transform, UIAnchor.CenterMiddle, Vector2.zero, "0");
        ui.newItemBudge.SetActive(false);
        ui.mainUIElements = new[]
        {
            state.gameObject, feel.gameObject, eat.gameObject, sleep.gameObject, settingsButton.gameObject,
            camera.gameObject, rank.gameObject, aidKit.gameObject,
        };

        BuildItemBox(canvas, ui);
        BuildFoodBox(canvas, ui);

        // Clean-up points, in RoomItems order, each cleaning its piece.
        ui.cleanUpPoints = new RectTransform[(int)RoomManager.RoomItems.Max];
        Vector2[] cleanUpPositions = { new Vector2(-250f, -50f), new Vector2(250f, 150f), new Vector2(200f, -100f), new Vector2(0f, -150f) };
        for (int i = 0; i < ui.cleanUpPoints.Length; i++)
        {
            string piece = ((RoomManager.RoomItems)i).ToString();
            Button point = MakeButton("Clean" + piece, canvas, UIAnchor.CenterMiddle, cleanUpPositions[i], () => room.CleanUpRoom(piece));
            point.gameObject.SetActive(false);
            ui.cleanUpPoints[i] = point.rectTransform();
        }

        // The guard: the claw comes down its path onto the guard button.
        ui.bearCrawPath = new RectTransform[(int)GameUIManager.BearCrawWayPoints.Max];
        ui.bearCrawPath[(int)GameUIManager.BearCrawWayPoints.Upper] = UiNode("ClawUpper", canvas, UIAnchor.CenterMiddle, ClawUpperPosition);
        ui.bearCrawPath[(int)GameUIManager.BearCrawWayPoints.Bottom] = UiNode("ClawBottom", canvas, UIAnchor.CenterMiddle, ClawBottomPosition);
        ui.bearCrawPath[(int)GameUIManager.BearCrawWayPoints.Left] = UiNode("ClawLeft", canvas, UIAnchor.CenterMiddle, ClawLeftPosition);
        ui.bearCrawPath[(int)GameUIManager.BearCrawWayPoints.Right] = UiNode("ClawRight", canvas, UIAnchor.CenterMiddle, ClawRightPosition);
        ui.guardButton = MakeButton("GuardButton", canvas, UIAnchor.CenterMiddle, ClawBottomPosition, attack.CheckAttackBlock);
        ui.guardButton.gameObject.SetActive(false);
        ui.missText = MakeText("MissText", canvas, UIAnchor.CenterMiddle, ClawBottomPosition, "MISS").rectTransform;
        ui.missText.gameObject.SetActive(false);
        ui.successText = MakeText("SuccessText", canvas, UIAnchor.CenterMiddle, ClawBottomPosition, "SUCCESS").rectTransform;
        ui.successText.gameObject.SetActive(false);
        GameObject warning = UiNode("WarningMessage", canvas, UIAnchor.CenterMiddle, new Vector2(0f, 200f)).gameObject;
        ui.warningMessage = warning.AddComponent<TMPro.TextMeshProUGUI>();
        warning.AddComponent<CanvasGroup>();
        warning.SetActive(false);

        BuildHospitalAndDeathPanels(canvas, ui, reward);
        BuildResultPanel(canvas, ui);
        BuildNamePanel(canvas, ui, game);
    }

    /// <summary>
    /// The toy box: a button per toy (SetItemID), each with its lock bar (clock icon and time or
    /// "Locked") and its "new" badge, and a close button.
    /// </summary>
    private static void BuildItemBox(RectTransform canvas, GameUIManager ui)
    {
        int count = (int)ItemManager.ItemID.Max;
        ui.itemBox = UiNode("ItemBox", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.itemBoxWindow = UiNode("ItemBoxWindow", ui.itemBox, UIAnchor.CenterBottom, new Vector2(0f, BoxWindowHiddenY));
        ui.items = new Button[count];
        ui.timeLockBars = new GameObject[count];
        ui.timeLockIcons = new GameObject[count];
        ui.timeLockTimes = new Text[count];
        ui.newItemBudges = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            string name = ((ItemManager.ItemID)i).ToString();
            Button item = MakeButton(name, ui.itemBoxWindow, UIAnchor.CenterMiddle, new Vector2(-300f + 100f * i, 0f));
            item.gameObject.AddComponent<SetItemID>().currentItemID = (ItemManager.ItemID)i;
            ui.items[i] = item;
            Image bar = MakeImage(name + "Lock", item.transform, UIAnchor.CenterMiddle, Vector2.zero, new Color(0f, 0f, 0f, 0.5f));
            ui.timeLockBars[i] = bar.gameObject;
            ui.timeLockIcons[i] = MakeImage(name + "LockIcon", bar.transform, UIAnchor.CenterTop, Vector2.zero, Color.white).gameObject;
            ui.timeLockTimes[i] = MakeText(name + "LockTime", bar.transform, UIAnchor.CenterBottom, Vector2.zero);
            ui.newItemBudges[i] = MakeImage(name + "New", item.transform, UIAnchor.RightTop, Vector2.zero, Color.white).gameObject;
            ui.newItemBudges[i].SetActive(false);
        }
        Button close = MakeButton("ItemBoxClose", ui.itemBoxWindow, UIAnchor.RightTop, new Vector2(-40f, -40f),
            () => ui.ShowItemBox(false));
        AddSound(close, SoundManager.SE.Close);
        AddGameState(close, GameStateManager.CurrentState.None);
        ui.itemBox.gameObject.SetActive(false);
    }

    /// <summary>The food box: a button per food (SetFoodID) with its cooldown bar and time, and a close button.</summary>
    private static void BuildFoodBox(RectTransform canvas, GameUIManager ui)
    {
        int count = (int)FoodManager.FoodID.Max;
        ui.foodBox = UiNode("FoodBox", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.foodBoxWindow = UiNode("FoodBoxWindow", ui.foodBox, UIAnchor.CenterBottom, new Vector2(0f, BoxWindowHiddenY));
        ui.foodItems = new Button[count];
        ui.foodTimeLockBars = new GameObject[count];
        ui.foodTimeLockTimes = new Text[count];
        for (int i = 0; i < count; i++)
        {
            string name = FoodNames[i];
            Button food = MakeButton(name, ui.foodBoxWindow, UIAnchor.CenterMiddle, new Vector2(-200f + 100f * i, 0f));
            food.gameObject.AddComponent<SetFoodID>().currentfoodID = (FoodManager.FoodID)i;
            ui.foodItems[i] = food;
            Image bar = MakeImage(name + "Lock", food.transform, UIAnchor.CenterMiddle, Vector2.zero, new Color(0f, 0f, 0f, 0.5f));
            ui.foodTimeLockBars[i] = bar.gameObject;
            ui.foodTimeLockTimes[i] = MakeText(name + "LockTime", bar.transform, UIAnchor.CenterBottom, Vector2.zero);
        }
        Button close = MakeButton("FoodBoxClose", ui.foodBoxWindow, UIAnchor.RightTop, new Vector2(-40f, -40f),
            () => ui.ShowFoodItemBox(false));
        AddSound(close, SoundManager.SE.Close);
        AddGameState(close, GameStateManager.CurrentState.None);
        ui.foodBox.gameObject.SetActive(false);
    }

    /// <summary>The hospital panel (countdown, check out by a rewarded ad) and the death panel (revive by an ad).</summary>
    private static void BuildHospitalAndDeathPanels(RectTransform canvas, GameUIManager ui, RewardManager reward)
    {
        ui.inHospitalPanel = UiNode("InHospitalPanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.inHospitalTime = MakeText("InHospitalTime", ui.inHospitalPanel, UIAnchor.CenterMiddle, new Vector2(0f, 100f));
        MakeButton("CheckOutByAd", ui.inHospitalPanel, UIAnchor.CenterMiddle, new Vector2(0f, -150f), reward.RewardForCheckOutHospital);
        ui.inHospitalPanel.gameObject.SetActive(false);

        ui.deathPanel = UiNode("DeathPanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.deathPanel.gameObject.AddComponent<BleedAnimation>().bleedAmount = DeathBloodAmount;
        MakeButton("ReviveByAd", ui.deathPanel, UIAnchor.CenterMiddle, new Vector2(0f, -150f), reward.RewardForRevivel);
        ui.deathPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The result: the five counters, the rating and its stamp; closing brings the main UI back, and
    /// "start over" asks to reset (after completion).
    /// </summary>
    private static void BuildResultPanel(RectTransform canvas, GameUIManager ui)
    {
        ui.resultPanel = UiNode("ResultPanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.resultBody = UiNode("ResultBody", ui.resultPanel, UIAnchor.CenterMiddle, Vector2.zero);
        string[] lines = { "ResultStarts", "ResultPettings", "ResultGetAttacks", "ResultInHospitals", "ResultDeaths" };
        ui.resultPointStrings = new Text[(int)ResultManager.NumberOfParams.Max];
        for (int i = 0; i < ui.resultPointStrings.Length; i++)
            ui.resultPointStrings[i] = MakeText(lines[i], ui.resultBody, UIAnchor.CenterMiddle, new Vector2(0f, 200f - 60f * i));
        ui.resultRating = MakeText("ResultRating", ui.resultBody, UIAnchor.CenterMiddle, new Vector2(150f, -150f));
        ui.resultMark = MakeImage("ResultMark", ui.resultBody, UIAnchor.CenterMiddle, new Vector2(150f, -150f), Color.white).rectTransform;
        ui.resultMark.gameObject.SetActive(false);
        Button close = MakeButton("ResultClose", ui.resultBody, UIAnchor.RightTop, new Vector2(-40f, -40f),
            () => ui.ShowResultPanel(false), () => ui.UIMainShow(true));
        close.gameObject.AddComponent<SceneLoader>().scene = SceneTransitionManager.eScene.Room;
        AddSound(close, SoundManager.SE.Close);
        MakeButton("StartOver", ui.resultBody, UIAnchor.CenterBottom, new Vector2(0f, 60f), ui.ShowResetMessageWindow);
        ui.resultPanel.gameObject.SetActive(false);
    }

    /// <summary>The name panel: its OK button comes first under it (the tutorial takes the first Button).</summary>
    private static void BuildNamePanel(RectTransform canvas, GameUIManager ui, GameManager game)
    {
        ui.inputBearNamePanel = UiNode("InputBearNamePanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        ui.inputBearNameBody = UiNode("InputBearNameBody", ui.inputBearNamePanel, UIAnchor.CenterMiddle, Vector2.zero);
        MakeButton("NameOK", ui.inputBearNameBody, UIAnchor.CenterMiddle, new Vector2(0f, -100f), game.SetBearName);
        ui.bearNameText = MakeInput("BearNameInput", ui.inputBearNameBody, UIAnchor.CenterMiddle, new Vector2(0f, 50f));
        Button close = MakeButton("NameClose", ui.inputBearNameBody, UIAnchor.RightTop, new Vector2(-40f, -40f),
            () => ui.ShowInputBearName(false));
        AddSound(close, SoundManager.SE.Close);
        ui.inputBearNamePanel.gameObject.SetActive(false);
    }

    // ---- settings ----

    /// <summary>
    /// The settings panel: sound effects, music and notification toggles (their images take the
    /// colours), the support links, the languages, and close.
    /// </summary>
    private static void BuildSettingPanel(RectTransform canvas, SettingsManager settings, GameUIManager ui)
    {
        RectTransform panel = UiNode("SettingPanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        RectTransform body = UiNode("SettingBody", panel, UIAnchor.CenterMiddle, Vector2.zero);
        settings.settingPanel = panel.gameObject;
        settings.settingBody = body.gameObject;
        settings.disableColor = SettingDisableColor;
        settings.SEButton = MakeButton("SE", body, UIAnchor.CenterMiddle, new Vector2(-200f, 250f), settings.SetSoundMute).image;
        settings.musicButton = MakeButton("Music", body, UIAnchor.CenterMiddle, new Vector2(0f, 250f), settings.SetMusicMute).image;
        settings.NotificationButton = MakeButton("Notification", body, UIAnchor.CenterMiddle, new Vector2(200f, 250f), settings.SetNotify).image;

        MakeButton("Twitter", body, UIAnchor.CenterMiddle, new Vector2(-200f, 100f), settings.OpenSupportTwitter);
        MakeButton("Facebook", body, UIAnchor.CenterMiddle, new Vector2(0f, 100f), settings.OpenSupportFacebook);
        MakeButton("ArtistTwitter", body, UIAnchor.CenterMiddle, new Vector2(200f, 100f), settings.OpenBelneraTwitter);
        MakeButton("Support", body, UIAnchor.CenterMiddle, new Vector2(-200f, 0f), settings.OpenMailer);
        MakeButton("Rating", body, UIAnchor.CenterMiddle, new Vector2(0f, 0f), settings.Rating);
        MakeButton("MoreGames", body, UIAnchor.CenterMiddle, new Vector2(200f, 0f), settings.MoreGames);

        MakeButton("LangEn", body, UIAnchor.CenterMiddle, new Vector2(-240f, -120f), settings.SetLangEn);
        MakeButton("LangJa", body, UIAnchor.CenterMiddle, new Vector2(-120f, -120f), settings.SetLangJa);
        MakeButton("LangZhCN", body, UIAnchor.CenterMiddle, new Vector2(0f, -120f), settings.SetLangZhCn);
        MakeButton("LangZhTW", body, UIAnchor.CenterMiddle, new Vector2(120f, -120f), settings.SetLangZhTw);
        MakeButton("LangKo", body, UIAnchor.CenterMiddle, new Vector2(240f, -120f), settings.SetLangKo);

        Button close = MakeButton("SettingsClose", body, UIAnchor.RightTop, new Vector2(-40f, -40f),
            () => settings.ShowSettingPanel(false));
        AddSound(close, SoundManager.SE.Close);
        AddGameState(close, GameStateManager.CurrentState.None);
        panel.gameObject.SetActive(false);
    }

    // ---- debug ----

    /// <summary>The debug panel: its open button, its input fields and a button per handler.</summary>
    private static void BuildDebugPanel(RectTransform canvas, GameDebugger debugger)
    {
        debugger.debugOpenButton = MakeButton("DebugOpen", canvas, UIAnchor.LeftBottom, new Vector2(40f, 40f),
            () => debugger.ActiveDebugWindow(true)).gameObject;

        RectTransform panel = UiNode("DebugPanel", canvas, UIAnchor.CenterMiddle, Vector2.zero);
        debugger.debugWindow = panel.gameObject;
        debugger.isUnSaveExitTime = false;
        MakeButton("DebugClose", panel, UIAnchor.RightTop, new Vector2(-40f, -40f), () => debugger.ActiveDebugWindow(false));

        // Each field with the button that applies it, one row each.
        float y = 400f;
        debugger.lastExitTime = DebugRow(panel, "LastExitTime", "SetLastExitTime", debugger.SetLastExitTime, ref y);
        debugger.friendShipPoints = DebugRow(panel, "FriendShipPoints", "AddFriendShip", debugger.AddFriendShip, ref y);
        debugger.feelPoints = DebugRow(panel, "FeelPoints", "SetFeel", debugger.SetFeel, ref y);
        debugger.eatPoints = DebugRow(panel, "EatPoints", "SetEat", debugger.SetEat, ref y);
        debugger.sleepPoints = DebugRow(panel, "SleepPoints", "SetSleep", debugger.SetSleep, ref y);
        debugger.totalStarts = DebugRow(panel, "TotalStarts", "SetTotalStarts", debugger.SetTotalStarts, ref y);
        debugger.pettings = DebugRow(panel, "Pettings", "SetPettings", debugger.SetPettings, ref y);
        debugger.getAttacks = DebugRow(panel, "GetAttacks", "SetGetAttacks", debugger.SetGetAttacks, ref y);
        debugger.inHospitals = DebugRow(panel, "InHospitals", "SetInHospitals", debugger.SetInHospitals, ref y);
        debugger.deaths = DebugRow(panel, "Deaths", "SetDeaths", debugger.SetDeaths, ref y);

        MakeButton("DeleteAllData", panel, UIAnchor.CenterMiddle, new Vector2(-200f, y), debugger.DeleteAllData);
        MakeButton("ClearParams", panel, UIAnchor.CenterMiddle, new Vector2(0f, y), debugger.AllBearParamsClear);
        MakeButton("TutorialFinished", panel, UIAnchor.CenterMiddle, new Vector2(200f, y), debugger.TutorialFinished);
        y -= 60f;
        MakeButton("RecoverLives", panel, UIAnchor.CenterMiddle, new Vector2(-100f, y), debugger.RecoverLives);
        MakeButton("AddAidKit", panel, UIAnchor.CenterMiddle, new Vector2(100f, y), debugger.AddAidKit);
        panel.gameObject.SetActive(false);
    }

    private static InputField DebugRow(RectTransform panel, string fieldName, string buttonName, UnityAction apply, ref float y)
    {
        InputField field = MakeInput(fieldName, panel, UIAnchor.CenterMiddle, new Vector2(-100f, y));
        MakeButton(buttonName, panel, UIAnchor.CenterMiddle, new Vector2(150f, y), apply);
        y -= 60f;
        return field;
    }
}
