using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PlayerPrefs 데이터를 관리하는 매니져 클래스 입니다.
/// </summary>
public class SaveDataManager : MonoBehaviour, ManagerBase
{
    private bool isInitFinished = false;
    public static string[] Key;

    /// <summary>
    /// 초기화를 한다.
    /// </summary>
    public void Init()
    {
        // The key table must be built before anything else here, because every accessor reads it
        // through GetKey and it stays null until this call.
        SaveKeys.InitKeys();

        // The whole first-launch block runs only while the Initialized flag is false, and that
        // flag is written only at the end of the block.
        if (!CommonData.GetInitialized())
        {
            // Toy and food additions skip IDs that are already stored, so repeating this block
            // after an interrupted first launch adds no duplicates.
            ItemData.AddOwnToys((int)DisplayItem.eContents.FrisbeeOrBall);
            // Each call stores a time for one item in the LastUseItemTime string array. An item
            // with no stored entry gets a time one day before now, so it reads as last used a day
            // ago.
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.FrisbeeOrBall);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.Brush);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.Shampoo);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.Soap);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.DryShampoo);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.Dryer);
            ItemData.SetLastUseItemTime((int)DisplayItem.eContents.Lighting);
            // This adds to the stored count rather than setting it. If the block runs twice, the
            // kit count goes from 3 to 6.
            PlayerData.AddCurrentAidKit(3);

            FoodData.AddOwnFood((int)DisplayItem.eContents.Vegetable);
            FoodData.AddOwnFood((int)DisplayItem.eContents.Bone);
            FoodData.AddOwnFood((int)DisplayItem.eContents.Fish);
            FoodData.AddOwnFood((int)DisplayItem.eContents.Meat);
            FoodData.AddOwnFood((int)DisplayItem.eContents.Pizza);
            FoodData.SetLastFoodItemTime((int)DisplayItem.eContents.Vegetable);
            FoodData.SetLastFoodItemTime((int)DisplayItem.eContents.Bone);
            FoodData.SetLastFoodItemTime((int)DisplayItem.eContents.Fish);
            FoodData.SetLastFoodItemTime((int)DisplayItem.eContents.Meat);
            FoodData.SetLastFoodItemTime((int)DisplayItem.eContents.Pizza);

            // The flag is set only after all starting items, foods and kits have been written, so
            // a launch that stops before this line runs the block again.
            CommonData.SetInitialized();
            // The game-start analytics event is sent only on the launch that completes first-time
            // setup.
            AnalyticsManager.StartGame();
        }
    }

    /// <summary>
    /// 초기화가 끝났다는 걸 알려준다.
    /// </summary>
    public void InitFinished()
    {
        // Other code polls GetInitFinished, so this must be called once the manager's setup is
        // done.
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }

    /// <summary>
    /// 초기화가 끝났는지 가져온다.
    /// </summary>
    /// <returns></returns>
    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    /// <summary>
    /// pause가 될때 종료시간을 저장한다.
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // When the debugger flag is on, the exit time is not saved, so elapsed-time checks keep
        // their earlier reference point.
        if (Singleton<GameDebugger>.Instance.isUnSaveExitTime)
            return;

        // On mobile, the app is often suspended and killed without a quit callback. Saving when
        // pauseStatus is true (going to the background) keeps the exit time current.
        if (pauseStatus)
            SetLastExitTime();
    }

    /// <summary>
    /// 어플이 끝나기 전에 종료시간을 저장한다.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Singleton<GameDebugger>.Instance.isUnSaveExitTime)
            return;

        SetLastExitTime();
    }

    /// <summary>
    /// 종료시간 저장하기
    /// </summary>
    public static void SetLastExitTime()
    {
        // Ticks are 100-nanosecond units from 0001-01-01 in local time. They are stored as a
        // string because PlayerPrefs has no long type. For example, one hour is 36,000,000,000
        // ticks.
        long tTicks = DateTime.Now.Ticks;
        PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.LastExitTime), Convert.ToString(tTicks));
    }

    /// <summary>
    /// 종료시간 불러오기
    /// </summary>
    /// <returns></returns>
    public static long GetLastExitTime()
    {
        string tRes = PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.LastExitTime));

        // A key that was never written reads as an empty string. Mapping it to "0" makes the
        // result 0 instead of a parse exception, so callers see "never" as tick 0.
        if (string.IsNullOrEmpty(tRes))
            tRes = "0";

        return Convert.ToInt64(tRes);
    }

    /// <summary>
    /// SaveKey 관련 클래스 입니다.
    /// </summary>
    public static class SaveKeys
    {
        /// <summary>
        ///  key를 enum에 추가해주세요.
        /// </summary>
        public enum eKey
        {
            /// <summary>
            /// The position of each value is used as an array index into Key. New keys must go
            /// before Max, and each one needs a matching line in InitKeys, or GetKey returns null
            /// for it.
            /// </summary>
            Initialized,            // 초기화 (bool)
            ClearedCount,           // 클리어 수 (int)
            CurrentFriendship,      // 친밀도 현재수치 (float)
            CurrentFeel,            // 감성 현재수치 (float)
            CurrentEat,             // 포만 현재수치 (float)
            CurrentSleep,           // 수면 현재수치 (float)
            OwnToys,                // 소유하고 있는 장난감들(int [])
            OwnAidKit,              // 소유하고 있는 구급상자(int)
            LastLifeTime,           // 마지막으로 HP.Life를 깎인 시간(long->String)
            CurrentLife,            // 현재 HP.Life 수치(int)
            LastExitTime,           // 마지막으로 게임을 나간 시간(long->Sting)
            SoundMute,              // 소리 음소거(bool)
            TutorialFinished,       // 튜토리얼을 종료 했는지 여부(bool)
            isNotify,               // 푸쉬기능 on/off(bool)
            HighestTrainersRank,    // 훈련사 시스텀의 제일 높은 계급(int)(16개의 레벨까지만 저장함)
            isLighting,             // 조명의 작동 여부(bool)
            isHospital,             // 병원에 있는 여부(bool)
            inHospitalTime,         // 병원 갔을 때 시작 시간(long->String)
            LastUseItemTime,        // 각 아이템 마다 최근 사용 시간(long->string[])
            isDead,                 // 곰이 죽었는지(bool)
            NumberStarts,           // 뷰티 시스템 별 갯수(int)
            NumberPetting,          // 곰 쓰다듬은 수(int)
            NumberGetAttack,        // 곰이 공격한 수(int)
            NumberInHospital,       // 곰이 병원 간 수(int)
            NumberDeath,            // 곰이 죽은 수 (int)
            isCompleteGame,         // 게임을 클리어했는지 여부(bool)
            LastCleanUpTime,        // 곰장토를 청소한 마지막 시간(long->string)
            LastFoodItemTime,       // 식량 최근 사용 시간(long->string[])
            OwnFoods,               // 소유하고 있는 식량(int[])
            LastCompleteRank,       // 클리어할 때 훈련사 어떤 계급인지 
            BearName,               // 곰의 이름
            DoneTutorialStep,       // 튜토리얼 진행 step
            MusicMute,              // 배경음악 음소거(bool)
            isSleeping,             // 수면중인지 여부
            NewOwnToys,             // 새롭게 갖은 아이템[int[]]
            /// <summary>
            /// Max is only the count used to size Key and is not a storage key itself.
            /// </summary>
            Max
        }

        /// <summary>
        /// SaveKeys 클래스에 있는 이니셜라이즈 함수 입니다.
        /// </summary>
        public static void InitKeys()
        {
            // The array is rebuilt on every call, so calling this again is harmless. Its length
            // follows the enum through Max.
            Key = new string[(int)SaveKeys.eKey.Max];

            Key[(int)SaveKeys.eKey.Initialized] = "Initialized";
            Key[(int)SaveKeys.eKey.ClearedCount] = "ClearedCount";
            Key[(int)SaveKeys.eKey.CurrentFriendship] = "CurrentFriendship";
            Key[(int)SaveKeys.eKey.CurrentFeel] = "CurrentFeel";
            Key[(int)SaveKeys.eKey.CurrentEat] = "CurrentEat";
            Key[(int)SaveKeys.eKey.CurrentSleep] = "CurrentSleep";
            Key[(int)SaveKeys.eKey.OwnToys] = "OwnToys";
            Key[(int)SaveKeys.eKey.OwnAidKit] = "OwnAidKit";
            Key[(int)SaveKeys.eKey.LastLifeTime] = "LastLifeTime";
            Key[(int)SaveKeys.eKey.CurrentLife] = "CurrentLife";
            Key[(int)SaveKeys.eKey.LastExitTime] = "LastExitTime";
            Key[(int)SaveKeys.eKey.SoundMute] = "SoundMute";
            Key[(int)SaveKeys.eKey.TutorialFinished] = "TutorialFinished";
            Key[(int)SaveKeys.eKey.isNotify] = "isNotify";
            Key[(int)SaveKeys.eKey.HighestTrainersRank] = "HighestTrainersRank";
            Key[(int)SaveKeys.eKey.isLighting] = "isLighting";
            Key[(int)SaveKeys.eKey.isHospital] = "isHospital";
            Key[(int)SaveKeys.eKey.inHospitalTime] = "inHospitalTime";
            Key[(int)SaveKeys.eKey.LastUseItemTime] = "LastUseItemTime";
            Key[(int)SaveKeys.eKey.isDead] = "isDead";
            Key[(int)SaveKeys.eKey.NumberStarts] = "NumberStarts";
            Key[(int)SaveKeys.eKey.NumberPetting] = "NumberPetting";
            Key[(int)SaveKeys.eKey.NumberGetAttack] = "NumberGetAttack";
            Key[(int)SaveKeys.eKey.NumberInHospital] = "NumberInHospital";
            Key[(int)SaveKeys.eKey.NumberDeath] = "NumberDeath";
            Key[(int)SaveKeys.eKey.isCompleteGame] = "isCompleteGame";
            Key[(int)SaveKeys.eKey.LastCleanUpTime] = "LastCleanUpTime";
            Key[(int)SaveKeys.eKey.LastFoodItemTime] = "LastFoodItemTime";
            Key[(int)SaveKeys.eKey.OwnFoods] = "OwnFoods";
            Key[(int)SaveKeys.eKey.LastCompleteRank] = "LastCompleteRank";
            Key[(int)SaveKeys.eKey.BearName] = "BearName";
            Key[(int)SaveKeys.eKey.DoneTutorialStep] = "DoneTutorialStep";
            Key[(int)SaveKeys.eKey.MusicMute] = "MusicMute";
            Key[(int)SaveKeys.eKey.isSleeping] = "isSleeping";
            Key[(int)SaveKeys.eKey.NewOwnToys] = "NewOwnToys";
        }

        /// <summary>
        /// 게임에 쓰이는 Key를 가져옵니다.
        /// </summary>
        /// <returns></returns>
        public static string GetKey(eKey keyName)
        {
            // This throws if InitKeys has not run yet, because Key is still null.
            return Key[(int)keyName];
        }
    }

    /// <summary>
    /// 게임 부팅 최초 1회 실행하는 초기화 시 적용
    /// </summary>
    public class CommonData
    {
        public static bool GetSoundMute()
        {
            // Both the sound and music mute flags default to false (unmuted) when they have never
            // been saved.
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.SoundMute), false);
        }

        public static bool SetSoundMute(bool mute)
        {
            return PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.SoundMute), mute);
        }
        public static bool GetMusicMute()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.MusicMute), false);
        }

        public static bool SetMusicMute(bool mute)
        {
            return PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.MusicMute), mute);
        }

        public static void SetDoneTutorialStep(int step)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.DoneTutorialStep), step);
        }

        public static int GetDoneTutorialStep()
        {
            // 0 means no tutorial step has been recorded yet.
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.DoneTutorialStep), 0);
        }

        public static bool GetTutorialFinished()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.TutorialFinished), false);
        }

        public static bool SetTutorialFinished(bool finished)
        {
            return PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.TutorialFinished), finished);
        }

        public static void SetInitialized()
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.Initialized), true);
        }

        public static bool GetInitialized()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.Initialized), false);
        }

        /// <summary>
        /// 알림 불러오기
        /// </summary>
        /// <returns></returns>
        public static bool GetNotify()
        {
            // Notifications default to on when the player has never changed the setting.
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isNotify), true);
        }

        /// <summary>
        /// 알림 저장
        /// </summary>
        /// <param name="notify"></param>
        /// <returns></returns>
        public static bool SetNotify(bool notify)
        {
            return PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isNotify), notify);
        }

        public static void SetCompleteGame(bool isComplete)
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isCompleteGame), isComplete);
        }

        public static bool GetCompleteGame()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isCompleteGame), false);
        }

        public static void SetCompleteGameRank(string rank)
        {
            PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.LastCompleteRank), rank);
        }

        public static string GetCompleteGameRank()
        {
            // This returns null, not an empty string, when no clear rank has been stored.
            return PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.LastCompleteRank), null);
        }
    }

    /// <summary>
    /// 곰에 대한 Save Data 관리
    /// </summary>
    public class BearData
    {
        /// <summary>
        /// 곰과 친해진 정도 처리(최대 1)
        /// </summary>
        /// <param name="addFriendship"></param>
        public static void AddCurrentFriendShip(float addFriendship)
        {
            // Friendship is capped at 1.0 after adding. For example, 0.7 + 0.5 is stored as 1.0.
            float tCurrentFriendShip = GetCurrentFriendShip();

            tCurrentFriendShip += addFriendship;
            if (tCurrentFriendShip > 1.0f)
                tCurrentFriendShip = 1.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentFriendship), tCurrentFriendShip);
        }

        /// <summary>
        /// 곰과 친해진 정도 수치 가져오기(최대 1)
        /// </summary>
        /// <returns></returns>
        public static float GetCurrentFriendShip()
        {
            return PlayerPrefs.GetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentFriendship), 0.0f);
        }

        /// <summary>
        /// 곰의 감성 정도 처리(최대 1 => 감성 0)
        /// </summary>
        /// <param name="addFeel"></param>
        public static void AddCurrentFeel(float addFeel)
        {
            // 감성은 뷰티 경험치 역할, 점수가 높으면 청결 상태가 좋음
            float tCurrentFeel = GetCurrentFeel();

            // The result is clamped to 0..1. For example, 0.2 - 0.5 is stored as 0.0, and 0.9 +
            // 0.3 is stored as 1.0.
            tCurrentFeel += addFeel;
            if (tCurrentFeel > 1.0f)
                tCurrentFeel = 1.0f;
            else if (tCurrentFeel < 0.0f)
                tCurrentFeel = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentFeel), tCurrentFeel);
        }

        /// <summary>
        /// 곰의 감성 정도 지정(최대 1)
        /// </summary>
        /// <param name="currentFeel"></param>
        public static void SetCurrentFeel(float currentFeel)
        {
            // Set applies the same 0..1 clamp as Add, so both paths keep the stored value within
            // range.
            if (currentFeel > 1.0f)
                currentFeel = 1.0f;
            else if (currentFeel < 0.0f)
                currentFeel = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentFeel), currentFeel);
        }
        /// <summary>
        /// 곰의 감성 정도 수치 가져오기(최대 1 => 감성 0)
        /// </summary>
        /// <returns></returns>
        public static float GetCurrentFeel()
        {
            return PlayerPrefs.GetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentFeel), 0.0f);
        }

        /// <summary>
        /// 곰의 배부름 정도 처리(최대 1)
        /// </summary>
        /// <param name="addEat"></param>
        public static void AddCurrentEat(float addEat)
        {
            float tCurrentEat = GetCurrentEat();

            // Fullness stays in 0..1. For example, 0.95 + 0.1 is stored as 1.0.
            tCurrentEat += addEat;
            if (tCurrentEat > 1.0f)
                tCurrentEat = 1.0f;
            else if (tCurrentEat < 0.0f)
                tCurrentEat = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentEat), tCurrentEat);
        }

        /// <summary>
        /// 곰의 배부름 정도 지정(최대 1)
        /// </summary>
        /// <param name="currentEat"></param>
        public static void SetCurrentEat(float currentEat)
        {
            if (currentEat > 1.0f)
                currentEat = 1.0f;
            else if (currentEat < 0.0f)
                currentEat = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentEat), currentEat);
        }

        /// <summary>
        /// 곰의 배부름 정도 수치 가져오기(최대 1)
        /// </summary>
        /// <returns></returns>
        public static float GetCurrentEat()
        {
            return PlayerPrefs.GetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentEat), 0.0f);
        }

        /// <summary>
        /// 곰의 수면 정도 처리(최대 1)
        /// </summary>
        /// <param name="addSleep"></param>
        public static void AddCurrentSleep(float addSleep)
        {
            float tCurrentSleep = GetCurrentSleep();

            // Sleep stays in 0..1. For example, 0.1 - 0.4 is stored as 0.0.
            tCurrentSleep += addSleep;
            if (tCurrentSleep > 1.0f)
                tCurrentSleep = 1.0f;
            else if (tCurrentSleep < 0.0f)
                tCurrentSleep = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentSleep), tCurrentSleep);
        }

        /// <summary>
        /// 곰의 수면 정도 지정(최대 1)
        /// </summary>
        /// <param name="currentSleep"></param>
        public static void SetCurrentSleep(float currentSleep)
        {
            if (currentSleep > 1.0f)
                currentSleep = 1.0f;
            else if (currentSleep < 0.0f)
                currentSleep = 0.0f;

            PlayerPrefs.SetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentSleep), currentSleep);
        }

        /// <summary>
        /// 곰의 수면 정도 수치 가져오기(최대 1)
        /// </summary>
        /// <returns></returns>
        public static float GetCurrentSleep()
        {
            return PlayerPrefs.GetFloat(SaveKeys.GetKey(SaveKeys.eKey.CurrentSleep), 0.0f);
        }


        /// <summary>
        /// 곰 이름 설정하기
        /// </summary>
        /// <param name="bearName"></param>
        public static void SetBearName(string bearName)
        {
            PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.BearName), bearName);
        }

        /// <summary>
        /// 곰 이름 가져오기
        /// </summary>
        /// <returns></returns>
        public static string GetBearName()
        {
            // With no default argument, this returns an empty string when the bear has not been
            // named.
            return PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.BearName));
        }

        public static bool GetIsSleeping()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isSleeping), false);
        }

        public static void SetIsSleeping(bool isSleeping)
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isSleeping), isSleeping);
        }
    }

    /// <summary>
    /// 방 안 상태 관련 Save Data 관리
    /// </summary>
    public class RoomData
    {
        public static bool GetIsLighting()
        {
            // Lighting defaults to on before it is first toggled.
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isLighting), true);
        }

        public static void SetIsLighting(bool isLighting)
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isLighting), isLighting);
        }

        /// <summary>
        /// 청소 사용 시 청소한 시간 저장
        /// </summary>
        public static void SetLastCleanUpTime()
        {
            // The time is stored as a tick string, like the other timestamps. It reads back as 0
            // if cleaning has never happened.
            long tTicks = DateTime.Now.Ticks;
            PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.LastCleanUpTime), Convert.ToString(tTicks));
        }

        /// <summary>
        /// 마지막 청소 시간 가져오기
        /// </summary>
        /// <returns></returns>
        public static long GetLastCleanUpTime()
        {
            string tRes = PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.LastCleanUpTime));

            if (string.IsNullOrEmpty(tRes))
                tRes = "0";

            return Convert.ToInt64(tRes);
        }
    }

    /// <summary>
    /// 플레이어에 대한 Save Data 관리
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// 라이프 수치 저장
        /// </summary>
        /// <param name="life"></param>
        public static void SetCurrentLife(int life)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.CurrentLife), life);
        }
        /// <summary>
        /// 라이프 수치 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentLife()
        {
            // Life starts at 100 when it has never been saved.
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.CurrentLife), LifeManager.maxLifes);
        }

        /// <summary>
        /// HP.Life 감소된 시점 확인
        /// </summary>
        public static void SetLastLifeTime()
        {
            // This stores the moment life was last reduced. A stored 0 on read means it has not
            // been reduced yet.
            long tTicks = DateTime.Now.Ticks;
            PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.LastLifeTime), Convert.ToString(tTicks));
        }
        /// <summary>
        /// HP.Life 시간 가져오기
        /// </summary>
        /// <returns></returns>
        public static long GetLastLifeTime()
        {
            string tRes = PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.LastLifeTime));

            if (string.IsNullOrEmpty(tRes))
                tRes = "0";

            return Convert.ToInt64(tRes);
        }

        /// <summary>
        /// 병원에 있는지 여부
        /// </summary>
        /// <returns></returns>
        public static bool GetIsHospital()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isHospital), false);
        }
        /// <summary>
        /// 병원에 있는지 여부
        /// </summary>
        /// <returns></returns>
        public static void SetIsHospital(bool isHospital)
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isHospital), isHospital);
        }
        /// <summary>
        /// 병원 들어간 시간 저장하기
        /// </summary>
        public static void SetInHospitalTime()
        {
            // This is the hospital entry time in ticks. Elapsed stay = now ticks - this value.
            long tTicks = DateTime.Now.Ticks;
            PlayerPrefs.SetString(SaveKeys.GetKey(SaveKeys.eKey.inHospitalTime), Convert.ToString(tTicks));
        }
        /// <summary>
        /// 병원 들어간 시간 가져오기
        /// </summary>
        /// <returns></returns>
        public static long GetInHospitalTime()
        {
            string tRes = PlayerPrefs.GetString(SaveKeys.GetKey(SaveKeys.eKey.inHospitalTime));

            if (string.IsNullOrEmpty(tRes))
                tRes = "0";

            return Convert.ToInt64(tRes);
        }

        public static bool GetIsDead()
        {
            return PlayerPrefsX.GetBool(SaveKeys.GetKey(SaveKeys.eKey.isDead), false);
        }

        public static void SetIsDead(bool isDead)
        {
            PlayerPrefsX.SetBool(SaveKeys.GetKey(SaveKeys.eKey.isDead), isDead);
        }

        /// <summary>
        /// 뷰티 시스템 한번에 주는 별의 갯수
        /// </summary>
        /// <param name="starts"></param>
        public static void SetCurrentNumberStart(int starts)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberStarts), starts);
        }
        /// <summary>
        /// 뷰티 시스템에서 준 별 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentNumberStart()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberStarts), 0);
        }

        /// <summary>
        /// 곰 쓰다듬은 횟수
        /// </summary>
        /// <param name="counts"></param>
        public static void SetCurrentPettingNumber(int counts)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberPetting), counts);
        }
        /// <summary>
        /// 쓰다듬은 횟수 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentPettingNumber()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberPetting), 0);
        }

        /// <summary>
        /// 곰이 때린 횟수
        /// </summary>
        /// <param name="counts"></param>
        public static void SetCurrentGetAttackNumber(int counts)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberGetAttack), counts);
        }
        /// <summary>
        /// 곰이 때린 횟수  가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentGetAttackNumber()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberGetAttack), 0);
        }

        /// <summary>
        ///곰이 아팠던 수 지정
        /// </summary>
        /// <param name="counts"></param>
        public static void SetCurrentInHospitalNumber(int counts)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberInHospital), counts);
        }
        /// <summary>
        /// 곰이 아팠던 수 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentInHospitalNumber()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberInHospital), 0);
        }

        /// <summary>
        /// 곰이 죽은 횟수 지정
        /// </summary>
        /// <param name="counts"></param>
        public static void SetCurrentDeathNumber(int counts)
        {
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberDeath), counts);
        }
        /// <summary>
        /// 곰이 죽은 횟수 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentDeathNumber()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.NumberDeath), 0);
        }

        /// <summary>
        /// 구급상자의 개수를 처리
        /// </summary>
        /// <param name="counts"></param>
        public static void AddCurrentAidKit(int counts)
        {
            int tCurrent = GetCurrentAidKit();
            // The count is not clamped, so a negative argument lowers it, possibly below zero.
            PlayerPrefs.SetInt(SaveKeys.GetKey(SaveKeys.eKey.OwnAidKit), tCurrent + counts);
        }

        /// <summary>
        /// 구급상자의 개수를 가져오기
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentAidKit()
        {
            return PlayerPrefs.GetInt(SaveKeys.GetKey(SaveKeys.eKey.OwnAidKit), 0);
        }
    }

    /// <summary>
    /// 아이템에 대한 Save Data 관리
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// 에이템의 ID를 가지고 있는 리스트를 불러옵니다.
        /// </summary>
        /// <returns></returns>
        public static int[] GetOwnToys()
        {
            // The result is returned in ascending order, no matter what order the IDs were added
            // in.
            int[] res = PlayerPrefsX.GetIntArray(SaveKeys.GetKey(SaveKeys.eKey.OwnToys));

            if (res.Length > 0)
                Array.Sort(res);

            return res;
        }

        /// <summary>
        /// 오픈한 아이템 아이디를 저장합니다.
        /// </summary>
        public static void AddOwnToys(int ownItem)
        {
            int[] tOwns = GetOwnToys();
            // The copy is taken from the already sorted array, so the saved list is sorted IDs
            // followed by the new one.
            List<int> tList = (from i in tOwns where i is int select i).ToList();

            // Adding an ID that is already present returns early without writing anything.
            foreach (int own in tOwns)
            {
                if (own == ownItem)
                {
                    //이미 갍고 있다.
                    return;
                }
            }
            tList.Add(ownItem);
            PlayerPrefsX.SetIntArray(SaveKeys.GetKey(SaveKeys.eKey.OwnToys), tList.ToArray());
        }

        public static void SetLastUseItemTime(int itemID)
        {
            string[] tRes = PlayerPrefsX.GetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastUseItemTime));
            // The list copy is what gets rewritten. It replaces the whole stored array.
            List<string> tTime = (from i in tRes where i is string select i).ToList();

            long tTicks = DateTime.Now.Ticks;
            string tCurrent = Convert.ToString(tTicks);

            // This fallback time is one day in the past, so an entry created here is treated as
            // used a day ago.
            long tLate = DateTime.Now.AddDays(-1).Ticks;
            string tDefault = Convert.ToString(tLate);

            if (tTime == null)
            {
                tTime = new List<string>();
                tTime.Add(tDefault);
            }
            else
            {
                // An existing slot at the item ID is overwritten with now. With no slot there, the
                // list is filled with default entries up to and including the item ID.
                if (tTime.ElementAtOrDefault(itemID) == null)
                    tTime.AddRange(Enumerable.Repeat(tDefault, itemID + 1 - tTime.Count));
                else
                    tTime[itemID] = tCurrent;                    
            }

            PlayerPrefsX.SetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastUseItemTime), tTime.ToArray());
        }

        public static long GetLastUseItemTime(int itemID)
        {
            string[] tRes = PlayerPrefsX.GetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastUseItemTime));

            // IDs beyond the stored array return 0, meaning "no recorded use". Stored entries are
            // parsed with Convert.ToInt64.
            if (tRes.Length > itemID)
                return Convert.ToInt64(tRes[itemID]);
            else
                return 0;
        }

        /// <summary>
        /// 새로운 에이템 리스트
        /// </summary>
        /// <returns></returns>
        public static int[] GetNewOwnToys()
        {
            // This list holds items flagged as new and is sorted ascending like the owned list.
            int[] res = PlayerPrefsX.GetIntArray(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys));

            if (res.Length > 0)
                Array.Sort(res);

            return res;
        }

        /// <summary>
        /// 새로운 아이템 처리
        /// </summary>
        public static void AddNewOwnToys(int ownItem)
        {
            int[] tOwns = GetNewOwnToys();
            List<int> tList = (from i in tOwns where i is int select i).ToList();

            foreach (int own in tOwns)
            {
                if (own == ownItem)
                {
                    //이미 갍고 있다.
                    return;
                }
            }
            tList.Add(ownItem);
            PlayerPrefsX.SetIntArray(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys), tList.ToArray());
        }

        public static void DeleteNewOwnToys(int deleteNewOwnItem)
        {
            int[] tOwnNews = PlayerPrefsX.GetIntArray(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys));
            // This removes every copy of the ID, not just the first one.
            tOwnNews = tOwnNews.Where(val => val != deleteNewOwnItem).ToArray();

            // When the list becomes empty, the key is deleted rather than saved as an empty array.
            // Later reads then get the library's default.
            if (tOwnNews.Length > 0)
                PlayerPrefsX.SetIntArray(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys), tOwnNews);
            else
                PlayerPrefs.DeleteKey(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys));
        }
    }

    /// <summary>
    /// 식량에 대한 Save Data 관리
    /// </summary>
    public class FoodData
    {
        /// <summary>
        /// 식량 최근 사용 시간 기록
        /// </summary>
        /// <param name="foodID"></param>
        public static void SetLastFoodItemTime(int foodID)
        {
            string[] tRes = PlayerPrefsX.GetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastFoodItemTime));
            List<string> tTime = (from i in tRes where i is string select i).ToList();

            long tTicks = DateTime.Now.Ticks;
            string tCurrent = Convert.ToString(tTicks);

            // As with items, a food with no stored slot is given a time one day before now.
            long tLate = DateTime.Now.AddDays(-1).Ticks;
            string tDefault = Convert.ToString(tLate);

            if (tTime == null)
            {
                tTime = new List<string>();
                tTime.Add(tDefault);
            }
            else
            {
                // An existing slot at the food ID is overwritten with now. Otherwise, default
                // entries fill the list up to and including the food ID.
                if (tTime.ElementAtOrDefault(foodID) == null)
                    tTime.AddRange(Enumerable.Repeat(tDefault, foodID + 1 - tTime.Count));
                else
                    tTime[foodID] = tCurrent;
            }

            PlayerPrefsX.SetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastFoodItemTime), tTime.ToArray());
        }

        /// <summary>
        /// 식량 최근 사용 시간 가져오기
        /// </summary>
        /// <param name="foodID"></param>
        /// <returns></returns>
        public static long GetLastFoodItemTime(int foodID)
        {
            string[] tRes = PlayerPrefsX.GetStringArray(SaveKeys.GetKey(SaveKeys.eKey.LastFoodItemTime));

            // A food ID with no stored entry returns 0.
            if (tRes.Length > foodID)
                return Convert.ToInt64(tRes[foodID]);
            else
                return 0;
        }

        /// <summary>
        /// 획득한 식량을 가져오기
        /// </summary>
        /// <returns></returns>
        public static int[] GetOwnFoods()
        {
            // Owned food IDs are returned sorted ascending.
            int[] res = PlayerPrefsX.GetIntArray(SaveKeys.GetKey(SaveKeys.eKey.OwnFoods));

            if (res.Length > 0)
                Array.Sort(res);

            return res;
        }

        /// <summary>
        /// 획득한 식량을 저장하기
        /// </summary>
        public static void AddOwnFood(int ownFood)
        {
            int[] tOwns = GetOwnFoods();
            List<int> tList = (from i in tOwns where i is int select i).ToList();

            // A food that is already owned is ignored, so repeated calls are idempotent.
            foreach (int own in tOwns)
            {
                if (own == ownFood)
                {
                    //이미 갍고 있다.
                    return;
                }
            }
            tList.Add(ownFood);
            PlayerPrefsX.SetIntArray(SaveKeys.GetKey(SaveKeys.eKey.OwnFoods), tList.ToArray());
        }
    }

    /// <summary>
    /// 콜렉션에 대한 Save Data 관리
    /// </summary>
    public class CollectedData
    {
        /// <summary>
        ///획득한 아이템 최대 값 가져오기
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int[] GetCollectedData(SaveKeys.eKey key)
        {
            // Any eKey can be used here, but the stored value is read as an int array.
            int[] res = PlayerPrefsX.GetIntArray(SaveKeys.GetKey(key));

            if (res.Length > 0)
                Array.Sort(res);

            return res;
        }

        /// <summary>
        /// 획득한 아이템 최대 값 추가하기
        /// </summary>
        /// <param name="addItem"></param>
        /// <param name="key"></param>
        public static bool AddCollectedState(int addItem, SaveKeys.eKey key)
        {
            int[] tOwns = GetCollectedData(key);
            List<int> tList = (from i in tOwns where i is int select i).ToList();

            foreach (int own in tOwns)
            {
                if (own == addItem)
                {
                    //이미 갍고 있다.
                    return false;
                }
            }
            // A new item is appended after the sorted existing entries.
            tList.Add(addItem);
            PlayerPrefsX.SetIntArray(SaveKeys.GetKey(key), tList.ToArray());
            return true;
        }

        public static void RemoveCollectedState(int removeItem, SaveKeys.eKey key)
        {
            int[] tOwns = GetCollectedData(key);
            List<int> tList = (from i in tOwns where i is int select i).ToList();

            foreach (int own in tOwns)
            {
                // List.Remove drops one matching entry per call. An ID that is not present leaves
                // storage untouched.
                if (own == removeItem)
                {
                    tList.Remove(removeItem);

                    // An emptied collection has its key deleted, so it reads back the same as a
                    // collection that was never saved.
                    if (tList.Count > 0)
                        PlayerPrefsX.SetIntArray(SaveKeys.GetKey(key), tList.ToArray());
                    else
                        PlayerPrefs.DeleteKey(SaveKeys.GetKey(key));                        
                }
            }
        }
    }
}
