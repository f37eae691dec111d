/*
 * Schedules Android local notifications through SimpleAndroidNotifications, titled with the
 * localized app name, and cancels them all on request. Posting is skipped while the saved notify
 * option is off. GameManager clears and reposts its notifications each time the app pauses.
 */
using UnityEngine;

using Assets.SimpleAndroidNotifications;
using System;

public class GameNotificationManager : Singleton<GameNotificationManager>, ManagerBase
{
    bool isInitFinished;

    static string oneSignalDebugMessage;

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


    // Local 알림 추가하기

    public void PostLocalNotification(string message, int sendAfterSeconds)
    {

        // 옵션에서 알림 여부 저장 값 가져오기
        bool isOnNotification = SaveDataManager.CommonData.GetNotify();

        // 알림이 꺼져있으면 종료
        if (!isOnNotification)
        {
            // Returns before scheduling anything, so notices made while the option is off are
            // dropped.
            return;
        }


        // 본문 제목 가져오기
        string title = I2.Loc.ScriptLocalization.Get("App Name");

        // The delay in seconds becomes a TimeSpan, e.g. 86400 gives one day.
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(sendAfterSeconds),
                                          title,
                                          message,
                                          new Color(0, 0.6f, 1),
                                          NotificationIcon.Biohazard);
    }

    public void ClearBudges()
    {
    }

    /// <summary>
    /// Static, so it can be called without the singleton instance; it cancels every pending
    /// notification.
    /// </summary>
    public static void DeleteAllLocalNotifications()
    {
        NotificationManager.CancelAll();
    }


}
