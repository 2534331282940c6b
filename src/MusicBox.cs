/*
 * Plays one background track through an AudioSource added to this object, which is parented under
 * the AudioSys object. A track loads by coroutine from a URL or a local path. It plays at the
 * volume last pushed by the AudioSys background-music observable, which OnNext stores and tweens
 * toward. Update restarts any assigned clip that has stopped, so StopMusic clearing the clip is
 * what ends playback. Volume changes run through a single DOTween tween, and FadeStopMusic eases
 * the volume down before stopping.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using WelbeTec.DesignPattern;

public class MusicBox : MonoSingleton<MusicBox>
{
    AudioSource mBGMusic;
    float mVol;
    Tween mVolTween;
    CoroutineManager.CoroutineEx mPlayCoroutine;
    Coroutine mFadeCoroutine;
    
    Observer<float> mObserver = new Observer<float>();

    void Awake()
    {
        mBGMusic = gameObject.AddComponent<AudioSource>();
        gameObject.transform.parent = AudioSys.Inst.gameObject.transform;

        // Until the observable delivers a value, mVol stays 0 and a loaded track plays silently.
        Subscribe(AudioSys.Inst);
    }

    void Update()
    {
        // This restarts an ended clip even after Loop(false), so a track only stays silent once
        // StopMusic has cleared its clip.
        if (mBGMusic.clip != null && !mBGMusic.isPlaying)
        {
            mBGMusic.Play();
        }
    }
    IEnumerator WebLoadBGMusic(string fileName, AudioType type)
    {
        WWW lWwwObj = new WWW(fileName);
        yield return lWwwObj;

        // Both load paths apply the subscribed volume, since StopMusic leaves the source at 0.
        mBGMusic.volume = mVol;
        mBGMusic.clip = lWwwObj.GetAudioClip(false, false, type);
        mBGMusic.Play();
        mPlayCoroutine = null;
    }

    IEnumerator LocalLoadBGMusic(string fileName, AudioType audioType)
    {
        WWW lWwwObj = new WWW("file://" + fileName);
        yield return lWwwObj;

        mBGMusic.volume = mVol;
        mBGMusic.clip = lWwwObj.GetAudioClip(false, false, audioType);
        mBGMusic.Play();
        mPlayCoroutine = null;
    }

    IEnumerator FadeStop()
    {
        // Each frame moves the volume a deltaTime fraction toward 0, so 1.0 at deltaTime 0.02
        // becomes 0.98. Below 0.1 it stops outright, since Lerp only approaches 0.
        while (mBGMusic.volume > 0.1f)
        {
            mBGMusic.volume = Mathf.Lerp(mBGMusic.volume, 0, Time.deltaTime);
            yield return 0;
        }

        StopMusic(string.Empty);
    }

    public void PlayMusic(string urlPath, string fileName, AudioType type)
    {
        // This compares by clip name, so a loaded track is not reloaded even if it is muted.
        if (IsMusicPlaying(fileName))
        {
            return;
        }

        // A running fade would otherwise stop and clear the newly loaded clip.
        if (mFadeCoroutine != null)
        {
            StopCoroutine(mFadeCoroutine);
            mFadeCoroutine = null;
        }

        if (urlPath != string.Empty) // 웹에서 로드
        {
            mPlayCoroutine = CoroutineManager.StartCoroutineEx(WebLoadBGMusic(urlPath + fileName, type));
        }
        else // 로컬에서 로드
        {
            mPlayCoroutine = CoroutineManager.StartCoroutineEx(LocalLoadBGMusic(fileName, type));
        }

    }
    
    /// <summary>
    /// 음소거
    /// </summary>
    /// <param name="isMute">true(음소거), false(음소거 취소)</param>
    public void Mute(bool isMute)
    {
        mBGMusic.mute = isMute;
    }
    
    /// <summary>
    /// Loop 로직 설정
    /// </summary>
    /// <param name="isLoop">true(반복), false(반복취소)</param>
    public void Loop(bool isLoop)
    {
        mBGMusic.loop = isLoop;
    }
    
    /// <summary>
    /// 배경음악 재생을 위해 실행하는 코루틴 실행을 중지
    /// </summary>
    public void StopLoadCoroutine()
    {
        if (mPlayCoroutine != null)
        {
            CoroutineManager.StopCustomCoroutineEx(mPlayCoroutine); 
            mPlayCoroutine = null;
        }
    }
    
    /// <summary>
    /// 배경음악 중지
    /// </summary>
    public void StopMusic(string urlPath)
    {
        mBGMusic.Stop();
        mBGMusic.volume = 0;
        mBGMusic.clip = null;
    }
    
    /// <summary>
    /// 실행 유무
    /// 
    /// true : 플레이중
    /// flase : 미재생중
    /// </summary>
    public bool IsPlaying()
    {
        return mBGMusic != null && mBGMusic.isPlaying ? true : false;
    }

    public bool IsMusicPlaying(string fileName)
    {
        if(mBGMusic.clip == null)
        {
            return false;
        }
        if (mBGMusic.clip.name == fileName)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// BGM 볼륨 조절
    /// </summary>
    public void ChangeVolume(float aValue)
    {
        // Equal volume needs no tween. Otherwise the old tween is killed without jumping to its
        // end, so the new 0.5 s tween starts from the current volume.
        if (mBGMusic.volume == aValue)
        {
            return;
        }

        if (mVolTween != null)
        {
            mVolTween.Kill(false);
        }

        mVolTween = DOTween.To(() => mBGMusic.volume, x => mBGMusic.volume = x, aValue, 0.5f).OnComplete(ChangeVolumeEnd);
    }

    public void ChangeVolumeEnd()
    {
        mVolTween = null;
    }

    public void FadeStopMusic()
    {
        mFadeCoroutine = StartCoroutine(FadeStop());
    }

    void OnNext(float oValue)
    {
        mVol = oValue;
        ChangeVolume(mVol);
    }

    public void Subscribe(AudioSys audiosys)
    {
        mObserver.Subscribe(audiosys.BGMusicOB, OnNext);
    }

    public void Unsubscribe()
    {
        mObserver.Unsubscribe();
    }
}
