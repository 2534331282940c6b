using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;


public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	/// <summary>
	/// Coroutine that rebuilds the skill-preview pair: a caster model and a hidden target model,
	/// both with the weapon from equipment slot 0 or, when that slot holds a negative index, the
	/// weapon from the character's battle data.
	/// </summary>
	private sealed class kb : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal TCharacterData charData;

		internal ushort weaponId;

		internal TModelInfo modelInfo;

		internal int state;

		internal object current;

		internal UI_CharacterInfomation dyc;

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
				// An out-of-range current index ends the routine before mIsLoadingChar is set, so
				// no flag is left raised.
				if (UI_CharacterInfomation.mDataList.Count <= UI_CharacterInfomation.mCurrentIdx) {
					return false;
				}
				this.dyc.mIsLoadingChar = true;

				// A copy is taken so that later edits to the list entry do not change the card or
				// weapon used after the wait.
				this.charData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx].Copy ();

				if (this.dyc.mSkillPreviewChar != null) {
					UnityEngine.Object.Destroy (this.dyc.mSkillPreviewChar.gameObject);

					this.dyc.mSkillPreviewChar = null;
				}
				// The old preview model is destroyed before the unused-object sweep and partial
				// release, so its resources can be freed before the next preload.
				MonoSingleton<RMS>.Inst.DoClearUnusedObj ();

				MonoSingleton<MMS>.Inst.PartialRelease (true);

				this.weaponId = 0;

				if ((int)this.charData.EquipmentIndex [0] > -1) {
					TWeaponData tWeaponData = GFunction.FindWeaponByIndex ((int)this.charData.EquipmentIndex [0]);

					this.weaponId = (ushort)tWeaponData.EquipmentID;
				} else {
					TBattleCharData tBattleCharData = this.charData.BattleData ();

					this.weaponId = (ushort)tBattleCharData.wpID;
				}
				MonoSingleton<MMS>.Inst.PreLoadAsync ((ushort)this.charData.CardID, this.weaponId);

				// Resumes at state 1 once the preload for this card and weapon has finished.
				this.current = MonoSingleton<MMS>.Inst.WaitPreLoadAsync ();

				this.state = 1;
				return true;
			case 1u:
				this.modelInfo = new TModelInfo ((ushort)this.charData.CardID, this.weaponId, this.dyc.mSkillPreviewCharStand.gameObject, this.dyc.mSkillPreviewCharOriginalPos, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, null, null);

				this.modelInfo.mWorldTransform = this.dyc.mSkillPreviewRoot.transform;

				this.modelInfo.mSyncSortOrder = true;

				this.dyc.mSkillPreviewChar = MonoSingleton<MMS>.Inst.InitNewInGameModel (this.modelInfo);

				if (this.dyc.mSkillPreviewChar != null) {
					// Turns the caster by 180 degrees about the vertical axis so it faces the
					// opposite way from its default.
					this.dyc.mSkillPreviewChar.mMoveRelativePoint.localRotation = UnityEngine.Quaternion.Euler (new UnityEngine.Vector3 (0f, 180f, 0f));

					this.dyc.mSkillPreviewChar.Play (ESkillAnimation.Ready);
				}
				if (this.dyc.mSkillPreviewTarget != null) {
					UnityEngine.Object.Destroy (this.dyc.mSkillPreviewTarget.gameObject);
				}
				this.modelInfo = new TModelInfo ((ushort)this.charData.CardID, this.weaponId, this.dyc.mSkillPreviewTargetStand.gameObject, this.dyc.mSkillPreviewTargetOriginalPos, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, null, null);

				this.modelInfo.mWorldTransform = this.dyc.mSkillPreviewRoot.transform;

				this.modelInfo.mSyncSortOrder = true;

				this.dyc.mSkillPreviewTarget = MonoSingleton<MMS>.Inst.InitNewInGameModel (this.modelInfo);

				if (this.dyc.mSkillPreviewTarget != null) {
					// The target is kept hidden; it only fills stand position 7 for the preview.
					this.dyc.mSkillPreviewTarget.StandPosIdx = 7;

					this.dyc.mSkillPreviewTarget.ShowModel (false);
				}
				// The flag is cleared before the reload check so that SetCharPreview can start a
				// fresh load.
				this.dyc.mIsLoadingChar = false;

				// A selection change during loading only raises mIsCharNeedReload; the reload
				// happens here, and only while the screen is visible.
				if (this.dyc.Visible && this.dyc.mIsCharNeedReload) {
					this.dyc.mIsCharNeedReload = false;

					this.dyc.SetCharPreview ();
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

	private sealed partial class jz : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal THometownTalkData talkData;

		internal ushort iCharId;

		internal THometownTalkData dxc;

		internal ResObj dxd;

		internal string dxe;

		internal GameObject dxf;

		internal Vector3 dxg;

		internal GameObject dxh;

		internal int dxi;

		internal object dxj;

		internal UI_CharacterInfomation dxm;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.dxj;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.dxj;
			}
		}

		/// <summary>
		/// Portrait loader: dxc holds a clone of the talk data, dxd holds the loaded resource, and
		/// the state goes 1 after the resource load, 2 after the Live2D load, 3 after the
		/// still-image load.
		/// </summary>
		public bool MoveNext ()
		{
			uint num = (uint)dxi;

			this.dxi = -1;
			switch (num) {
			case 0u:
				this.dxm.mIsLoading = true;

				this.dxc = this.talkData.Clone ();

				// Both old portraits are released before loading, so at most one of the two kinds
				// is shown.
				if (this.dxm.mLive2DModel) {
					this.dxm.mLive2DModel.StopVoice ();

					CoroutineManager.StartCoroutineEx (this.dxm.mLive2DModel.SafeUnLoadAndDestroy (), false);

					this.dxm.mLive2DModel = null;
				}
				if (this.dxm.mTouch2DModel) {
					CoroutineManager.StartCoroutineEx (this.dxm.mTouch2DModel.SafeUnLoadAndDestroy (), false);

					this.dxm.mTouch2DModel = null;
				}
				this.dxd = new ResObj ();

				this.dxe = GFunction.GetT2DCharPicName (this.dxc.charId);

				this.dxj = MonoSingleton<RMS>.Inst.LoadEx (this.dxe, this.dxd, null, null);

				this.dxi = 1;
				return true;
			case 1u:
				// If the resource did not load, control falls through with no model, but the
				// loading flag is still cleared.
				if (GFunction.ChkCharacterLive2D (this.dxc.charId)) {
					if (this.dxd.loadedObj != null) {
						this.dxf = (UnityEngine.Object.Instantiate (this.dxd.loadedObj) as GameObject);

						this.dxm.mLive2DModel = this.dxf.GetComponent<L2DModel> ();

						this.dxj = this.dxm.mLive2DModel.Load (this.dxm.mLive2DRender, true);

						this.dxi = 2;
						return true;
					}
				} else if (this.dxd.loadedObj != null) {
					this.dxh = (UnityEngine.Object.Instantiate (this.dxd.loadedObj) as GameObject);

					this.dxm.mTouch2DModel = this.dxh.AddComponent<T2DModel> ();

					this.dxm.mTouch2DModel.transform.parent = this.dxm.mLive2DRoot;

					this.dxj = this.dxm.mTouch2DModel.Load (this.dxc.charId);

					this.dxi = 3;
					return true;
				}
				break;
			case 2u:
				// The scale is saved and restored around the reparent, so the model keeps its own
				// local scale under mLive2DRoot.
				this.dxg = this.dxm.mLive2DModel.transform.localScale;

				this.dxm.mLive2DModel.transform.parent = this.dxm.mLive2DRoot;

				this.dxm.mLive2DModel.transform.localScale = this.dxg;

				this.dxm.mLive2DModel.transform.localPosition = new UnityEngine.Vector3 (0f, -0.39f, 0f);

				this.dxm.mLive2DModel.transform.localRotation = Quaternion.identity;

				GameObjectUtil.SetGobjActive (this.dxm.mLive2DModel.gameObject, true);
				break;
			case 3u:
				this.dxm.mTouch2DModel.transform.localScale = new Vector3 (0.00025f, 0.00025f, 0.00025f);

				this.dxm.mTouch2DModel.transform.localPosition = new UnityEngine.Vector3 (0f, -0.034f, 0f);

				this.dxm.mTouch2DModel.transform.localRotation = Quaternion.identity;

				GameObjectUtil.SetGobjActive (this.dxm.mTouch2DModel.gameObject, true);
				break;
			default:
				return false;
			}
			// The resource holder is freed in every finishing case, once any instance has been
			// created from it.
			this.dxd.DelObj ();

			this.dxd = null;

			UI_CharacterInfomation.EInfoPage eInfoPage = UI_CharacterInfomation.mLastPage;

			// The portrait is shown on the File, Resistance and Intro pages and hidden on the
			// Equip and Skill pages.
			switch (eInfoPage) {
			case UI_CharacterInfomation.EInfoPage.File:
				this.dxm.SetLive2DDisplay (true);
				break;
			case UI_CharacterInfomation.EInfoPage.Resistance:
				this.dxm.SetLive2DDisplay (true);
				break;
			case UI_CharacterInfomation.EInfoPage.Equip:
				this.dxm.SetLive2DDisplay (false);
				break;
			case UI_CharacterInfomation.EInfoPage.Skill:
				this.dxm.SetLive2DDisplay (false);
				break;
			case UI_CharacterInfomation.EInfoPage.Intro:
				this.dxm.SetLive2DDisplay (true);
				break;
			}
			this.dxm.mIsLoading = false;

			if (this.dxm.mIsL2DneedReload) {
				this.dxm.mIsL2DneedReload = false;

				TCharacterData tCharacterData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

				// The reload runs only when the current card differs from iCharId, so selecting
				// the same character again does not start a second load.
				if ((ushort)tCharacterData.CardID != this.iCharId) {
					this.dxm.SetLive2DDisplay (false);

					TCharacterData currentData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

					this.dxm.SetCharL2D ((ushort)currentData.CardID);
				}
			}
			return false;
		}

		[DebuggerHidden]
		public void Dispose ()
		{
			this.dxi = -1;
		}

		[DebuggerHidden]
		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}

	/// <summary>
	/// Background loader: it picks the texture from the bornCity of the selected character's battle
	/// data.
	/// </summary>
	[CompilerGenerated]
	private sealed class ka : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal TCharacterData loadedCharData;

		internal ResObj bgRes;

		internal string bgFileName;

		internal int state;

		internal object current;

		internal UI_CharacterInfomation dxu;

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
				// When the list is empty or the index is out of range, nothing loads and
				// mIsLoadingBg stays unchanged.
				if (UI_CharacterInfomation.mDataList.Count > UI_CharacterInfomation.mCurrentIdx) {
					this.dxu.mIsLoadingBg = true;

					// Not a copy; bornCity is read again from this same entry in the reload check
					// below.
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
				// On a failed load the previous texture stays in place.
				if (this.bgRes.loadedObj != null) {
					this.dxu.mBackground.mainTexture = (this.bgRes.loadedObj as UnityEngine.Texture);
				}
				this.bgRes.DelObj ();

				this.bgRes = null;

				this.dxu.mIsLoadingBg = false;

				// The index is checked again because the list may have changed while the load was
				// waiting.
				if (this.dxu.Visible && UI_CharacterInfomation.mDataList.Count > UI_CharacterInfomation.mCurrentIdx && this.dxu.mIsBgNeedReload) {
					this.dxu.mIsBgNeedReload = false;

					TCharacterData tCharacterData = UI_CharacterInfomation.mDataList [UI_CharacterInfomation.mCurrentIdx];

					TBattleCharData currentBattleData = tCharacterData.BattleData ();

					TBattleCharData loadedBattleData = this.loadedCharData.BattleData ();

					// The background is reloaded only when the home city actually differs, since
					// characters from the same city share one background.
					if (currentBattleData.bornCity != loadedBattleData.bornCity) {
						this.dxu.LoadBg ();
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
	private sealed partial class kc : IEnumerator, IDisposable, IEnumerator<object>
	{

		internal byte dyf;

		internal PacketData dyg;

		internal ushort dyh;

		internal TCharacterData dyi;

		internal TCharacterData dyj;

		internal int dyk;

		internal object dyl;

		internal UI_CharacterInfomation dym;

		object IEnumerator<object>.Current {
			[DebuggerHidden]
			get {
				return this.dyl;
			}
		}

		object IEnumerator.Current {
			[DebuggerHidden]
			get {
				return this.dyl;
			}
		}
	}

	// kc runs the body of ChangeCharacterCoroutine, whose state it holds.
	private sealed partial class kc
	{
		private IEnumerator dyn;

		public bool MoveNext ()
		{
			if (this.dyn == null) {
				this.dyn = this.dym.ChangeCharacterCoroutine ();
			}
			bool result = this.dyn.MoveNext ();
			this.dyl = this.dyn.Current;
			return result;
		}

		public void Dispose ()
		{
			this.dyk = -1;
		}

		public void Reset ()
		{
			throw new NotSupportedException ();
		}
	}
}
