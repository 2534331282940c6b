/*
 * A single-use player object: Awake adds an AudioSource, subscribes to the AudioSys volume stream
 * and keeps the object across scene loads. PlaySound stores the sound ID and stop callback, then
 * loads the clip from the preload cache, from RMS asynchronously, or from a URL via a coroutine,
 * and each path ends in PlayLoadedSound. Update watches the AudioSource and calls StopSound, which
 * runs the callback, unsubscribes, stops playback and destroys the GameObject. Observed volume is
 * multiplied by FadeFactor.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using WelbeTec.DesignPattern;

/// <summary>
/// BGM、SEを鳴らすクラス
/// ワンショット利用を想定
/// </summary>
public class SoundBox : MonoBehaviour
{
	AudioSource mSound;
	bool mIsPlaying;
	bool mIsPause;
	float mVol;
	float mFadeFactor;
	int mSoundID;
	System.Action mOnStop;
	Observer<float> mObserver = new Observer<float>();

	public float FadeFactor 
	{
		get {
			return mFadeFactor;
		}

		set {
			mFadeFactor = value;
			// Only applied while playing; OnNext applies the factor regardless.
			if( mIsPlaying ) mSound.volume = mVol * mFadeFactor;
		}
	}

	void Awake()
	{
		mSound = this.gameObject.AddComponent<AudioSource>();
		Subscribe( MonoSingleton<AudioSys>.Inst );
		DontDestroyOnLoad( this.gameObject );
	}

	void Update()
	{
		// Stops when the clip has ended without being paused, or when volume reaches zero even
		// while paused, so fading to 0 ends and destroys the player.
		if( mIsPlaying &&
			( ! mSound.isPlaying && ! mIsPause
			|| mSound.volume <= 0.0f ) )
		{
			StopSound();
		}
	}

	//	URLのサウンドを読み込む
	IEnumerator WebLoadSound(string seName,AudioType type)
	{
		using (WWW www = new WWW(seName))
		{
			yield return www;
			// The web path always plays from time 0 at base volume and pitch, even when the longer
			// PlaySound overload was given other values.
			PlayLoadedSound( www.GetAudioClip( false, false, type ), 
							 0.0f, 
							 1.0f, 
							 1.0f );
		}
	}
	
	//	ローカルのサウンドを読み込む
	void LocalLoadSound( string soundName,
						 float time = 0.0f, 
						 float vol = 1.0f,
						 float pitch = 1.0f )
	{
		//	PreLoad済みであれば利用
			if( RMSPreLoadMgr.GetResObj( soundName ) != null )
			{
				PlayLoadedSound( RMSPreLoadMgr.GetResObj( soundName ), 
								time, 
								vol, 
								pitch );
			}
			else
			{
				//	未読込であれば読込んで利用
				MonoSingleton<RMS>.Inst.LoadEx( soundName , (resObj) => { PlayLoadedSound( resObj, time, vol, pitch ); }  );
			}
	}

	void PlayLoadedSound( Object resObj, 
						  float time = 0.0f, 
						  float vol = 1.0f,
						  float pitch = 1.0f )
	{
		// A clip arriving while paused is dropped and mIsPlaying stays false, so Update never
		// stops it.
		if(  mSound!= null && !mIsPause )
		{
			//	AudioSource設定後再生する
				mSound.clip		= (AudioClip)resObj;

				// Final volume is the AudioSys volume for this ID times vol, e.g. 0.8 × 0.5 = 0.4.
				mSound.volume	=	MonoSingleton<AudioSys>.Inst.GetVolume( mSoundID ) * vol;
				mSound.pitch	=	pitch;

			//	再生開始
				if( mSound.enabled )
				{
					mSound.time		= time;
					mSound.Play();
				}

				// Set even when the source is disabled; then Update sees it not playing and stops
				// it next frame.
				mIsPlaying = true;
		}
	}
	
	public void PlaySound( string url, int soundID, AudioType type, System.Action onStop = null )
	{
		string seName = GFunction.GetSoundFileName( soundID );

			mSoundID = soundID;
			mOnStop = onStop;

		//	URLか、ローカルかで読み分ける
			if( url == string.Empty )
			{
				LocalLoadSound( seName );
			}
			else
			{
				StartCoroutine( WebLoadSound( url + seName, type ) );
			}
	}
	
	public void PlaySound( string url, int soundID, AudioType type, float time, float vol, float pitch, System.Action onStop = null )
	{
		string seName = GFunction.GetSoundFileName( soundID );

			mSoundID = soundID;
			mOnStop = onStop;

		//	URLか、ローカルかで読み分ける
			if( url == string.Empty )
			{
				LocalLoadSound( seName, time, vol, pitch );
			}else{
				StartCoroutine( WebLoadSound( url + seName, type ) );
			}
	}
	
	//	BGMを指定した時間でフェードする
	public void Fade( float endValue, float fTime )
	{
		DOTweentUtil.FadeVolume( this , endValue , fTime, 0f, Ease.Linear, null);
	}

	public void Mute( bool flag )
	{
		mSound.mute = flag;
	}

	public void Pause()
	{
		mIsPause = true;
		mSound.Pause();
	}

	public void Resume()
	{
		mIsPause = false;
		mSound.Play();
	}

	public void Loop( bool flag )
	{
		mSound.loop = flag;
	}

	public void StopSound()
	{
		mIsPlaying = false;

		if( mOnStop != null )
		{
			mOnStop();
		}
		
		Unsubscribe();

		mSound.Stop();
		mSound.clip = null;

		// Sound IDs above 1000000 ask AudioSys to restore its volume when stopped.
		if( mSoundID > 1000000 )
			MonoSingleton<AudioSys>.Inst.ResumeVolume();
		
		// Destroying the GameObject makes each SoundBox usable for one sound only.
		Destroy( this.gameObject );
	}

	//	現在出力ボリューム取得実装
	public float GetCurrentVolume()
	{
		float[] samples = new float[256];
		float lvl = 0.0f;
		float i = 0.0f;
		float[] outdata = samples;
		int n = 0;

		if ( mSound != null )
		{
			if( mSound.isPlaying )
			{
				mSound.GetOutputData( samples, 0 );
				
				while ( n < outdata.Length )
				{
					i = outdata[n];
					lvl += Mathf.Abs(i);
					n++;
				}
				
				// Mean absolute amplitude of 256 output samples from channel 0.
				return lvl / 256.0f;
			}
		}

		return 0.0f;
	}

	void OnNext( float oValue )
	{
		mVol = oValue;
		mSound.volume = mVol * mFadeFactor;
	}
	
	//--------------------------------
	// メソッド:AudioSysを購読する
	//--------------------------------
	public void Subscribe( AudioSys audiosys )
	{
		mObserver.Subscribe( audiosys.SoundOB, OnNext );
	}	

	//--------------------------------
	// メソッド:AudioSysを購読解除
	//--------------------------------
	public void Unsubscribe()
	{
		mObserver.Unsubscribe();
	}
	
}
