using UnityEngine;
using System;

public class AudioSys : MonoSingleton<AudioSys> {

    public float BGMVol
    {
        get {
            return GPlayerPrefs.BGMVol;
        }
        set
        {
            ChangeBGMVol(value);
        }
    }

    public float SEVol
    {
        get {
            return GPlayerPrefs.SEVol;
        }
        set
        {
            ChangeSEVol(value);
        }
    }

    private const string OGG_EXT = ".ogg";
    private const string MP3_EXT = ".mp3";

    private string AUDIO_URL;

    //Sound
    private AudioType mAudiotype = AudioType.UNKNOWN;
    private Transform mVoiceBox = null;
    private Transform mSoundBox = null;
    private string mFileExt;

    public int CurrentBGMID {
        get {
            return mCurrentBGMID;
        }
    }
    private int mCurrentBGMID;

    private WelbeTec.DesignPattern.Observable<float> mSound = new WelbeTec.DesignPattern.Observable<float>();
    private WelbeTec.DesignPattern.Observable<float> BGObseverable = new WelbeTec.DesignPattern.Observable<float>();

    public WelbeTec.DesignPattern.Observable<float> SoundOB
    {
        get
        {
            return mSound;
        }
    }

    public WelbeTec.DesignPattern.Observable<float> BGMusicOB
    {
        get
        {
            return BGObseverable;
        }
    }

    void Awake()
    {
        AUDIO_URL = string.Empty;
#if UNITY_ANDROID
        mFileExt = OGG_EXT;
        mAudiotype = AudioType.OGGVORBIS;
#else
        mFileExt = MP3_EXT;
        mAudiotype = AudioType.MPEG;
#endif

        mVoiceBox = new GameObject("VoiceBox").transform;
        mSoundBox = new GameObject("SoundBox").transform;

        mVoiceBox.parent = gameObject.transform;
        mSoundBox.parent = gameObject.transform;

        ChangeBGMVol(GPlayerPrefs.BGMVol);
        ChangeSEVol(GPlayerPrefs.SEVol);
        
        gameObject.AddComponent<AudioListener>();

        DontDestroyOnLoad(gameObject);
    }

    void PlayMusic(string fileName)
    {
        if (GDefine._LoadType != EDataLoadType.Online)
            fileName += mFileExt;

        MonoSingleton<MusicBox>.Inst.PlayMusic(AUDIO_URL, fileName, mAudiotype);
    }

    private SoundBox CreateSoundBox(int soundID, Action onStop)
    {
        GameObject soundBoxObj = new GameObject(GFunction.GetSoundFileName(soundID));
        if (soundID <= 1000000)
            soundBoxObj.transform.parent = mSoundBox;
        else
            soundBoxObj.transform.parent = mVoiceBox;

        SoundBox soundBox = soundBoxObj.AddComponent<SoundBox>();
        soundBox.PlaySound(AUDIO_URL, soundID, mAudiotype, onStop);

        return soundBox;
    }

    private SoundBox CreateSoundBox(int soundID, float time, float vol, float pitch, Action onStop)
    {
        GameObject soundBoxObj = new GameObject(GFunction.GetSoundFileName(soundID));
        if (soundID <= 1000000)
            soundBoxObj.transform.parent = mSoundBox;
        else
            soundBoxObj.transform.parent = mVoiceBox;

        SoundBox soundBox = soundBoxObj.AddComponent<SoundBox>();
        soundBox.PlaySound(AUDIO_URL, soundID, mAudiotype, time, vol, pitch, onStop);

        return soundBox;
    }

    public void PlayMusic(int bgmID)
    {
        if (bgmID == 0)
        {
            FadeStopMusic();
            return;
        }
        else
            mCurrentBGMID = bgmID;

        string bgmFileName = GFunction.GetBGMFileName(bgmID);

        PlayMusic(bgmFileName);
    }

    public void MuteMusic(bool isMute)
    {
        MonoSingleton<MusicBox>.Inst.Mute(isMute);
    }

    public void StopMusic()
    {
        MonoSingleton<MusicBox>.Inst.StopMusic(AUDIO_URL);
    }

    public void FadeStopMusic()
    {
        MonoSingleton<MusicBox>.Inst.FadeStopMusic();
    }

    public void StopMusicLoad()
    {
        MonoSingleton<MusicBox>.Inst.StopLoadCoroutine();
        StopMusic();
    }

    public int PlayCharSound(ushort npcID, ECharSound soundType, Action onStop = null)
    {
        if (npcID == 0)
        {
            return -1;
        }

        if (npcID > 40000)
        {
            return -1;
        }

        int soundID = npcID * 100 + (int)soundType;
        return PlaySound(soundID, onStop);
    }

