/*
 * Debug screen that loads a Live2D character for a hometown's talk data and lets a tester trigger
 * its sensors, motions and expressions. Once loading completes, Initialize finds the camera and
 * root, adds touch and render components, stores the town's talk data (town fixed at 1 by
 * SetUpTestData) and starts a coroutine that instantiates the character and collects its motion
 * and expression names. Update does nothing until that coroutine sets mInitailized. After that, a
 * touch that hits a model sensor logs a random talk line matching that sensor. OnGUI offers the
 * same through buttons and sliders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Live2DSensorEdit : UISingleton<UI_Live2DSensorEdit>
{
	Camera mLive2DCamera;
	L2DRender mLive2DRender;
	Transform mLive2DRoot;
	L2DModel mLive2DModel;
	THometownTalkData mTalkData;
	byte mTownId;

	//-------------------------------------------
	string[] mIdleStrAy;
	string[] mActStrAy;
	string[] mEmoStrAy;
	/// <summary>
	/// Gates Update so touches are not tested before the load coroutine finishes.
	/// </summary>
	bool mInitailized = false;
	L2DTouch mTouch;
	
	//-------------------------------------------

	protected override void OnLoadComplete()
	{
		Initialize();
    }

    protected override void OnShow(bool isShow)
    { 
    }

	void Initialize()
	{
		mLive2DCamera = GameObjectUtil.FindChildGameObjectByName( base.gameObject, "Live2DCamera" ).GetComponent<Camera>();
		mTouch = base.gameObject.AddComponent<L2DTouch>();
		mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
		mLive2DRoot = GameObjectUtil.FindChildGameObjectByName( base.gameObject, "Live2DRootBottom" ).transform;
		// Setting the parent later keeps world scale, which is why the model's local scale is
		// saved and restored under this enlarged root.
		mLive2DRoot.localScale = new Vector3(400.0f, 400.0f, 400.0f);

		// Must run before the lookup below, since it supplies the town id used as the key.
		SetUpTestData();

		if ( GData.mHometownTalkData.ContainsKey( mTownId ) )
		{
			THometownTalkData talkData = GData.mHometownTalkData[mTownId];
			// Keeps a clone rather than the GData entry itself.
			mTalkData = talkData.Clone();
		}

		// The character comes from the talk data's charId, so the lookup above has to run first.
		CoroutineManager.StartCoroutineEx( SetLive2DChar( mTalkData.charId ) );
	}

	IEnumerator SetLive2DChar( ushort iCharId )
	{
		// Removes any earlier model so a reload does not leave two characters under the root.
		if ( mLive2DModel != null )
		{
			Destroy( mLive2DModel.gameObject );
			mLive2DModel = null;
		}

		string _picName = GFunction.GetCharPicName( iCharId );

		ResObj _resL2DObj = new ResObj();
		yield return MonoSingleton<RMS>.Inst.LoadEx( _picName, _resL2DObj );

		if ( _resL2DObj.loadedObj != null )
		{
		   	// Only characters passing the Live2D check are instantiated; otherwise no model is
		   	// built and the name arrays keep their previous values.
		   	if ( GFunction.ChkCharacterLive2D( iCharId ) )
			{
				GameObject resObj = ( Instantiate( _resL2DObj.loadedObj ) as GameObject );
				mLive2DModel = resObj.GetComponent<L2DModel>();

				yield return mLive2DModel.Load( mLive2DRender, true );

				Vector3 _localScale = mLive2DModel.transform.localScale;
				mLive2DModel.transform.parent = mLive2DRoot;
			    mLive2DModel.transform.localScale = _localScale;
		   		mLive2DModel.transform.localPosition = Vector3.zero;
			    mLive2DModel.transform.localRotation = Quaternion.identity;

				//-------------------------------------------
				int _indx;
				// Only the names are kept; the GUI buttons pass them back to PlayMotion and
				// PlayExpression.
				mIdleStrAy = new string[mLive2DModel.mIdleMtnFilesAy.Length];
				for ( _indx = 0 ; _indx < mIdleStrAy.Length ; ++_indx )
				{
					mIdleStrAy[_indx] = mLive2DModel.mIdleMtnFilesAy[_indx].name;
				}

				mActStrAy = new string[mLive2DModel.mMainMtnFilesAy.Length];
				for ( _indx = 0 ; _indx < mActStrAy.Length ; ++_indx )
				{
					mActStrAy[_indx] = mLive2DModel.mMainMtnFilesAy[_indx].name;
				}

				mEmoStrAy = new string[mLive2DModel.mExpFilesAy.Length];
				for ( _indx = 0 ; _indx < mEmoStrAy.Length ; ++_indx )
				{
					mEmoStrAy[_indx] = mLive2DModel.mExpFilesAy[_indx].name;
				}
				//-------------------------------------------
			}
		}

		// Reached whether or not a model was built; from here Update starts processing touches.
		mInitailized = true;
	}

	void OnTouchEvent( int iSensorIdx )
	{
		Debug.Log( GFunction.GetLive2DTalkStr( GetRandomTalkMessage( iSensorIdx ).messageId ) );
	}
	
	TTalkMessage GetRandomTalkMessage( int iSensorIdx ) 
	{
		ushort _wTalkCnd;

		// Sensor indices below 8 map through GConst.WORD_CHECK to a condition value; 8 or more
		// return an empty message.
		if ( iSensorIdx < 8 ) {
			_wTalkCnd = GConst.WORD_CHECK[iSensorIdx];
		}
		else {
			return new TTalkMessage();
		}
		
		List<TTalkMessage> _candidates = new List<TTalkMessage>();
		
		for ( int _idx = 0 ; _idx < mTalkData.messageList.Count ; ++_idx ) {
			if ( THometownTalkData.FindBySensor( mTalkData.messageList[_idx], _wTalkCnd ) )
			{
				_candidates.Add( mTalkData.messageList[_idx] );
			}
		}
		
		// An empty TTalkMessage, not null, is returned, so callers can read messageId directly.
		if ( _candidates.Count == 0 ) {
			return new TTalkMessage();
		}
		
		// The integer Random.Range excludes its upper bound: with 3 candidates it yields 0, 1 or
		// 2.
		int _randomItem = Random.Range( 0, _candidates.Count );
		TTalkMessage _talkMsg = _candidates[_randomItem];
		
		return _talkMsg;
	}

	//-------------------------------------------
	void Update()
	{
		if ( !mInitailized )
		{
			return;
		}

		mTouch.ProcessTouches();

		// Only a touch that began this frame is tested, so holding a finger does not repeat the
		// event.
		if ( mTouch.mCurrentTouch.touchBegan )
		{
			int _outIndx = 0;
			// Reports whether the screen point hit a sensor and which index, which then goes
			// through the same random lookup the GUI buttons use.
			if ( mLive2DModel.GetTouchIndex( mLive2DCamera, mTouch.mCurrentTouch.pos.x, mTouch.mCurrentTouch.pos.y, out _outIndx ) )
			{
				OnTouchEvent( _outIndx );
			}
		}
	}

	void SetUpTestData()
	{
		mTownId = 1;
	}
	
	void OnGUI()
	{
		// Draws nothing until a model exists, since every column below uses it.
		if ( mLive2DModel == null )
		{
			return;
		}

		GUILayout.BeginHorizontal();
		{
			GUILayout.BeginVertical();
			{
				int _sensorIdx;
				// Eight buttons, matching the eight sensor indices GetRandomTalkMessage accepts.
				for ( _sensorIdx = 0 ; _sensorIdx < 8 ; ++_sensorIdx )
				{
					if ( GUILayout.Button( "TalkStrAy" + _sensorIdx ) )
					{
						TTalkMessage _id = GetRandomTalkMessage( _sensorIdx );
						Debug.Log( GFunction.GetLive2DTalkStr( _id.messageId ) );
					}
				}
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			{
				if ( mIdleStrAy != null )
				{
					int _index;
					for ( _index = 0 ; _index < mIdleStrAy.Length ; ++_index )
					{
						if ( GUILayout.Button( mIdleStrAy[_index] ) )
						{
							// Idle motions pass 2000 and main motions 1000 as PlayMotion's second
							// argument.
							mLive2DModel.PlayMotion( mIdleStrAy[_index], 2000 );
						}
					}
				}
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			{
				if ( mActStrAy != null )
				{
					int _index;
					for ( _index = 0 ; _index < mActStrAy.Length ; ++_index )
					{
						if ( GUILayout.Button( mActStrAy[_index] ) )
						{
							mLive2DModel.PlayMotion( mActStrAy[_index], 1000 );
						}
					}
				}
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			{
				if ( mEmoStrAy != null )
				{
					int _index;
					for ( _index = 0 ; _index < mEmoStrAy.Length ; ++_index )
					{
						if ( GUILayout.Button( mEmoStrAy[_index] ) )
						{
							mLive2DModel.PlayExpression( mEmoStrAy[_index] );
						}
					}
				}

				GUILayout.BeginHorizontal();
				GUILayout.Label( "", GUILayout.MaxWidth( 5.0f ) );
				// The slider result is written back every frame, so the model's blush follows it
				// within 0 to 1.
				mLive2DModel.BlushVal = GUILayout.HorizontalSlider( mLive2DModel.BlushVal, 0.0f, 1.0f );
				GUILayout.Label( "Blush", GUILayout.MaxWidth( 5.0f ) );
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label( "EyeLight", GUILayout.MaxWidth( 5.0f ) );
				// Eye light runs from -1 to 0, unlike the blush range.
				mLive2DModel.EyeLightVal = GUILayout.HorizontalSlider( mLive2DModel.EyeLightVal, -1.0f, 0.0f );
				GUILayout.Label( "", GUILayout.MaxWidth( 5.0f ) );
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
	}
}
