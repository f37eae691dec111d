/*
 * Debug panel handlers that edit saved player and bear data from input fields. Most handlers parse
 * a field's text, pass it to SaveDataManager, and then refresh the matching GameUIManager display
 * where one exists. ActiveDebugWindow swaps the panel and its open button so that only one of them
 * is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class GameDebugger : Singleton<GameDebugger>
{
    /// <summary>
    /// Each input field below is read by the handler with the matching name.
    /// </summary>
    public GameObject debugWindow;
    public bool isUnSaveExitTime;
    public InputField lastExitTime;
    public GameObject debugOpenButton;
    public InputField friendShipPoints;
    public InputField feelPoints;
    public InputField eatPoints;
    public InputField sleepPoints;

    public InputField totalStarts;
    public InputField pettings;
    public InputField getAttacks;
    public InputField inHospitals;
    public InputField deaths;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Deletes every PlayerPrefs key of the application, with no confirmation.
    /// </summary>
    public void DeleteAllData()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Adds -1 to feel, eat and sleep. Unlike the setters below, it refreshes no display.
    /// </summary>
    public void AllBearParamsClear()
    {
        SaveDataManager.BearData.AddCurrentFeel( -1f );
        SaveDataManager.BearData.AddCurrentEat( -1f );
        SaveDataManager.BearData.AddCurrentSleep( -1f );
    }

    /// <summary>
    /// The parsed number is passed to AddCurrentFeel. float.Parse follows the device culture and
    /// throws on empty or non-numeric text, which leaves both the data and the display unchanged.
    /// SetEat and SetSleep work the same way.
    /// </summary>
    public void SetFeel()
    {
        SaveDataManager.BearData.AddCurrentFeel(float.Parse( feelPoints.text) );
        Singleton<GameUIManager>.Instance.SetFeel();
    }

    public void SetEat()
    {
        SaveDataManager.BearData.AddCurrentEat(float.Parse(eatPoints.text));
        Singleton<GameUIManager>.Instance.SetEat();
    }
    public void SetSleep()
    {
        SaveDataManager.BearData.AddCurrentSleep(float.Parse(sleepPoints.text));
        Singleton<GameUIManager>.Instance.SetSleep();
    }
    /// <summary>
    /// Calls NextStep ten times in a row to move the tutorial forward by ten steps.
    /// </summary>
    public void TutorialFinished()
    {
        for (int i = 0; i < 10; i++)
        {
            TutorialManager.Instance.NextStep();
        }
    }


    /// <summary>
    /// The field holds only a date. A fixed midnight time is appended, and DateTime.Parse throws if
    /// the text is not a recognizable date.
    /// </summary>
    public void SetLastExitTime()
    {
        string dateStr = string.Format("{0} 00:00:00.000",lastExitTime.text );

        Debug.Log("dateStr : " + dateStr);

        var date = System.DateTime.Parse( dateStr );

        // Ticks counts 100-nanosecond intervals since the start of year 1. It is stored as a
        // decimal string under the LastExitTime save key.
        long exitTimeLong = date.Ticks;
        
        PlayerPrefs.SetString(SaveDataManager.SaveKeys.GetKey(SaveDataManager.SaveKeys.eKey.LastExitTime), System.Convert.ToString(exitTimeLong));

        isUnSaveExitTime = true;
    }

    public void ActiveDebugWindow( bool active )
    {
        debugWindow.SetActive(active);
        debugOpenButton.SetActive( ! active);
    }

    /// <summary>
    /// Adds LifeManager.maxLifes to the player's lives, then refreshes the life display.
    /// </summary>
    public void RecoverLives()
    {
        Singleton<LifeManager>.Instance.AddLife(LifeManager.maxLifes);
        Singleton<GameUIManager>.Instance.SetPlayerLife();
    }

    public void AddFriendShip()
    {
        SaveDataManager.BearData.AddCurrentFriendShip(float.Parse(friendShipPoints.text));
        Singleton<GameUIManager>.Instance.SetFriendShip();
    }

    /// <summary>
    /// Adds one aid kit and refreshes the life display.
    /// </summary>
    public void AddAidKit()
    {
        SaveDataManager.PlayerData.AddCurrentAidKit(1);
        Singleton<GameUIManager>.Instance.SetPlayerLife();

    }

    /// <summary>
    /// This and the counter setters below use int.Parse, which throws on empty or non-integer text,
    /// and they refresh no display.
    /// </summary>
    public void SetTotalStarts()
    {
        SaveDataManager.PlayerData.SetCurrentNumberStart(  int.Parse(totalStarts.text) );
    }

    public void SetPettings()
    {
        SaveDataManager.PlayerData.SetCurrentPettingNumber( int.Parse( pettings.text ) );
    }

    public void SetGetAttacks()
    {
        SaveDataManager.PlayerData.SetCurrentGetAttackNumber(int.Parse(getAttacks.text));
    }

    public void SetInHospitals()
    {
        SaveDataManager.PlayerData.SetCurrentInHospitalNumber(int.Parse(inHospitals.text));
    }

    public void SetDeaths()
    {
        SaveDataManager.PlayerData.SetCurrentDeathNumber(int.Parse(deaths.text));
    }

}