    //Sound
    public int PlaySound(int soundID, Action onStop)
    {
        UnityEngine.Assertions.Assert.IsTrue(soundID > 0);

        if (soundID <= 0)
            return -1;

        CreateSoundBox(soundID, onStop);

        return soundID;
    }

    public SoundBox PlaySound(int soundID)
    {
        UnityEngine.Assertions.Assert.IsTrue(soundID > 0);

        if (soundID <= 0)
            return null;

        return CreateSoundBox(soundID, null);
    }

    public SoundBox PlayL2DVoice(int soundID, Action onStop)
    {
        UnityEngine.Assertions.Assert.IsTrue(soundID > 0);
        if (soundID <= 0)
            return null;

        return CreateSoundBox(soundID, onStop);
    }

    public SoundBox PlayL2DVoice(int soundID, float time, float vol, float pitch, Action onStop)
    {
        UnityEngine.Assertions.Assert.IsTrue(soundID > 0);
        if (soundID <= 0)
            return null;

        return CreateSoundBox(soundID, time, vol, pitch, onStop);
    }

    public void StopSound(int soundID)
    {
        GameObject soundObj = GameObjectUtil.FindChildGameObjectByName(gameObject, GFunction.GetSoundFileName(soundID));
        if (soundObj != null)
        {
            SoundBox soundBoxObj = soundObj.GetComponent<SoundBox>();
            if (soundBoxObj != null)
                soundBoxObj.StopSound();
        }
    }

    /// <summary>
    /// It's faster than StopSound(soundID)
    /// </summary>
    public void StopSound(SoundBox soundBox)
    {
        if (soundBox != null)
            soundBox.StopSound();
    }

    public void StopAllSound()
    {
        SoundBox[] audioBoxes = gameObject.GetComponentsInChildren<SoundBox>();
        if (audioBoxes != null)
        {
            if (audioBoxes.Length > 0)
            {
                for (int index = 0; index < audioBoxes.Length; index++)
                    audioBoxes[index].StopSound();
            }
        }
    }

    public void StopAllSoundByID(int soundID)
    {
        string soundFileName = GFunction.GetSoundFileName(soundID);

        SoundBox[] audioBoxes = gameObject.GetComponentsInChildren<SoundBox>();
        if (audioBoxes != null)
        {
            if (audioBoxes.Length > 0)
            {
                for (int index = 0; index < audioBoxes.Length; index++)
                {
                    if (audioBoxes[index].name == soundFileName)
                        audioBoxes[index].StopSound();
                }
            }
        }
    }

    public void PauseAllSound()
    {
        SoundBox[] audioBoxes = gameObject.GetComponentsInChildren<SoundBox>();
        if (audioBoxes != null)
        {
            if (audioBoxes.Length > 0)
            {
                for (int index = 0; index < audioBoxes.Length; index++)
                    audioBoxes[index].Pause();
            }
        }
    }

    public void ResumeAllSound()
    {
        SoundBox[] audioBoxes = gameObject.GetComponentsInChildren<SoundBox>();
        if (audioBoxes != null)
        {
            if (audioBoxes.Length > 0)
            {
                for (int index = 0; index < audioBoxes.Length; index++)
                    audioBoxes[index].Resume();
            }
        }
    }

    public float GetVolume(int soundID)
    {
        if (soundID > 1000000 && SEVol > 0.0f)
        {
            if (MonoSingleton<MusicBox>.IsExist && MonoSingleton<MusicBox>.Inst.IsPlaying() && BGMVol > 0.0f)
            {
                MonoSingleton<MusicBox>.Inst.ChangeVolume(BGMVol / 2.0f);
                return Math.Min(SEVol * 2.0f, 1.0f);
            }
        }

        return SEVol;
    }

    public void ResumeVolume()
    {
        if (mVoiceBox.transform.childCount <= 1)
            MonoSingleton<MusicBox>.Inst.ChangeVolume(BGMVol);
    }

    public bool HasSound(int soundID)
    {
        GameObject soundObj = GameObjectUtil.FindChildGameObjectByName(gameObject, GFunction.GetSoundFileName(soundID));
        if (soundObj != null)
            return true;

        return false;
    }

    private void ChangeBGMVol(float bgmVol)
    {
        if (bgmVol == GPlayerPrefs.BGMVol)
            return;

        if (bgmVol >= 0.0f)
        {
            GPlayerPrefs.SetBGMVol(bgmVol);
            BGMusicOB.Notify(GPlayerPrefs.BGMVol);
        }
    }

    private void ChangeSEVol(float seVol)
    {
        if (seVol == GPlayerPrefs.SEVol)
            return;

        if (seVol >= 0.0f)
        {
            GPlayerPrefs.SetSEVol(seVol);
            SoundOB.Notify(GPlayerPrefs.SEVol);
        }
    }
}
