/*
 * Backs the settings panel. It toggles the saved sound, music and notification preferences, tints
 * each toggle button to match, switches the localization language, and opens external links and a
 * prefilled support mail. Each toggle applies the flipped value to its button and to SoundManager,
 * writes it to SaveDataManager, then flips the cached flag. Opening the panel rereads all three
 * flags from save data, so the buttons reflect the stored state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : Singleton<GameUIManager>, ManagerBase
{
    public GameObject settingPanel;
    public GameObject settingBody;
    public Color disableColor;
    public Image musicButton, SEButton, NotificationButton;

    /// <summary>
    /// Cached flags mirroring save data. For se and music, true means muted; for notify, true means
    /// notifications are on.
    /// </summary>
    private bool se;
    private bool music;
    private bool notify;

    private bool isInitFinished = false;

    
    private const string milkTwitterURL = "https://twitter.example/studio_games";
    private const string milkFacebookURL = "https://facebook.example/studio.games";
    private const string milkSupportMail = "support@studio.example";
    
    private const string belneraTwitterURL = "https://twitter.example/artist_account";

    private const string pelnevioAppStoreURL = "https://appstore.example/studio";
    private const string pelnevioGooglePlayURL = "https://play.example/store/apps/developer?id=Studio";

    // アプリページURL
    // 初版リリース時はまだアプリ内に固定で記載
    // 以降の変更に関しては随時アプリを更新 or サーバーに外部ファイルの書き出し
    public const string appPageURL = "http://onelink.example/studio-bear";
    public const string appStoreURL = "https://itunes.example/us/app/studio-bear/id0000000000";
    public const string playStoreURL = "https://play.example/store/apps/details?id=com.studio.bear";
    private const string NEW_LINE_STRING = "\n";
    /// <summary>
    /// Separator line placed above the device details in the support mail body.
    /// </summary>
    private const string CAUTION_STATEMENT = "-----------------------" + NEW_LINE_STRING;

    /// <summary>
    /// Only loads the cached flags; button tints are applied later by SetButtonActive when the
    /// panel opens.
    /// </summary>
    public void Init()
    {
        se = SaveDataManager.CommonData.GetSoundMute();
        music = SaveDataManager.CommonData.GetMusicMute();
        notify = SaveDataManager.CommonData.GetNotify();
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

    public void SetSoundMute()
    {
        // The new value (!se) is applied and saved before the cache flips, so the button, the
        // SoundManager flag and the save data agree afterwards.
        SetSEActive(!se);
        SaveDataManager.CommonData.SetSoundMute(!se);
        se = !se;
    }

    public void SetMusicMute()
    {
        // SetMusicActive runs first so SoundManager.isMuteMusic is already cleared when PlayMusic
        // checks it; otherwise the track would be stopped again at once.
        SetMusicActive(!music);
        SaveDataManager.CommonData.SetMusicMute(!music);
        music = !music;
        if (!music)
        {
            // PlayMusic records currentMusic even while muted, so unmuting resumes the last
            // requested track.
            SoundManager.Instance.PlayMusic(SoundManager.Instance.currentMusic);
        }
        else
        {
            SoundManager.Instance.StopMusic();
        }
    }

    public void SetNotify()
    {
        SetNotifyActive(!notify);
        SaveDataManager.CommonData.SetNotify(!notify);
        notify = !notify;
    }

    private void SetButtonActive()
    {
        se = SaveDataManager.CommonData.GetSoundMute();
        music = SaveDataManager.CommonData.GetMusicMute();
        notify = SaveDataManager.CommonData.GetNotify();
        SetSEActive(se);
        SetMusicActive(music);
        SetNotifyActive(notify);
    }

    /// <summary>
    /// Here true means muted: it greys the button with disableColor and sets SoundManager.isMuteSE.
    /// </summary>
    private void SetSEActive(bool isActive)
    {
        Debug.Log("SE is " + isActive);

        if (isActive)
        {
            SEButton.color = disableColor;
            SoundManager.isMuteSE = true;
        }
        else
        {
            Color changeColor = Color.white;
            ColorUtility.TryParseHtmlString("#009EECFF", out changeColor);
            SEButton.color = changeColor;
            SoundManager.isMuteSE = false;
        }
    }

    /// <summary>
    /// Same pattern as SetSEActive: true greys the button and mutes music in SoundManager.
    /// </summary>
    private void SetMusicActive(bool isActive)
    {
        if (isActive)
        {
            musicButton.color = disableColor;
            SoundManager.isMuteMusic = true;
        }
        else
        {
            Color changeColor = Color.white;
            ColorUtility.TryParseHtmlString("#FF2F5EFF", out changeColor);
            musicButton.color = changeColor;
            SoundManager.isMuteMusic = false;
        }
    }

    /// <summary>
    /// Opposite polarity to the sound toggles: false greys the button, and true shows the active
    /// tint.
    /// </summary>
    private void SetNotifyActive(bool isActive)
    {
        if (!isActive)
        {
            NotificationButton.color = disableColor;
        }
        else
        {
            Color changeColor = Color.white;
            ColorUtility.TryParseHtmlString("#FF9900FF", out changeColor);
            NotificationButton.color = changeColor;
        }
    }

    public void ShowSettingPanel(bool isShow)
    {
        // Touch on the bear is blocked while the panel is open and restored only on the hide path.
        BearManager.isTachable = false;
        settingPanel.gameObject.SetActive(isShow);

        if (isShow)
        {
            SetButtonActive();
            // Scale tweens from zero to the body's current scale over 0.25 seconds, popping the
            // panel in.
            settingBody.transform.DOScale(Vector3.zero, 0.25f).From();
        }
        else
        {
            BearManager.isTachable = true;
        }
    }

    public void OpenSupportTwitter()
    {
        Application.OpenURL(milkTwitterURL);
    }

    public void OpenSupportFacebook()
    {
        Application.OpenURL(milkFacebookURL);
    }

    public void OpenBelneraTwitter()
    {
        Application.OpenURL(belneraTwitterURL);
    }

    /// <summary>
    /// Builds a mailto link. The subject is the localized app name. The body leaves two blank lines
    /// for the user, then a separator, then the device model, OS, app version and system language.
    /// </summary>
    public void OpenMailer()
    {
        string subject = I2.Loc.ScriptLocalization.Get("App Name");
        string device = SystemInfo.deviceModel;
        string body = NEW_LINE_STRING + NEW_LINE_STRING + CAUTION_STATEMENT + NEW_LINE_STRING;
        body += "Device   : " + device + NEW_LINE_STRING;
        body += "OS       : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
        body += "Ver      : " + Application.version + NEW_LINE_STRING;
        body += "Language : " + Application.systemLanguage.ToString() + NEW_LINE_STRING;
        // Both parts are percent-encoded so newlines and spaces survive inside the mailto URI.
        body = Uri.EscapeDataString(body);
        subject = Uri.EscapeDataString(subject);
        Application.OpenURL("mailto:" + milkSupportMail + "?subject=" + subject + "&body=" + body); 
    }

    /// <summary>
    /// Each language setter assigns a fixed code to I2 Localization's current language code.
    /// </summary>
    public void SetLangEn()
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
    }

    public void SetLangJa()
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = "ja";
    }

    public void SetLangZhCn()
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-CN";
    }

    public void SetLangZhTw()
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-TW";
    }

    public void SetLangKo()
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = "ko";
    }

    /// <summary>
    /// Always opens playStoreURL; appStoreURL is never chosen here.
    /// </summary>
    public void Rating()
    {
        string appURL = playStoreURL;

        Application.OpenURL(appURL);
    }

    /// <summary>
    /// Always opens the Google Play developer listing constant, whatever the platform.
    /// </summary>
    public void MoreGames()
    {
        string appURL = pelnevioGooglePlayURL;

        Application.OpenURL(appURL);
    }
}
