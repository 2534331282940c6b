/*
 * Plays a skill-acquired screen for one character. OpenSkillGet reads the character id and skill
 * index from item data and calls Show, and OnShow then works out the skill id and starts the
 * StartSkillGet coroutine. That coroutine fills the labels, slides in either a Live2D model or a
 * static picture, loads a battle model that dashes in, plays the light and skill effects and can
 * play a voice. Touch input is accepted only once this whole sequence has finished. Child
 * references are cached in OnLoadComplete, which must run before OnShow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_SkillGet : UISingleton<UI_SkillGet>
{
	#region private define
	
	private const string SKILL_EFF = "EF01024";
	private const string LIGHT_EFF = "EF00000";
	private const string LIGHT_BACK_EFF = "EF00000_back";

	private const int SE_GET_SKILL = 422; //スキル獲得時のSE

	/// <summary>
	/// Target local X values for the slide-in tweens; the battle model starts 470 further right (x
	/// 700) and dashes to x 230.
	/// </summary>
	private const int L2D_POS_X = -100;
	private const int BATTLE_CHAR_POS_X = 230;
	private const int CHAR_PIC_POS_X = -100;
	#endregion
	
	#region private member
	
	private GameObject mTouchScreen;

	private GameObject mBattleChar; //スキルを会得したキャラの立ち絵

	private UILabel	mSkillTitleL;
	private UILabel mCharNameL;

	private UITexture mCharPic;

	private UITexture mCharL2D;

	private Camera mLive2DCamera;
	private L2DRender mLive2DRender = null;
	private Transform mLive2DRoot;
	private L2DModel mLive2DModel = null;

	private MecanimController mModelController = null;

	private ParticleSystem mSkillEff;
	private ParticleSystem mLightEff;
	private ParticleSystem mLightBackEff;

	/// <summary>
	/// Gates B_TouchScreen: false while the sequence runs, and cleared again on the first accepted
	/// touch so extra taps cannot close the screen twice.
	/// </summary>
	private bool mIsTouchOk = false;
	/// <summary>
	/// When true, the skill effect starts at 1.3 seconds and the voice step is left out.
	/// </summary>
	private bool mIsSkip = false;
	private bool mIsCharVolPlay = false;

	private ushort mCharId;
	private ushort mCharNpcId;
	private ushort mSkillId;
	/// <summary>
	/// 1 selects the leader skill, 2 or more selects charSkill[index - 2], and 0 leaves mSkillId
	/// unchanged.
	/// </summary>
	private byte mSkillIdx;

	private int mCharSoundID;
	#endregion
	
	#region private function
	private IEnumerator StartSkillGet()
	{
		mIsTouchOk = false;

		SetSkillStr();

		yield return SetCharacterPic();

		yield return SetBattleCharacter();

		PlayLightEff();

		yield return new WaitForSeconds(1);

		PlaySkillEff();

		// Polls once per frame until the particle system stops, so touch stays disabled for the
		// effect's full length.
		while (mSkillEff.isPlaying)
		{
			yield return null;
		}

		if (!mIsSkip)
		{
			PlayCharVol();

			// Released by the PlayCharVol callback, which sets this flag back to false.
			while (mIsCharVolPlay)
			{
				yield return null;
			}
		}

		mIsTouchOk = true;
	}
	
	private IEnumerator SetCharacterPic()
	{
		// Live2D characters are shown as a loaded model under mLive2DRoot; all others use a static
		// texture on mCharPic.
		if ( GFunction.ChkCharacterLive2D(mCharId) )
		{
			var resobj = new ResObj();
			string strPath_Loading = GFunction.GetT2DCharPicName(mCharId);
			//L2D読み込み
			yield return MonoSingleton<RMS>.Inst.LoadEx(strPath_Loading, resobj);

			if (resobj.loadedObj != null)
			{
				//Resobjから instance生成
				var obj = Instantiate(resobj.loadedObj) as GameObject;
				mLive2DModel = obj.GetComponent<L2DModel>();

				yield return mLive2DModel.Load(mLive2DRender, true);
				// Scale is read after Load and written back after reparenting, because setting
				// transform.parent keeps the world transform and would otherwise change
				// localScale.
				Vector3 loadScale = mLive2DModel.transform.localScale;

				//座標とスケール設定
				mLive2DModel.transform.parent = mLive2DRoot;
				mLive2DModel.transform.localScale = loadScale;
				mLive2DModel.transform.localPosition = Vector3.zero;
				mLive2DModel.transform.localRotation = Quaternion.identity;

				GameObjectUtil.SetGobjActive(mLive2DModel.gameObject, true);
			}

			// The loader resource is released whether or not loading succeeded, since only the
			// instantiated copy is kept.
			resobj.DelObj();
			resobj = null;

			Vector3 to1;
			// Only X changes and Y is kept; the root slides over 0.7 seconds, while the static
			// picture below takes 0.3 seconds.
			to1 = new Vector3(L2D_POS_X, mLive2DRoot.localPosition.y);
			DOTweentUtil.LocalMove(mLive2DRoot, to1, 0.7f, DG.Tweening.Ease.Linear);
		}
		else
		{
			yield return GTextureSys.SetTexture(mCharPic, GFunction.GetBigAttackPicture(mCharId));

			Vector3 to2;
			to2 = new Vector3(CHAR_PIC_POS_X, mCharPic.gameObject.transform.localPosition.y);
			DOTweentUtil.LocalMove(mCharPic.gameObject.transform, to2, 0.3f, DG.Tweening.Ease.Linear);
		}
	}

	private IEnumerator SetBattleCharacter()
	{
		// Without a character id or a BattleChar anchor, no battle model is shown.
		if (mCharId <= 0)
		{
			yield break;
		}

		if (null == mBattleChar)
		{
			yield break;
		}

		var battleCharData = GFunction.GetBattleCharData( mCharId );
		ushort weponId = (ushort)battleCharData.wpID; 

		// Only loaded here (a preload: no parent is given); ShowBattleChar places the model.
		yield return MonoSingleton<MMS>.Inst.LoadSimpleModel(mCharId, weponId, null, false, true);

		ShowBattleChar();
	}
	private void ShowBattleChar()
	{
		ushort weponId = 0;
		var battleCharData = GFunction.GetBattleCharData( mCharId );
		weponId = (ushort)battleCharData.wpID;

		// A model for the same character is kept as it is; a model for a different character is
		// destroyed before the new one is made.
		if (null != mModelController)
		{
			if( mModelController.CharID == mCharId )
			{
				return;
			}

			Destroy(mModelController.gameObject);
		}

		// PlayIdle is the load callback, and it is what stores the new controller in
		// mModelController.
		TModelInfo info = new TModelInfo(mCharId, weponId, mBattleChar, PlayIdle);

		MonoSingleton<MMS>.Inst.InitNewInGameModel(info);

		mModelController.PositionLocal = new Vector3(BATTLE_CHAR_POS_X + 470, -140);

		Vector3 pos = new Vector3(BATTLE_CHAR_POS_X, -140);

		// The model dashes from x 700 to x 230 at y -140, and once the dash finishes it plays the
		// Win animation.
		mModelController.Play(ESkillAnimation.Dash, pos, 1, delegate()
		{
			mModelController.Play(ESkillAnimation.Win);
		});
	}

	private void SetSkillStr()
	{
		string skillTitle = string.Empty;
		string charName = string.Empty;

		skillTitle = GFunction.GetSkillIntroNameStr(mSkillId);
		charName = GFunction.GetCharName(mCharId);

		mCharNameL.text = charName;
		// Common string 50194 is appended after the skill's intro name.
		mSkillTitleL.text = skillTitle + GFunction.GetCommStr(50194);
	}
	
	private void PlayLightEff()
	{
		GameObjectUtil.SetGobjActive(mLightBackEff.gameObject, true);
		GameObjectUtil.SetGobjActive(mLightEff.gameObject, true);
		
		mLightBackEff.Play();
		mLightEff.Play();
	}
	
	private void PlaySkillEff()
	{
		// Skipping starts the effect at 1.3 seconds instead of from the start.
		if (mIsSkip)
		{
			mSkillEff.time = 1.3f;
		}
		else
		{
			mSkillEff.time = 0.0f;
		}
		GameObjectUtil.SetGobjActive(mSkillEff.gameObject, true);
		mSkillEff.Play();
		
		MonoSingleton<AudioSys>.Inst.PlaySound(SE_GET_SKILL);
	}
	
	private void PlayCharVol()
	{
		MonoSingleton<AudioSys>.Inst.PlayCharSound(
			mCharNpcId, ECharSound.WinPowerLvUp, () => { mIsCharVolPlay = false; });
	}
	
	private void PlayIdle(MecanimController mecaCtrl)
	{
		// Unity's bool conversion is false for both a null and a destroyed controller.
		if (mecaCtrl)
		{
			mModelController = mecaCtrl;
			mModelController.Play(ESkillAnimation.Idle);
		}
		else
		{
			DLog.Log(this, "Lv5Tutorial, モデルのロードに失敗しました。");
		}
	}

	private void InitEff()
	{
		// All three effects are stopped, but only the skill effect is hidden; PlayLightEff
		// re-activates the light effects.
		mLightEff.Stop();
		mLightBackEff.Stop();
		mSkillEff.Stop();

		GameObjectUtil.SetGobjActive(mSkillEff.gameObject, false);
	}
	
	//タッチスクリーン
	void B_TouchScreen()
	{
		if (!mIsTouchOk)
		{
			return;
		}

		mIsTouchOk = false;
		
		// The map is opened first, and this screen is then closed and destroyed.
		CoroutineManager.StartCoroutineEx(GStageMgr.OpenMapM(true));

		UISingleton<UI_SkillGet>.CloseAndDestroy();
	}
	#endregion
	
	#region MonoBehaviour methods

	protected override void OnLoadComplete()
	{
		mTouchScreen = GameObjectUtil.FindChildGameObjectByName(gameObject, "B_TouchScreen");
		AddBtnEvent(mTouchScreen, "B_TouchScreen");

		mSkillEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(gameObject, "SkillEff");

		mSkillTitleL = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "SkillTitle");
		mCharNameL = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "CharName");

		mCharPic = ComponentUtil.GetChildComponentByName<UITexture>(gameObject, "CharL2D");

		mCharL2D = ComponentUtil.GetChildComponentByName<UITexture>(gameObject, "CharL2D");
		
		mLightEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(gameObject, "LightEff");
		mLightBackEff = ComponentUtil.GetChildComponentByName<ParticleSystem>(gameObject, "LightBackEff");

		mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DCamera").GetComponent<Camera>();
		mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DRoot").transform;
		mBattleChar = GameObjectUtil.FindChildGameObjectByName(gameObject, "BattleChar");

		// The render component is added to the Live2D camera and handed to each model's Load.
		mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
	}
	
	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}

		// Effects are reset each time the screen is shown, so a reopened screen starts clean.
		InitEff();

		TBattleCharData charData = GFunction.GetBattleCharData(mCharId);
		mCharNpcId = (ushort)charData.npcID;

		// For example, an npcID of 12 gives 1205.
		mCharSoundID = mCharNpcId * 100 + 5;

		TBattleCharData skill_data = GFunction.GetBattleCharData( mCharId );
		TSkillUnlock[] charSkill_Data = skill_data.charSkill; 

		TBattleCharData char_data = GFunction.GetBattleCharData( mCharId );
		TSkillUnlock unlock_Data = char_data.leaderSkill; 
		
		// Example: index 1 selects the leader skill and index 3 selects charSkill[1].
		if (mSkillIdx == 1)
		{
			mSkillId = (ushort)unlock_Data.skillID;
		}
		else if (mSkillIdx > 0)
		{
			if (charSkill_Data.Length >= mSkillIdx - 1)
			{
				mSkillId = (ushort)charSkill_Data[mSkillIdx - 2].skillID;
			}
		}

		CoroutineManager.StartCoroutineEx(StartSkillGet());
	}

	#endregion

	#region public function

	public void OpenSkillGet(TCommItemData skillData)
	{		
		// Element 0 holds the character id and element 1 the skill index; each is cast to the
		// narrower field type.
		mCharId = (ushort)skillData.itemPraAy[0];  

		mSkillIdx = (byte)skillData.itemPraAy[1];
		Show(true);
	}

	#endregion
}
