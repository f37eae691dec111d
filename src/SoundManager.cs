/*
 * Plays the game's music, sound effects and environment sounds through per-item AudioSource arrays
 * indexed by enum value. It also fades the whole mix by moving between two AudioMixer snapshots.
 * Static mute flags, set by the settings and title code, are checked on play, so a muted request
 * is either skipped or stopped right after it starts. Awake keeps this object across scene loads,
 * or destroys it when another tagged SoundManager already exists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;


public class SoundManager : MonoBehaviour
{
    // 効果音・音楽はこの中から指定

    //効果音一覧
    public enum SE
    {
        /// <summary>
        /// Values index SESources, which Max (30) sizes, so a new effect must go before Max.
        /// </summary>
        Attack,
        Growl,
        Eat,
        GetAttack,
        Shocked,
        GameOver,
        Breath,
        Pet,
        Sleep,
        Bark,
        Heal,
        Complete,
        FriendShipCollect,
        Error,
        Sofa,
        Bed,
        Curtain,
        Button,
        Close,
        SingleType,
        TypeEnd,
        Stamp,
        Floor,
        CameraShutter,
        Guard,
        Shield,
        Piano,
        Horn,
        Clapping,
        Warning,
        Max,
    }

    //音楽一覧
    public enum Music
    {
        Game,
        Hospital,
        Sleep,
        Circus,
        Breath,
        Max,
        /// <summary>
        /// Null sits after Max, so PlayMusic rejects it through its range check.
        /// </summary>
        Null,
    }

    /// <summary>
    /// Max is 1, so None (index 0) is the only environment sound that PlayEnv or StopEnv accepts
    /// individually.
    /// </summary>
    public enum Env
    {
        None,
        Max,
    }

    /// <summary>
    /// インスタンス作製
    /// </summary>
    /// <value>The instance.</value>
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (SoundManager)FindObjectOfType(typeof(SoundManager));

                if (instance == null)
                {
                    Debug.LogError("SoundManager Instance Error");
                }
            }

            return instance;
        }
    }


    /// <summary>
    /// Backing field for Instance, found lazily with FindObjectOfType and then cached.
    /// </summary>
    protected static SoundManager instance;

    /// <summary>
    /// 音楽を流す時のAudioSource
    /// </summary>
    public AudioSource[] MusicSource = new AudioSource[(int)Music.Max];

    /// <summary>
    /// 効果音を流す時のAudioSource
    /// </summary>

    public AudioSource[] SESources = new AudioSource[(int)SE.Max];

    public bool isMusicPlaying;
    public bool isSEPlaying;

    public AudioMixer Mixer;
    public AudioMixerSnapshot GameSnapshot;
    public AudioMixerSnapshot NoSoundSnapshot;

    public static bool isMuteMusic;
    public static bool isMuteSE;
    public static bool isMuteEnv = false;

    public Music currentMusic;

    public AudioSource[] EnvSource = new AudioSource[(int)Env.Max];

    //環境音を鳴らす
    public void PlayEnv(Env envName)
    {

        // Out-of-range values are ignored, and an already-playing source is left alone rather than
        // restarted.
        if ((int)envName < 0 || (int)envName >= (int)Env.Max)
        {
            return;
        }

        if (EnvSource[(int)envName].isPlaying)
        {
            return;
        }

        EnvSource[(int)envName].Play();

        // When muted, the source is stopped right after Play.
        if (isMuteEnv)
        {
            StopEnv(envName);
        }
    }

    //環境音をストップ
    public void StopEnv(Env envName)
    {
        // An out-of-range value acts as stop-all, skipping null entries.
        if ((int)envName < 0 || (int)envName >= (int)Env.Max)
        {
            foreach (AudioSource es in EnvSource)
                if (es != null)
                {
                    es.Stop();
                }
            return;
        }
        if (EnvSource[(int)envName].isPlaying)
            EnvSource[(int)envName].Stop();
    }

    /// <summary>
    /// 指定した音楽を鳴らす
    /// </summary>
    /// <param name="musicName">指定する音楽名</param>
    public void PlayMusic(Music musicName)
    {
        if ((int)musicName < 0 || (int)musicName >= (int)Music.Max)
        {
            return;
        }

        if (MusicSource[(int)musicName].isPlaying)
        {
            return;
        }

        MusicSource[(int)musicName].Play();
        // 再生した音楽をセットしておく
        currentMusic = musicName;

        // currentMusic is already recorded, so a muted request still remembers the track for
        // SetMusicMute to resume. StopMusic then halts every music source, not only this one.
        if (isMuteMusic)
        {
            StopMusic();
        }
    }

    /// <summary>
    /// 音楽を一時停止する
    /// </summary>
    public void PauseMusic()
    {
        // Pauses every music source; PlayPausedMusic resumes them unless music is muted.
        foreach (AudioSource ms in MusicSource)
            ms.Pause();
    }

    /// <summary>
    /// 音楽を再開する
    /// </summary>
    public void PlayPausedMusic()
    {
        if (isMuteMusic)
        {
            return;
        }

        foreach (AudioSource ms in MusicSource)
            ms.UnPause();
    }

    /// <summary>
    /// 音楽をストップする
    /// </summary>
    public void StopMusic()
    {
        foreach (AudioSource ms in MusicSource)
            ms.Stop();
    }

    /// <summary>
    /// 効果音を鳴らす
    /// </summary>
    /// <param name="seName">指定する効果音名前</param>
    public void PlaySE(SE seName)
    {
        if (isMuteSE)
            return;

        if ((int)seName < 0 || (int)seName >= (int)SE.Max)
        {
            return;
        }

        // Each effect has a single AudioSource, so playing an effect that is already sounding
        // restarts it.
        SESources[(int)seName].Play();

    }

    /// <summary>
    /// 効果音を止める
    /// </summary>
    /// <param name="seName">止める効果音の名前</param>
    public void StopSE(SE seName)
    {
        // Passing SE.Max (30) or any other out-of-range value stops all effect sources.
        if ((int)seName < 0 || (int)seName >= (int)SE.Max)
        {
            foreach (AudioSource ss in SESources)
                ss.Stop();
        }
        else
        {
            SESources[(int)seName].Stop();
        }
    }

    /// <summary>
    /// SE 再生確認
    /// </summary>
    /// <returns></returns>
    public bool IsSEPlaying()
    {
        bool isPlay = false;

        // Returns true as soon as any effect source is playing, and false for an empty array.
        foreach (AudioSource ss in SESources)
        {
            if (ss.isPlaying)
            {
                isPlay = true;
                break;
            }
        }
        return isPlay;
    }

    public void FadeOut()
    {
        // Weights 0 and 1 move the mixer fully onto NoSoundSnapshot over one second; FadeIn
        // reverses the weights.
        AudioMixerSnapshot[] snapshots = { GameSnapshot, NoSoundSnapshot };
        float[] Weight = { 0f, 1f };
        Mixer.TransitionToSnapshots(snapshots, Weight, 1f);
    }

    public void FadeIn()
    {
        AudioMixerSnapshot[] snapshots = { GameSnapshot, NoSoundSnapshot };
        float[] Weight = { 1f, 0f };
        Mixer.TransitionToSnapshots(snapshots, Weight, 1f);
    }

    public IEnumerator PlaySEDelay(SE seName, float delayTime)
    {
        // Mute is checked before the wait and again inside PlaySE, so muting during the delay also
        // suppresses the effect.
        if (isMuteSE)
            yield break;
        yield return new WaitForSeconds(delayTime);
        PlaySE(seName);
    }

    private void Awake()
    {
        // The tag search includes this object, so a length above 1 means another SoundManager
        // already exists.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");

        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }

    private void Update()
    {
    }
}


/// <summary>
/// 音量調整する際の各項目の値を保管するクラス
/// </summary>
[System.Serializable]
public class SoundVolume
{
    public bool Mute = false;
    public float BGM = 1.0f;
    public float Music = 1.0f;
    public float Voice = 1.0f;
    public float SE = 1.0f;

    /// <summary>
    /// Resets every field to the same defaults as the field initializers: full volume and unmuted.
    /// </summary>
    public void Init()
    {
        BGM = 1.0f;
        Music = 1.0f;
        Voice = 1.0f;
        SE = 1.0f;
        Mute = false;
    }
}
