// The scenes the game loads (Title and Room), built as the editor would have saved them: every
// object a manager's fields name, with the component type of that field, the buttons with the
// handler each calls (a scene's OnClick entry), the inspector values the code reads, and last the
// ManagerInitializer that runs every manager's Init in order. This file holds the values, the
// shared parts and the Title; ScenesRoom.cs builds the Room.
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using Cinemachine.Timeline;
using EnergyBarToolkit;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public static partial class Scenes
{
    // ---- sound ----

    /// <summary>Clips are made at this sample rate; only their length matters here.</summary>
    private const int ClipFrequency = 44100;
    /// <summary>One pass of a looping music track.</summary>
    private const float MusicClipLength = 60f;
    /// <summary>A sound effect.</summary>
    private const float SEClipLength = 1f;
    /// <summary>One pass of a looping environment sound.</summary>
    private const float EnvClipLength = 30f;

    // ---- toys (ItemManager, indexed by ItemID: Item01..Item07) ----

    /// <summary>Feel added after a play.</summary>
    private static readonly float[] ToyFeelPoints = { 0.10f, 0.12f, 0.15f, 0.18f, 0.20f, 0.22f, 0.25f };
    /// <summary>Friendship added after a play (while feel is below 0.98).</summary>
    private static readonly float[] ToyFriendShipPoints = { 0.010f, 0.012f, 0.015f, 0.018f, 0.020f, 0.022f, 0.025f };
    /// <summary>Cooldown in seconds; under an hour, as the toy box shows only mm:ss.</summary>
    private static readonly float[] ToyCooldowns = { 60f, 120f, 180f, 300f, 300f, 600f, 600f };
    /// <summary>
    /// Friendship (0..100 scale, as BearManager compares friendship × 100) at which a toy unlocks;
    /// 0 means it unlocks by rank instead. Item01 is the starter toy.
    /// </summary>
    private static readonly float[] ToyUnlockFriendShip = { 0f, 30f, 60f, 0f, 0f, 0f, 0f };
    /// <summary>
    /// The lowest rank whose result unlocks a toy (ResultManager.CheckTotalScore: every rank gives
    /// Item04, C adds Item05, B adds Item06, A+ adds Item07).
    /// </summary>
    private static readonly ResultManager.Rating[] ToyUnlockRating =
    {
        ResultManager.Rating.E, ResultManager.Rating.E, ResultManager.Rating.E, ResultManager.Rating.E,
        ResultManager.Rating.C, ResultManager.Rating.B, ResultManager.Rating.APlus,
    };

    // ---- foods (FoodManager, indexed by FoodID: Food01..Food05 = prefabs 1..5) ----

    /// <summary>The five foods in FoodID order (DisplayItem.eContents Vegetable..Pizza): button names.</summary>
    private static readonly string[] FoodNames = { "Vegetable", "Bone", "Fish", "Meat", "Pizza" };
    /// <summary>Eat added by a meal.</summary>
    private static readonly float[] FoodEatPoints = { 0.10f, 0.15f, 0.20f, 0.30f, 0.40f };
    /// <summary>Friendship added by a meal.</summary>
    private static readonly float[] FoodFriendShipPoints = { 0.004f, 0.006f, 0.008f, 0.010f, 0.012f };
    /// <summary>Cooldown in seconds before the same food can be given again.</summary>
    private static readonly float[] FoodCooldowns = { 30f, 60f, 120f, 180f, 300f };

    // ---- the room ----

    /// <summary>Camera shake on a hit: duration, strength, vibrato, randomness (DOShakePosition).</summary>
    private static readonly Vector4 HitCameraShake = new Vector4(0.5f, 0.3f, 10f, 90f);
    /// <summary>Where the visiting bear stands before it is invited in (BearManager.standingPositionZ).</summary>
    private static readonly Vector3 VisitStandingPosition = new Vector3(0f, 0f, BearManager.standingPositionZ);
    /// <summary>Ambient light with the room light on and off.</summary>
    private static readonly Color EnvLightOn = new Color(0.8f, 0.8f, 0.8f, 1f);
    private static readonly Color EnvLightOff = new Color(0.1f, 0.1f, 0.25f, 1f);
    /// <summary>A settings button whose option is off.</summary>
    private static readonly Color SettingDisableColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    /// <summary>Where the ground dust of a landing appears (its x and y; the z is the caller's).</summary>
    private static readonly Vector3 GroundParticlesPosition = new Vector3(0f, 0.01f, -1f);
    /// <summary>The main virtual camera: in front of the bear (which faces -z), looking slightly down.</summary>
    private static readonly Vector3 MainCameraPosition = new Vector3(0f, 1.2f, -3.5f);
    private static readonly Vector3 MainCameraAngles = new Vector3(10f, 0f, 0f);
    /// <summary>Lens before GameManager.Init picks 45 or 50 from the screen's aspect.</summary>
    private const float CameraFieldOfView = 45f;
    /// <summary>The camera's angles stay within these (ClampCamera).</summary>
    private static readonly Vector3 CameraClampAngle = new Vector3(20f, 30f, 0f);
    /// <summary>The ending's cameras: a close-up and a dolly shot of the bear's face.</summary>
    private static readonly Vector3 CloseUpCameraPosition = new Vector3(0f, 1.2f, -1.5f);
    private static readonly Vector3 DollyCameraPosition = new Vector3(1f, 1.2f, -2f);
    /// <summary>The path CurveMove takes (Space), and how long it takes.</summary>
    private static readonly Vector3 DollyBeginPosition = new Vector3(-2f, 1.2f, -3.5f);
    private static readonly Vector3 DollyEndPosition = new Vector3(2f, 1.2f, -3.5f);
    private const float DollyDuration = 2f;
    /// <summary>The promo monitor on the wall and its remote settings keys (MonitorLoader: Enable, IconURL, AppURL).</summary>
    private static readonly Vector3 MonitorPosition = new Vector3(1.5f, 1.5f, 2f);
    private static readonly string[] MonitorRemoteKeys = { "promo_enable", "promo_icon_url", "promo_app_url" };

    // ---- timelines ----

    /// <summary>The death timeline: the death panel appears 1 s in (PlayDeathTimeline), the hit at 0.35 s.</summary>
    private const double DeadTimelineDuration = 3.0;
    /// <summary>The ending: the result panel shows when it stops.</summary>
    private const double CompleteTimelineDuration = 8.0;
    /// <summary>The track names GameManager and RoomManager look up (streamName).</summary>
    private const string AnimationTrack = "Animation Track";
    private const string CinemachineTrackName = "Cinemachine Track";
    private static readonly string[] CompleteActivationTracks =
        { "Activation Sofa", "Activation RoomBase", "Activation Bed", "Activation Curtain" };
    /// <summary>The ending's shots; the clip named DollyCamera also follows the face.</summary>
    private const string CloseUpShot = "CloseUpCamera";
    private const string DollyShot = "DollyCamera";
    /// <summary>The title's bear timeline (BindObjectOnDemand binds this track).</summary>
    private const string CharacterTrack = "CharacterAnimationTrack";
    private const double TitleTimelineDuration = 3.0;
    private const string BearPrefabPath = "Prefabs/Characters/Bear";

    // ---- UI ----

    /// <summary>GameUIManager.UIActive slides Feel, Eat and Sleep to y 200 when shown.</summary>
    private const float CareButtonShownY = 200f;
    /// <summary>Feel sits from the left and Sleep from the right edge (the tutorial's pointers aim there).</summary>
    private const float CareButtonSideX = 100f;
    /// <summary>The bear's gauges at the top: UIActive moves them between -180 (shown) and 120.</summary>
    private const float BearStateShownY = -180f;
    /// <summary>ShowItemBox / ShowFoodItemBox slide the box window between 250 (open) and -150.</summary>
    private const float BoxWindowHiddenY = -150f;
    /// <summary>The claw icon's path: it comes down from Upper to Bottom, where the guard button is.</summary>
    private static readonly Vector2 ClawUpperPosition = new Vector2(0f, 350f);
    private static readonly Vector2 ClawBottomPosition = new Vector2(0f, -250f);
    private static readonly Vector2 ClawLeftPosition = new Vector2(-300f, 50f);
    private static readonly Vector2 ClawRightPosition = new Vector2(300f, 50f);
    /// <summary>The blood of the death screen (as ComeBackDeath sets it).</summary>
    private const float DeathBloodAmount = 0.7f;
    /// <summary>The foreground colours of the gauges.</summary>
    private static readonly Color FriendShipColor = new Color(1f, 0.4f, 0.6f, 1f);
    private static readonly Color FeelColor = new Color(1f, 0.8f, 0.2f, 1f);
    private static readonly Color EatColor = new Color(0.4f, 0.8f, 0.3f, 1f);
    private static readonly Color SleepColor = new Color(0.3f, 0.5f, 1f, 1f);
    private static readonly Color LifeColor = new Color(0.9f, 0.2f, 0.2f, 1f);
    /// <summary>The full-screen fades start black; the logo is white.</summary>
    private static readonly Color FadeColor = new Color(0f, 0f, 0f, 1f);
    private static readonly Color PanelFadeColor = new Color(0f, 0f, 0f, 0f);
    private static readonly Color LogoColor = Color.white;

    public static void Register()
    {
        Engine.RegisterScene("Title", BuildTitle);
        Engine.RegisterScene("Room", BuildRoom);
    }

    // ---- Title ----

    private static void BuildTitle()
    {
        BuildSoundManager();
        AdManager ads = BuildAdManager();
        Manager<GameDebugger>();
        SaveDataManager save = Manager<SaveDataManager>();
        SceneTransitionManager transition = BuildSceneTransition();
        TitleManager title = Manager<TitleManager>();

        RectTransform canvas = UiNode("TitleCanvas", null, UIAnchor.CenterMiddle, Vector2.zero);
        var tapToStart = UiNode("TapToStart", canvas, UIAnchor.CenterBottom, new Vector2(0f, 300f)).gameObject
            .AddComponent<TMPro.TextMeshProUGUI>();
        tapToStart.text = "TAP TO START";
        tapToStart.gameObject.AddComponent<TextMeshUGUIFadeAnimation>().rect = tapToStart;

        // SceneLoader adds the load itself (Start); the OnClick entry stops the title's breath.
        Button start = MakeButton("Start", canvas, UIAnchor.CenterBottom, new Vector2(0f, 200f), title.StopBreath);
        start.gameObject.AddComponent<SceneLoader>().scene = SceneTransitionManager.eScene.Room;
        AddSound(start, SoundManager.SE.Button);

        BuildTitleBear(canvas);

        BuildInitializer(save, transition, ads, title);
    }

    /// <summary>
    /// A timeline that plays the bear on a temporary copy (BindObjectOnDemand), started by tapping the
    /// title's bear.
    /// </summary>
    private static void BuildTitleBear(RectTransform canvas)
    {
        var bearPrefab = (GameObject)Resources.Load(BearPrefabPath);
        if (bearPrefab == null) return;
        var director = Node("TitleTimeline").AddComponent<PlayableDirector>();
        director.playableAsset = Timeline("TitleBearTimeline", TitleTimelineDuration, Track(CharacterTrack));
        var bind = director.gameObject.AddComponent<BindObjectOnDemand>();
        SetSerialized(bind, "character", bearPrefab.GetComponent<Animator>());
        SetSerialized(bind, "director", director);
        MakeButton("TitleBear", canvas, UIAnchor.CenterMiddle, Vector2.zero, bind.Play);
    }

    // ---- parts both scenes have ----

    /// <summary>Music, sound effects and environment sounds: one source per enum value, its clip named after it.</summary>
    private static SoundManager BuildSoundManager()
    {
        GameObject go = Node("SoundManager");
        go.tag = "SoundManager";
        var sound = go.AddComponent<SoundManager>();
        sound.MusicSource = new AudioSource[(int)SoundManager.Music.Max];
        for (int i = 0; i < sound.MusicSource.Length; i++)
            sound.MusicSource[i] = Source(go.transform, "Music", ((SoundManager.Music)i).ToString(), MusicClipLength, true);
        sound.SESources = new AudioSource[(int)SoundManager.SE.Max];
        for (int i = 0; i < sound.SESources.Length; i++)
            sound.SESources[i] = Source(go.transform, "SE", ((SoundManager.SE)i).ToString(), SEClipLength, false);
        sound.EnvSource = new AudioSource[(int)SoundManager.Env.Max];
        for (int i = 0; i < sound.EnvSource.Length; i++)
            sound.EnvSource[i] = Source(go.transform, "Env", ((SoundManager.Env)i).ToString(), EnvClipLength, true);
        sound.Mixer = new AudioMixer { name = "GameMixer" };
        sound.GameSnapshot = new AudioMixerSnapshot { name = "Game" };
        sound.NoSoundSnapshot = new AudioMixerSnapshot { name = "NoSound" };
        // No track has played yet.
        sound.currentMusic = SoundManager.Music.Null;
        return sound;
    }

    private static AudioSource Source(Transform parent, string kind, string clipName, float length, bool loop)
    {
        var source = Node(kind + " " + clipName, parent).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(clipName, (int)(length * ClipFrequency), 1, ClipFrequency, false);
        source.loop = loop;
        return source;
    }

    private static AdManager BuildAdManager()
    {
        GameObject go = Node("AdManager");
        go.tag = "AdManager";
        return go.AddComponent<AdManager>();
    }

    /// <summary>The manager and its full-screen fade (active: a scene opens from black) and logo.</summary>
    private static SceneTransitionManager BuildSceneTransition()
    {
        var transition = Manager<SceneTransitionManager>();
        RectTransform canvas = UiNode("TransitionCanvas", null, UIAnchor.CenterMiddle, Vector2.zero);
        transition.fade = MakeImage("Fade", canvas, UIAnchor.CenterMiddle, Vector2.zero, FadeColor).gameObject;
        transition.logo = MakeImage("Logo", canvas, UIAnchor.CenterMiddle, Vector2.zero, LogoColor).gameObject;
        transition.logo.SetActive(false);
        return transition;
    }

    /// <summary>Created last: its OnEnable runs each listed manager's Init, then InitFinished, in this order.</summary>
    private static ManagerInitializer BuildInitializer(params MonoBehaviour[] managers)
    {
        var initializer = Node("ManagerInitializer").AddComponent<ManagerInitializer>();
        foreach (MonoBehaviour manager in managers)
            initializer.managers.Add(new ManagerData { manager = manager.gameObject });
        return initializer;
    }

    // ---- building blocks ----

    /// <summary>A manager on its own object named after its class.</summary>
    private static T Manager<T>() where T : Component => Node(typeof(T).Name).AddComponent<T>();

    private static GameObject Node(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    private static GameObject Node(string name, Vector3 position)
    {
        GameObject go = Node(name);
        go.transform.position = position;
        return go;
    }

    private static RectTransform UiNode(string name, Transform parent, Vector2 anchor, Vector2 position)
    {
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        if (parent != null) rect.SetParent(parent, false);
        rect.anchorMin = anchor;
        rect.anchorMax = anchor;
        rect.anchoredPosition = position;
        return rect;
    }

    private static Image MakeImage(string name, Transform parent, Vector2 anchor, Vector2 position, Color color)
    {
        var image = UiNode(name, parent, anchor, position).gameObject.AddComponent<Image>();
        image.color = color;
        return image;
    }

    private static Text MakeText(string name, Transform parent, Vector2 anchor, Vector2 position, string text = "")
    {
        var label = UiNode(name, parent, anchor, position).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with its OnClick entries, in order.</summary>
    private static Button MakeButton(string name, Transform parent, Vector2 anchor, Vector2 position, params UnityAction[] onClick)
    {
        GameObject go = UiNode(name, parent, anchor, position).gameObject;
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        foreach (UnityAction call in onClick)
            button.onClick.AddPersistentListener(call);
        return button;
    }

    private static InputField MakeInput(string name, Transform parent, Vector2 anchor, Vector2 position)
    {
        GameObject go = UiNode(name, parent, anchor, position).gameObject;
        go.AddComponent<Image>();
        var field = go.AddComponent<InputField>();
        field.textComponent = MakeText(name + "Text", go.transform, UIAnchor.CenterMiddle, Vector2.zero);
        return field;
    }

    /// <summary>A gauge: the bar and its filled renderer with one foreground sprite.</summary>
    private static EnergyBar MakeGauge(string name, Transform parent, Vector2 anchor, Vector2 position, Color color)
    {
        GameObject go = UiNode(name, parent, anchor, position).gameObject;
        var renderer = go.AddComponent<FilledRendererUGUI>();
        renderer.spritesForeground = new List<EnergyBarUGUIBase.SpriteTex> { new EnergyBarUGUIBase.SpriteTex { color = color } };
        return go.AddComponent<EnergyBar>();
    }

    private static void AddSound(Button button, SoundManager.SE se) =>
        button.gameObject.AddComponent<ButtonSound>().se = se;

    private static void AddGameState(Button button, GameStateManager.CurrentState state) =>
        button.gameObject.AddComponent<GameStateChange>().currentState = state;

    /// <summary>A timeline asset: its length and its outputs, in order.</summary>
    private static PlayableAsset Timeline(string name, double duration, params PlayableBinding[] outputs)
    {
        var asset = new PlayableAsset { name = name, duration = duration };
        asset.outputs.AddRange(outputs);
        return asset;
    }

    /// <summary>An output whose track is a plain asset (animation and activation tracks).</summary>
    private static PlayableBinding Track(string streamName) =>
        new PlayableBinding(streamName, new ScriptableObject { name = streamName });

    /// <summary>A camera shot on a Cinemachine track: its virtual camera resolves through the director.</summary>
    private static TimelineClip Shot(PlayableDirector director, string clipName, CinemachineVirtualCamera camera)
    {
        var shot = new CinemachineShot { name = clipName };
        shot.VirtualCamera = new ExposedReference<CinemachineVirtualCamera> { exposedName = new PropertyName(clipName) };
        director.SetReferenceValue(new PropertyName(clipName), camera);
        return new TimelineClip { asset = shot, displayName = clipName };
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    private static void SetSerialized(object target, string fieldName, object value)
    {
        FieldInfo field = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (field == null) throw new System.MissingFieldException(target.GetType().Name, fieldName);
        field.SetValue(target, value);
    }
}
