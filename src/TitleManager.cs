/*
 * Title-screen manager. Init copies the saved music and effect mute settings into SoundManager,
 * Start plays the breathing track, and StopBreath halts it.
 */
using UnityEngine;

public class TitleManager : Singleton<TitleManager>, ManagerBase
{
	bool isInitFinished = false;


    public void Init()
	{
        // PlayMusic stops a track at once when isMuteMusic is set, so these flags decide whether
        // the title music is heard.
        SoundManager.isMuteMusic = SaveDataManager.CommonData.GetMusicMute();
        SoundManager.isMuteSE = SaveDataManager.CommonData.GetSoundMute();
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

    private void Start()
    {
        SoundManager.Instance.PlayMusic( SoundManager.Music.Breath);
    }

    public void StopBreath()
    {
        SoundManager.Instance.StopMusic();
    }

    private void Update()
    {
    }

}
