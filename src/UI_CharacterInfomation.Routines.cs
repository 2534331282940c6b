/*
 * Drives the character info screen's asynchronous loading as hand-written enumerator state
 * machines: one loads a 3D skill-preview character and a hidden target model, one loads a Live2D
 * or touch portrait, one loads the background texture, and one wraps the owner's
 * ChangeCharacterCoroutine. Each step yields a load or wait object, the caller resumes it when
 * that finishes, and the next state picks up the result. All of them read the shared static
 * mDataList and mCurrentIdx. Each raises an owner busy flag while working, and on finishing checks
 * a needs-reload flag set meanwhile, starting a new load only when the selection has changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;


public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	/// <summary>
	/// Runs in two steps: state 0 removes the old preview and starts preloading the card and
	/// weapon, and state 1 builds the preview character and then the target model from the same
	/// card and weapon.
	/// </summary>
	private sealed class LoadPreviewCharRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal TCharacterData charData;

		/// <summary>
		/// Comes from the weapon in equipment slot 0 when that index is above -1, otherwise from
		/// the battle data's wpID.
		/// </summary>
		internal ushort weaponId;

		internal TModelInfo modelInfo;

		/// <summary>
		/// 0 before the first step, 1 while waiting on the preload, and -1 once finished or while a
		/// step is running.
		/// </summary>
		internal int state;

		internal object current;

		internal UI_CharacterInfomation owner;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		public bool MoveNext ()
		{
			uint num = (uint)this.state;

			// The state is set to -1 before the switch, so a step that throws leaves the routine
			// finished. Casting -1 to uint gives a value that matches no case, so MoveNext then
			// returns false.
			this.state = -1;
			switch (num) {
			case 0u:
				// An out-of-range index ends the routine before mIsLoadingChar is raised, so
				// nothing needs to be reset.
				if (UI_CharacterInfomation.mDataList.Count <= UI_CharacterInfomation.mCurrentIdx) {
					return false;
				}
				this.owner.mIsLoadingChar = true;

				this.charData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx].Copy ();

				// The old preview is destroyed before DoClearUnusedObj and PartialRelease run, so
				// it is no longer in the scene when they do.
				if (this.owner.mSkillPreviewChar != null) {
					UnityEngine.Object.Destroy (this.owner.mSkillPreviewChar.gameObject);

					this.owner.mSkillPreviewChar = null;
				}
				MonoSingleton<RMS>.Inst.DoClearUnusedObj ();

				MonoSingleton<MMS>.Inst.PartialRelease (true);

				this.weaponId = 0;

				// For example, a slot value of 3 calls FindWeaponByIndex(3) and uses its
				// EquipmentID, while -1 falls back to the character's battle wpID.
				if ((int)this.charData.EquipmentIndex [0] > -1) {
					TWeaponData tWeaponData = GFunction.FindWeaponByIndex ((int)this.charData.EquipmentIndex [0]);

					this.weaponId = (ushort)tWeaponData.EquipmentID;
				} else {
					TBattleCharData tBattleCharData = this.charData.BattleData ();

					this.weaponId = (ushort)tBattleCharData.wpID;
				}
				MonoSingleton<MMS>.Inst.PreLoadAsync ((ushort)this.charData.CardID, this.weaponId);

				// Yielding the wait object lets the caller resume at state 1 only after the
				// preload has finished.
				this.current = MonoSingleton<MMS>.Inst.WaitPreLoadAsync ();

				this.state = 1;
				return true;
			case 1u:
				// The model is placed on the character stand at its stored original position and
				// uses the preview root as its world transform.
				this.modelInfo = new TModelInfo ((ushort)this.charData.CardID, this.weaponId, this.owner.mSkillPreviewCharStand.gameObject, this.owner.mSkillPreviewCharOriginalPos, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, null, null);

				this.modelInfo.mWorldTransform = this.owner.mSkillPreviewRoot.transform;

				this.modelInfo.mSyncSortOrder = true;

				this.owner.mSkillPreviewChar = MonoSingleton<MMS>.Inst.InitNewInGameModel (this.modelInfo);

				if (this.owner.mSkillPreviewChar != null) {
					// Turns the model 180 degrees about Y before it starts the Ready animation.
					this.owner.mSkillPreviewChar.mMoveRelativePoint.localRotation = UnityEngine.Quaternion.Euler (new UnityEngine.Vector3 (0f, 180f, 0f));

					this.owner.mSkillPreviewChar.Play (ESkillAnimation.Ready);
				}
				// The old target is destroyed only here, after the new preview character exists,
				// and is rebuilt from the same card and weapon on the target stand.
				if (this.owner.mSkillPreviewTarget != null) {
					UnityEngine.Object.Destroy (this.owner.mSkillPreviewTarget.gameObject);
				}
				this.modelInfo = new TModelInfo ((ushort)this.charData.CardID, this.weaponId, this.owner.mSkillPreviewTargetStand.gameObject, this.owner.mSkillPreviewTargetOriginalPos, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, null, null);

				this.modelInfo.mWorldTransform = this.owner.mSkillPreviewRoot.transform;

				this.modelInfo.mSyncSortOrder = true;

				this.owner.mSkillPreviewTarget = MonoSingleton<MMS>.Inst.InitNewInGameModel (this.modelInfo);

				if (this.owner.mSkillPreviewTarget != null) {
					// The target gets stand index 7 and stays hidden after creation.
					this.owner.mSkillPreviewTarget.StandPosIdx = 7;

					this.owner.mSkillPreviewTarget.ShowModel (false);
				}
				this.owner.mIsLoadingChar = false;

				// A reload requested during loading runs only if the window is visible, and the
				// flag is cleared before SetCharPreview is called.
				if (this.owner.Visible && this.owner.mIsCharNeedReload) {
					this.owner.mIsCharNeedReload = false;

					this.owner.SetCharPreview ();
				}
				return false;
			}
			return false;
		}

		[DebuggerHidden]
		public void Dispose ()
		{
			this.state = -1;
		}

		[DebuggerHidden]
		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}

	private sealed partial class LoadL2DRoutineBody : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal THometownTalkData talkData;

		/// <summary>
		/// The caller sets this id, and the finishing step compares it against the currently
		/// selected CardID.
		/// </summary>
		internal ushort iCharId;

		internal THometownTalkData talkDataCopy;

		internal ResObj portraitRes;

		internal string picName;

		internal GameObject live2DObject;

		internal Vector3 savedScale;

		internal GameObject touch2DObject;

		internal int state;

		internal object current;

		internal UI_CharacterInfomation owner;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		/// <summary>
		/// Portrait loader: talkDataCopy holds a clone of the talk data, portraitRes holds the loaded resource, and
		/// the state goes 1 after the resource load, 2 after the Live2D load, 3 after the
		/// still-image load.
		/// </summary>
		public bool MoveNext ()
		{
			uint num = (uint)state;

			this.state = -1;
			switch (num) {
			case 0u:
				this.owner.mIsLoading = true;

				this.talkDataCopy = this.talkData.Clone ();

				// Both old portraits are unloaded in coroutines that are started but not awaited,
				// and the owner's references are cleared at once so the new load never touches
				// them.
				if (this.owner.mLive2DModel) {
					this.owner.mLive2DModel.StopVoice ();

					CoroutineManager.StartCoroutineEx (this.owner.mLive2DModel.SafeUnLoadAndDestroy (), false);

					this.owner.mLive2DModel = null;
				}
				if (this.owner.mTouch2DModel) {
					CoroutineManager.StartCoroutineEx (this.owner.mTouch2DModel.SafeUnLoadAndDestroy (), false);

					this.owner.mTouch2DModel = null;
				}
				this.portraitRes = new ResObj ();

				this.picName = GFunction.GetT2DCharPicName (this.talkDataCopy.charId);

				this.current = MonoSingleton<RMS>.Inst.LoadEx (this.picName, this.portraitRes, null, null);

				this.state = 1;
				return true;
			case 1u:
				// In either branch, a null loadedObj breaks straight to the shared cleanup, and no
				// portrait is created.
				if (GFunction.ChkCharacterLive2D (this.talkDataCopy.charId)) {
					if (this.portraitRes.loadedObj != null) {
						this.live2DObject = (UnityEngine.Object.Instantiate (this.portraitRes.loadedObj) as GameObject);

						this.owner.mLive2DModel = this.live2DObject.GetComponent<L2DModel> ();

						this.current = this.owner.mLive2DModel.Load (this.owner.mLive2DRender, true);

						this.state = 2;
						return true;
					}
				} else if (this.portraitRes.loadedObj != null) {
					this.touch2DObject = (UnityEngine.Object.Instantiate (this.portraitRes.loadedObj) as GameObject);

					this.owner.mTouch2DModel = this.touch2DObject.AddComponent<T2DModel> ();

					this.owner.mTouch2DModel.transform.parent = this.owner.mLive2DRoot;

					this.current = this.owner.mTouch2DModel.Load (this.talkDataCopy.charId);

					this.state = 3;
					return true;
				}
				break;
			case 2u:
				// Setting transform.parent keeps the world transform and so changes localScale, so
				// the prefab's local scale is saved first and put back afterwards.
				this.savedScale = this.owner.mLive2DModel.transform.localScale;

				this.owner.mLive2DModel.transform.parent = this.owner.mLive2DRoot;

				this.owner.mLive2DModel.transform.localScale = this.savedScale;

				this.owner.mLive2DModel.transform.localPosition = new UnityEngine.Vector3 (0f, -0.39f, 0f);

				this.owner.mLive2DModel.transform.localRotation = Quaternion.identity;

				GameObjectUtil.SetGobjActive (this.owner.mLive2DModel.gameObject, true);
				break;
			case 3u:
				// The touch portrait gets a fixed scale and offset instead of keeping the prefab's
				// own values.
				this.owner.mTouch2DModel.transform.localScale = new Vector3 (0.00025f, 0.00025f, 0.00025f);

				this.owner.mTouch2DModel.transform.localPosition = new UnityEngine.Vector3 (0f, -0.034f, 0f);

				this.owner.mTouch2DModel.transform.localRotation = Quaternion.identity;

				GameObjectUtil.SetGobjActive (this.owner.mTouch2DModel.gameObject, true);
				break;
			default:
				return false;
			}
			// States 1, 2 and 3 all reach this point through break, so the portrait resource is
			// released whether or not a model was created.
			this.portraitRes.DelObj ();

			this.portraitRes = null;

			UI_CharacterInfomation.EInfoPage eInfoPage = UI_CharacterInfomation.mLastPage;

			// File, Resistance and Intro show the portrait, and Equip and Skill hide it. Any other
			// page leaves the display as it is.
			switch (eInfoPage) {
			case UI_CharacterInfomation.EInfoPage.File:
				this.owner.SetLive2DDisplay (true);
				break;
			case UI_CharacterInfomation.EInfoPage.Resistance:
				this.owner.SetLive2DDisplay (true);
				break;
			case UI_CharacterInfomation.EInfoPage.Equip:
				this.owner.SetLive2DDisplay (false);
				break;
			case UI_CharacterInfomation.EInfoPage.Skill:
				this.owner.SetLive2DDisplay (false);
				break;
			case UI_CharacterInfomation.EInfoPage.Intro:
				this.owner.SetLive2DDisplay (true);
				break;
			}
			this.owner.mIsLoading = false;

			// The pending reload is dropped when the selection still has the same card. For
			// example, if iCharId is 12 and the current CardID is 15, the portrait is hidden and
			// SetCharL2D(15) starts a new load.
			if (this.owner.mIsL2DneedReload) {
				this.owner.mIsL2DneedReload = false;

				TCharacterData tCharacterData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

				if ((ushort)tCharacterData.CardID != this.iCharId) {
					this.owner.SetLive2DDisplay (false);

					TCharacterData currentData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

					this.owner.SetCharL2D ((ushort)currentData.CardID);
				}
			}
			return false;
		}

		[DebuggerHidden]
		public void Dispose ()
		{
			this.state = -1;
		}

		[DebuggerHidden]
		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}

	[CompilerGenerated]
	private sealed class LoadBgRoutineBody : IEnumerator, IDisposable, IEnumerator<object>
	{
		/// <summary>
		/// The character entry is kept so its bornCity can be compared with the current selection
		/// after loading.
		/// </summary>
		internal TCharacterData loadedCharData;

		internal ResObj bgRes;

		internal string bgFileName;

		internal int state;

		internal object current;

		internal UI_CharacterInfomation owner;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		public bool MoveNext ()
		{
			uint num = (uint)this.state;

			this.state = -1;
			switch (num) {
			case 0u:
				// An out-of-range index skips loading and leaves mIsLoadingBg unchanged.
				if (UI_CharacterInfomation.mDataList.Count > UI_CharacterInfomation.mCurrentIdx) {
					this.owner.mIsLoadingBg = true;

					this.loadedCharData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

					this.bgRes = new ResObj ();

					TBattleCharData tBattleCharData = this.loadedCharData.BattleData ();

					this.bgFileName = GFunction.GetBgPicFileName (tBattleCharData.bornCity);

					this.current = MonoSingleton<RMS>.Inst.LoadEx (this.bgFileName, this.bgRes, null, null);

					this.state = 1;
					return true;
				}
				break;
			case 1u:
				if (this.bgRes.loadedObj != null) {
					// The as-cast assigns null when the loaded object is not a Texture.
					this.owner.mBackground.mainTexture = (this.bgRes.loadedObj as UnityEngine.Texture);
				}
				this.bgRes.DelObj ();

				this.bgRes = null;

				this.owner.mIsLoadingBg = false;

				// The flag is cleared even when the city is unchanged. A new load starts only when
				// the birth cities differ, for example loaded city 2 against current city 5.
				if (this.owner.Visible && UI_CharacterInfomation.mDataList.Count > UI_CharacterInfomation.mCurrentIdx && this.owner.mIsBgNeedReload) {
					this.owner.mIsBgNeedReload = false;

					TCharacterData tCharacterData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

					TBattleCharData currentBattleData = tCharacterData.BattleData ();

					TBattleCharData loadedBattleData = this.loadedCharData.BattleData ();

					if (currentBattleData.bornCity != loadedBattleData.bornCity) {
						this.owner.LoadBg ();
					}
				}
				break;
			}
			return false;
		}

		[DebuggerHidden]
		public void Dispose ()
		{
			this.state = -1;
		}

		[DebuggerHidden]
		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}

	[CompilerGenerated]
	private sealed partial class ChangeCharacterRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{

		internal byte dyf;

		internal PacketData dyg;

		internal ushort dyh;

		internal TCharacterData dyi;

		internal TCharacterData dyj;

		internal int state;

		internal object current;

		internal UI_CharacterInfomation owner;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.current;
			}
		}
	}

	// ChangeCharacterRoutine runs the body of ChangeCharacterCoroutine, whose state it holds.
	private sealed partial class ChangeCharacterRoutine
	{
		/// <summary>
		/// The owner's coroutine is created on the first MoveNext, and Current mirrors its Current
		/// after each step.
		/// </summary>
		private IEnumerator body;

		public bool MoveNext ()
		{
			if (this.body == null) {
				this.body = this.owner.ChangeCharacterCoroutine ();
			}
			bool result = this.body.MoveNext ();
			this.current = this.body.Current;
			return result;
		}

		public void Dispose ()
		{
			// Resets only the state and leaves body as it is.
			this.state = -1;
		}

		public void Reset ()
		{
			// Like the other routines, this cannot be restarted, so a new instance is needed for
			// each run.
			throw new NotSupportedException ();
		}
	}
}
