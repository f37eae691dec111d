/*
 * Builds the room's furniture and lighting when Init is called. It restores the saved light state,
 * forcing the light on when the bear came back from death. If more than 600 seconds have passed
 * since the last cleanup and the tutorial is done, it creates the damaged variant of all four room
 * items and marks each one destroyed; otherwise it creates the normal variants. CleanUpRoom
 * replaces one item with its normal prefab, records the cleanup time and grants friendship points.
 * The next Init measures elapsed time from that recorded cleanup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using DG.Tweening;

public class RoomManager : Singleton<RoomManager>, ManagerBase
{
    private bool isInitFinished = false;
    
    /// <summary>
    /// Member order is the index into roomItems and isDestroyRoom; Max is only the count that sizes
    /// them.
    /// </summary>
    public enum RoomItems
    {
        Sofa,
        Curtain,
        Bed,
        RoomBase,
        Max
    }

    //部屋消去判定時間
    const float destroyRoomInterval = 600f;

    //初期配置オブジェクト用文字列
    const string damagedRoomObjectStr = "Damaged";

    public static bool   isLighting=false;
    /// <summary>
    /// Static, so the destroyed state is shared by every RoomManager and survives re-creating one.
    /// </summary>
    public static bool[] isDestroyRoom = new bool[(int)RoomItems.Max];
    public GameObject[]  roomItems = new GameObject[(int)RoomItems.Max];
    public Light         roomLight;
    public Light         floorLight;
    public Color         envLightOn;
    public Color         envLightOff;
    public Material      roomBaseMaterial;
    public Light         stageSpotLight;

    public void Init()
    {
        isLighting = SaveDataManager.RoomData.GetIsLighting();

        bool isComeBackDeath = BearManager.Instance.IsComeBackDeath();
        bool isComeBackAttack = BearManager.Instance.IsComeBackAttack();

        //体力切れ、病院帰還後の場合、電気を付けた状態で復帰させる
        if (isComeBackDeath)
        {
            SaveDataManager.RoomData.SetIsLighting(true);
            isLighting = true;
        }

        // SetLight already shows or hides cleanup points by light state; the damaged branch below
        // may then override that.
        SetLight();

        //前回掃除から一定時間以上経過していた場合、
        //固定で一部部屋を崩壊させる
        float pastTime = GetPastTime();
        if (pastTime > destroyRoomInterval && TutorialManager.Instance.IsFinishedTutorial())
        {
            GenerateRoom(true);
            // Points are hidden if the bear came back from death or attack, or the light is off;
            // in the undamaged branch they stay as SetLight left them.
            if(isComeBackDeath || isComeBackAttack || !isLighting)
            {
                GameUIManager.Instance.SetAllCleanUpPoints(false);
            }
            else
            {
                GameUIManager.Instance.SetAllCleanUpPoints(true);
            }
        }
        else
        {
            GenerateRoom(false);
        }

        //Bearの復帰先を固定
        var playableBinding = GameManager.Instance.completeTimeline.playableAsset.outputs.First(c => c.streamName == "Animation Track");
        GameManager.Instance.completeTimeline.SetGenericBinding(playableBinding.sourceObject, BearManager.Instance.bearAnimator);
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

    //照明を切り替える
    public void SwirchLight()
    {
        isLighting = !isLighting;
        SetLight();
        BearManager.Instance.SwitchSleepState();
        SaveDataManager.RoomData.SetIsLighting(isLighting);
    }

    //照明状態を反映する
    private void SetLight()
    {
        if (!isLighting)
        {
            roomLight.gameObject.SetActive(false);
            RenderSettings.ambientLight = envLightOff;
            floorLight.gameObject.SetActive(true);
            GameUIManager.Instance.SetAllCleanUpPoints(false);
        }
        else
        {
            roomLight.gameObject.SetActive(true);
            RenderSettings.ambientLight = envLightOn;
            floorLight.gameObject.SetActive(false);
            GameUIManager.Instance.SetAllCleanUpPoints(true);
        }
    }

    public void DestroyRoomAll()
    {
    }

    public void DestroyRoom(RoomItems item)
    {
    }

    //クリーンアップする
    public void CleanUpRoom(string item)
    {
        // Enum.Parse throws for a name outside RoomItems, and the same string is the prefab key,
        // so callers must pass an exact name such as "Sofa".
        RoomItems roomItem = (RoomItems)System.Enum.Parse(typeof(RoomItems), item);
        GameObject obj = GameDataManager.Instance.GetRoomItemsObject(item);
        GameUIManager.Instance.SetCleanUpPoints(roomItem,false);

        SaveDataManager.RoomData.SetLastCleanUpTime();

        // Curtain and Bed grow from scale 50, Sofa from 0.25, each tweening to its prefab scale
        // over 0.25 seconds via From().
        float startScale = 50;
        switch (roomItem)
        {
            case RoomItems.RoomBase:
                // RoomBase is not re-created; only its material is swapped back.
                roomItems[(int)roomItem].GetComponent<Renderer>().sharedMaterial = roomBaseMaterial;
                isDestroyRoom[(int)roomItem] = false;
                break;
            case RoomItems.Sofa:
                startScale = 0.25f;
                Destroy(roomItems[(int)roomItem]);
                roomItems[(int)roomItem] = Instantiate(obj);
                roomItems[(int)roomItem].transform.DOScale(Vector3.one * startScale, 0.25f).From().SetEase(Ease.OutQuad);
                isDestroyRoom[(int)roomItem] = false;
                break;
            default:
                Destroy(roomItems[(int)roomItem]);
                roomItems[(int)roomItem] = Instantiate(obj);
                roomItems[(int)roomItem].transform.DOScale(Vector3.one * startScale, 0.25f).From().SetEase(Ease.OutQuad);
                isDestroyRoom[(int)roomItem] = false;
                break;
        }

        BearManager.Instance.AddFriendShipPoint(BearManager.addCleanUpFriendShipPoints);
    }

    //部屋の家具を生成する（cleanUpRoom時も）
    public void GenerateRoom(bool isDestroy)
    {
        // Concatenating null adds nothing, so the key is "Sofa" normally and "SofaDamaged" for the
        // damaged room.
        string objStr = null;
        if (isDestroy)
        {
            objStr = damagedRoomObjectStr;
            for(int i=0;i< (int)RoomItems.Max; i++)
            {
                isDestroyRoom[i] = true;
            }
        }
        else
        {
            for (int i = 0; i < (int)RoomItems.Max; i++)
            {
                isDestroyRoom[i] = false;
            }
        }
        GameObject roombase = GameDataManager.Instance.GetRoomItemsObject(RoomItems.RoomBase.ToString() + objStr);
        roomItems[(int)RoomItems.RoomBase] = Instantiate(roombase);
        GameObject sofa = GameDataManager.Instance.GetRoomItemsObject(RoomItems.Sofa.ToString() + objStr);
        roomItems[(int)RoomItems.Sofa] = Instantiate(sofa);
        GameObject curtain = GameDataManager.Instance.GetRoomItemsObject(RoomItems.Curtain.ToString() + objStr);
        roomItems[(int)RoomItems.Curtain] = Instantiate(curtain);
        GameObject bed = GameDataManager.Instance.GetRoomItemsObject(RoomItems.Bed.ToString() + objStr);
        roomItems[(int)RoomItems.Bed] = Instantiate(bed);
    }
    
    //最終クリーンアップからの経過秒数
    public static float GetPastTime()
    {
        long nowTicks = System.DateTime.Now.Ticks;
        long lastCleanUpTime = SaveDataManager.RoomData.GetLastCleanUpTime();
        // A tick is 100 ns, so dividing by 10,000,000 gives seconds, truncated by integer
        // division: 6,015,000,000 ticks becomes 601, which is over the 600-second limit.
        float pastTime = (nowTicks - lastCleanUpTime) / 10000000;
        return pastTime;
    }
    
}
