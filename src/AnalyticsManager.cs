/*
 * Sends named custom events to Unity Analytics through static methods that the game calls at key
 * moments: game start, tutorial progress, death, revive, hospital check-in and check-out, reward
 * items and completion. The events about the bear attach the current friendship value read from
 * save data, scaled by 100 and truncated to an int. Callers use the static methods directly,
 * without going through the singleton instance. The instance side implements ManagerBase, but Init
 * does nothing, and the ready flag only turns true once InitFinished is called.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager : Singleton<AnalyticsManager>, ManagerBase
{
    #region ManagerBase implementation
    /// <summary>
    /// Stays false until InitFinished runs, because Init does not set it.
    /// </summary>
    bool isInitFinished;
    public void Init()
    {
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
    #endregion

    public static void StartGame()
    {
        Analytics.CustomEvent("startGame");
    }

    public static void TutorialSteps(TutorialManager.Steps tutorialSteps)
    {
        var eventName = "tutorial";
        var eventData = new Dictionary<string, object>();
        // The enum is cast to int, so the event carries the step's numeric value rather than its
        // name.
        eventData.Add("steps", (int)tutorialSteps);
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void TutorialFinished()
    {
        Analytics.CustomEvent("tutorialFinished");
    }

    public static void FriendShip()
    {
        // Death, Revive, CheckInHospital and CheckOutHospital repeat this read-scale-send pattern
        // and differ only in the event name.
        var friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        var eventName = "currentFriendShip";
        var eventData = new Dictionary<string, object>();
        // Scaling by 100 and then casting truncates toward zero. For example, 0.756 becomes 75.6,
        // which is sent as 75.
        eventData.Add("currentFriendShip", (int)(friendShip * 100));
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void Death()
    {
        var friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        var eventName = "death";
        var eventData = new Dictionary<string, object>();
        eventData.Add("currentFriendShip", (int)(friendShip * 100));
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void Revive()
    {
        var friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        var eventName = "revive";
        var eventData = new Dictionary<string, object>();
        eventData.Add("currentFriendShip", (int)(friendShip * 100));
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void CheckInHospital()
    {
        var friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        var eventName = "checkInHospital";
        var eventData = new Dictionary<string, object>();
        eventData.Add("currentFriendShip", (int)(friendShip * 100));
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void CheckOutHospital()
    {
        var friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        var eventName = "checkOutHospital";
        var eventData = new Dictionary<string, object>();
        eventData.Add("currentFriendShip", (int)(friendShip * 100));
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void GetRewardItem(string itemName)
    {
        var eventName = "getRewardItem";
        var eventData = new Dictionary<string, object>();
        // The item name is passed through unchanged as the event parameter.
        eventData.Add("itemName", itemName);
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void GameComplete()
    {
        Analytics.CustomEvent("gameComplete");
    }
}
