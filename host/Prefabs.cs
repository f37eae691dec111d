// The prefabs the game loads from Resources (GameDataManager's paths), built as the editor would
// have saved them: each holds the components and children its callers read, and the bear carries
// its animator data (one clip per state the code plays, with the events the scripts expect).
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Prefabs
{
    // ---- the bear's animator data ----

    /// <summary>Run_Update moves the bear at 3 units per second.</summary>
    private const float RunSpeed = 3f;
    /// <summary>The run-in reaches the claw stop (z -1.5) from z 0: 0.5 s.</summary>
    private const float RunLength = -BearAttackManager.handAttackPosition / RunSpeed;
    /// <summary>RunBack_Update backs the bear up at 2 units per second.</summary>
    private const float RunBackSpeed = 2f;
    /// <summary>Back from the claw stop to z 0: 0.75 s, over before the next run-in 0.5 s later.</summary>
    private const float RunBackLength = -BearAttackManager.handAttackPosition / RunBackSpeed;
    /// <summary>Longer than the 1.5 s walk back at 1 unit/s, so Walk_Update brings the bear home.</summary>
    private const float WalkLength = 2f;
    /// <summary>CheckAttackBlock's late side of the guard window (a fixed 0.125 s).</summary>
    private const float GuardLateTime = 0.125f;
    /// <summary>
    /// The hit lands at the end of the guard window (claw 1.175 s, bite 1.125 s after AttackAction
    /// starts, the run-in included): the hit reads isBlockSucess, so every tap inside the window
    /// counts, and the tutorial's freeze at the claw point time (1.05 s) comes before the hit.
    /// </summary>
    private const float ClawHitTime = BearAttackManager.handAttackPointTime + GuardLateTime - RunLength;
    private const float BiteHitTime = BearAttackManager.biteAttackPointTime + GuardLateTime - RunLength;
    /// <summary>A strike: the hit, then the recovery.</summary>
    private const float AttackLength = 1.5f;
    /// <summary>Longer than the 2.5 s after which Eat_Update removes the food, and with the fall still
    /// inside FoodManager's 3.75 s feeding lock.</summary>
    private const float EatLength = 3f;
    /// <summary>When the bear bites the food (Bear.Eat plays the eating sound).</summary>
    private const float EatBiteTime = 0.5f;
    /// <summary>As long as the UI lock LookAt_Enter sets.</summary>
    private const float LookAtLength = 2.5f;
    /// <summary>The bear flinches at a tap.</summary>
    private const float TakeDamageLength = 1f;
    /// <summary>One pass of a looping state that nothing waits on (Idle, Sleeping).</summary>
    private const float LoopLength = 2f;
    /// <summary>One play with a toy.</summary>
    private const float ToyPlayLength = 4f;
    /// <summary>When the piano or trumpet sounds in its play.</summary>
    private const float ToySoundTime = 1f;

    // ---- placement ----

    /// <summary>The bear stands at the origin facing the player (-z): Run goes forward to -1.5.</summary>
    private static readonly Vector3 BearRotation = new Vector3(0f, 180f, 0f);
    /// <summary>The head, which the ending's cameras look at.</summary>
    private static readonly Vector3 FacePosition = new Vector3(0f, 1.2f, 0f);
    /// <summary>Food is dropped in front of the bear from 1 m: it lands after about 0.45 s.</summary>
    private static readonly Vector3 FoodDropPosition = new Vector3(0f, 1f, -0.5f);
    /// <summary>Reward items lie on the floor beside the bear (RewardManager drops them in from y 0.35).</summary>
    private static readonly Vector3 AidKitPosition = new Vector3(-1f, 0f, -1f);
    private static readonly Vector3 EnergyCanPosition = new Vector3(1f, 0f, -1f);

    /// <summary>The toys the bear holds, in ItemID order (ItemManager.Init's play states).</summary>
    private static readonly string[] Toys = { "Teddy", "Tire", "Piano", "Trumpet", "HulaHoop", "Ball", "KickScooter" };
    private const int FoodCount = (int)FoodManager.FoodID.Max;
    private const string Damaged = "Damaged";

    public static void Register()
    {
        Engine.RegisterPrefab("Prefabs/Characters/Bear", BuildBear);
        for (int i = 1; i <= FoodCount; i++)
        {
            string name = i.ToString();
            Engine.RegisterPrefab("Prefabs/Foods/" + name, () => Food(name));
        }
        for (int i = 0; i < (int)RoomManager.RoomItems.Max; i++)
        {
            string name = ((RoomManager.RoomItems)i).ToString();
            Engine.RegisterPrefab("Prefabs/RoomItems/" + name, () => RoomItem(name));
            Engine.RegisterPrefab("Prefabs/RoomItems/" + name + Damaged, () => RoomItem(name + Damaged));
        }
        Engine.RegisterPrefab("Prefabs/RoomItems/FirstAidKit", () => Item<AidKit>("FirstAidKit", AidKitPosition));
        Engine.RegisterPrefab("Prefabs/RoomItems/BearEnergyCan", () => Item<EnergyCan>("BearEnergyCan", EnergyCanPosition));
        Engine.RegisterPrefab("Prefabs/GUI/MessageWindow", BuildMessageWindow);
        Engine.RegisterPrefab("Prefabs/GUI/FingerPointer", BuildFingerPointer);
        foreach (string icon in new[] { "BearCrawIcon", "HeartExp", "AidKitIcon", "SleepIcon" })
            Engine.RegisterPrefab("Prefabs/GUI/" + icon, () => Icon(icon));
    }

    private static GameObject BuildBear()
    {
        var root = new GameObject("Bear");
        root.transform.rotation = Quaternion.Euler(BearRotation);
        var animator = root.AddComponent<Animator>();
        animator.runtimeAnimatorController = BearController();
        var bear = root.AddComponent<Bear>();
        bear.animator = animator;
        bear.petParams = root.AddComponent<BearParams>();
        bear.petState = root.AddComponent<BearState>();
        root.AddComponent<BearTouch>();
        root.AddComponent<BearBehavior>();
        root.AddComponent<NavMeshAgent>();

        var face = Child("Face", root);
        face.tag = "BearFace";
        face.transform.localPosition = FacePosition;

        bear.playItems = new GameObject[Toys.Length];
        for (int i = 0; i < Toys.Length; i++)
        {
            bear.playItems[i] = Child(Toys[i], root);
            bear.playItems[i].SetActive(false);
        }
        // The starter toy's own script: a collision on it puts the bear in PlayWithItem01.
        bear.playItems[(int)ItemManager.ItemID.Item01].AddComponent<Item01>();
        var clothes = Child("Clothes", root);
        clothes.SetActive(false);
        bear.clothes = new[] { clothes };
        return root;
    }

    /// <summary>The first clip is the entry state.</summary>
    private static RuntimeAnimatorController BearController()
    {
        return new RuntimeAnimatorController
        {
            animationClips = new[]
            {
                Clip("Idle", LoopLength),
                Clip("Sleeping", LoopLength),
                Clip("Walk", WalkLength),
                Clip("Run", RunLength),
                Clip("RunBack", RunBackLength),
                Clip("Standing", BearManager.standingTime),
                Clip("StandingBark", BearManager.barkTimeSpan),
                Clip("Bark", BearManager.barkTimeSpan),
                Clip("Threat", BearManager.barkTimeSpan),
                Clip("Growl", BearManager.growlTimeSpan),
                Clip("TakeDamage", TakeDamageLength),
                Clip("Eat", EatLength, Event(EatBiteTime, "Eat")),
                Clip("LookAt", LookAtLength),
                Clip("RightHandAttack", AttackLength, Event(ClawHitTime, "RightHandAttack")),
                Clip("LeftHandAttack", AttackLength, Event(ClawHitTime, "LeftHandAttack")),
                Clip("BiteAttack", AttackLength, Event(BiteHitTime, "BiteAttack")),
                Clip("PlayWithTeddy", ToyPlayLength),
                Clip("PlayWithTire", ToyPlayLength),
                Clip("PlayWithPiano", ToyPlayLength, Event(ToySoundTime, "Piano")),
                Clip("PlayWithTrumpet", ToyPlayLength, Event(ToySoundTime, "Horn")),
                Clip("PlayWithHulaHoop", ToyPlayLength),
                Clip("PlayWithBall", ToyPlayLength),
                Clip("PlayWithKickScooter", ToyPlayLength),
            },
        };
    }

    private static AnimationClip Clip(string state, float length, params AnimationEvent[] events) =>
        new AnimationClip { name = state, length = length, events = events };

    private static AnimationEvent Event(float time, string method) =>
        new AnimationEvent { time = time, functionName = method };

    /// <summary>Falls to the floor; landing (OnCollisionEnter) makes the bear eat.</summary>
    private static GameObject Food(string name)
    {
        var root = new GameObject(name);
        root.transform.position = FoodDropPosition;
        root.AddComponent<FoodItem>();
        root.AddComponent<Rigidbody>();
        return root;
    }

    /// <summary>Furniture at the room's origin; the room base's material is what clean-up swaps.</summary>
    private static GameObject RoomItem(string name)
    {
        var root = new GameObject(name);
        if (name.StartsWith(RoomManager.RoomItems.RoomBase.ToString()))
            root.AddComponent<Renderer>().sharedMaterial = new Material { name = name };
        return root;
    }

    private static GameObject Item<T>(string name, Vector3 position) where T : Component
    {
        var root = new GameObject(name);
        root.transform.position = position;
        root.AddComponent<T>();
        return root;
    }

    /// <summary>Both buttons close the window (their OnClick); callers add their own listeners.</summary>
    private static GameObject BuildMessageWindow()
    {
        var root = new GameObject("MessageWindow", typeof(RectTransform));
        root.AddComponent<Image>();
        var window = root.AddComponent<MessageWindow>();
        window.messageText = Child("MessageText", root, true).AddComponent<Text>();
        window.okButton = MakeButton("OkButton", root);
        window.okButtonMessage = Child("OkButtonText", window.okButton.gameObject, true).AddComponent<Text>();
        window.closeButton = MakeButton("CloseButton", root);
        window.okButton.onClick.AddPersistentListener(window.CloseWindow);
        window.closeButton.onClick.AddPersistentListener(window.CloseWindow);
        return root;
    }

    /// <summary>A button pointer; as a plain visual it loses its Button and its children.</summary>
    private static GameObject BuildFingerPointer()
    {
        var root = MakeButton("FingerPointer", null).gameObject;
        Child("TapMark", root, true).AddComponent<Image>();
        return root;
    }

    private static GameObject Icon(string name)
    {
        var root = new GameObject(name, typeof(RectTransform));
        root.AddComponent<Image>();
        return root;
    }

    private static Button MakeButton(string name, GameObject parent)
    {
        var go = parent == null ? new GameObject(name, typeof(RectTransform)) : Child(name, parent, true);
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        return button;
    }

    private static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
