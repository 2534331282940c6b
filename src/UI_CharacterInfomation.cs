/*
 * Switches the pages of a character information screen built on a singleton UI base. Tab clicks
 * route into SetPage, which records the chosen page in the static mLastPage. It then hides every
 * other page root through SetPageDisplay, shows the chosen one last, toggles the Live2D view, the
 * preview character and the life root, and calls CheckLoad. The static flags isShowStory and
 * isVirtualData change what the shared third tab does and how it looks. IsLifeRootVisible reads
 * the current entry of the static mDataList. Static fields outlive any single instance, so the
 * last page, lock state and data list are shared rather than held per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	/// <summary>
	/// Page chosen by the most recent SetPage call; static, so it keeps its value across instances.
	/// The static constructor starts it at File.
	/// </summary>
	private static UI_CharacterInfomation.EInfoPage mLastPage;
	/// <summary>
	/// Characters the screen can show. IsLifeRootVisible indexes this list with mCurrentIdx, so
	/// that index must stay within the list's bounds whenever the life root is evaluated outside
	/// story and virtual modes.
	/// </summary>
	private static List<TCharacterData> mDataList;
	private static int mCurrentIdx;
	private static int mToChangeIdx;
	private static bool mIsEquipmentChanged;
	private static bool mIsToSkipSend;
	/// <summary>
	/// Lock state toggled by OnClickLockIcon; being static, it is shared by every instance.
	/// </summary>
	private static bool isLock;
	private static string mVirtualDataName;
	private static TWeaponData mWeaponData;
	private static TArmorData mHeadData;
	private static TArmorData mBodyData;
	private static TArmorData mPantsData;
	private static TArmorData mHandData;
	private static TArmorData mAccData;
	/// <summary>
	/// When set, SetPageDisplay draws the Equip tab as inactive, OnClickEquipBtn ignores that tab,
	/// and IsLifeRootVisible returns false.
	/// </summary>
	private static bool isVirtualData;
	/// <summary>
	/// When set, the third tab belongs to the Story page: OnClickEquipBtn opens Story, the Equip
	/// case leaves that tab's look alone, and the life root stays hidden.
	/// </summary>
	private static bool isShowStory;
	private bool mIsMeet;
	public List<TArmorData> mPlayerEquipmentBagCache;
	public List<TWeaponData> mPlayerWeaponBagCache;
	private UnityEngine.Color mActiveLabelColor;
	private UnityEngine.Color mInactiveLabelColor;
	private UnityEngine.Color mActiveStoryLabelColor;
	private UnityEngine.Color mInactiveStoryLabelColor;
	private UnityEngine.Color mActiveSpriteColor;
	private UnityEngine.Color mInactiveSpriteColor;
	private string mActiveTabSpriteName;
	private string mInactiveTabSpriteName;
	private Camera mLive2DCamera;
	private L2DRender mLive2DRender;
	private Transform mLive2DRoot;
	private L2DModel mLive2DModel;
	private T2DModel mTouch2DModel;
	private L2DTouch mTouch;
	private UITexture mBackground;
	private static bool mIsMultiple;
	private THometownTalkData mTalkData;
	private bool mIsLoading;
	private bool mIsLoadingChar;
	private bool mIsLoadingIcon;
	private bool mIsLoadingBg;
	private bool mIsWaitProtocol;
	private float mL2DBlushTimer;
	private float mL2DForcePlayTime;
	private float mVoice2Timer;
	private TTalkMessage mCurrentTalkMessage;
	private int OppaiContinueTouchCount;
	private int mCurrentAvgListIdx;
	private List<ushort> mAvgList;
	/// <summary>
	/// Tab sprites indexed by SetPageDisplay: 0 is shared by File and Resistance, 1 is Skill, 2 is
	/// shared by Equip and Story, and 3 is Intro. mTabTextAy uses the same indices.
	/// </summary>
	private UISprite[] mTabAy;
	private UILabel[] mTabTextAy;
	private UIPlaySound mTab2Sound;
	private BoxCollider mLifeRoot;
	private UILabel[] mLifeText;
	private GameObject[] mLifeEffect;
	private GameObject mInfoRoot;
	private UISprite mLockIcon;
	private UILabel mName;
	private UISprite mClassSprite;
	private UILabel mClassValue;
	private UISprite mWeaponSprite;
	private UILabel mWeaponValue;
	private UILabel mLvValue;
	private UILabel mHpValue;
	private UILabel mHpValuePlus;
	private UILabel mStrValue;
	private UILabel mStrValuePlus;
	private UILabel mDefValue;
	private UILabel mDefValuePlus;
	private UILabel mHealValue;
	private UILabel mHealValuePlus;
	private UILabel mCritValue;
	private UILabel mCritValuePlus;
	private UISprite mStarOriginal;
	private UISprite[] mStarAy;
	private UIButton mPage0SubBtn0;
	private UISprite[] mLimitBreakAy;
	private GameObject mResistRoot;
	private UILabel mResistFireValue;
	private UILabel mResistIceValue;
	private UILabel mResistControlValue;
	private UILabel mResistFearValue;
	private UILabel mResistParalysisValue;
	private UILabel mResistDisabledValue;
	private UIButton mPage1SubBtn0;
	private GameObject mSkillRoot;
	private UIScrollView mSkillScrollView;
	private UILabel mSkillNameTemplate;
	private UILabel mSkillTextTemplate;
	private UILabel mSkillTypeTemplate;
	private UIButton mSkillTypeBtnTemplate;
	private UILabel mSkillBpTextTemplate;
	private UILabel mSkillConsumeTextTemplate;
	private UILabel mSkillType2Template;
	private UISprite mSkillTypeSpriteTemplate;
	private UI_CharacterInfomation.SkillInfo[] mSkillInfoBoxAy;
	private GameObject mSkillPreviewRoot;
	private UIPanel mSkillPreviewCharStand;
	private UIPanel mSkillPreviewTargetStand;
	private MecanimController mSkillPreviewChar;
	private MecanimController mSkillPreviewTarget;
	private Vector3 mSkillPreviewCharOriginalPos;
	private Vector3 mSkillPreviewTargetOriginalPos;
	/// <summary>
	/// Gives other code read-only access to the skill preview root.
	/// </summary>
	public GameObject SkillPreviewRoot
	{
		get
		{
			return this.mSkillPreviewRoot;
		}
	}
	private GameObject mEquipRoot;
	private UIButton mEquipOneKeyOnBtn;
	private UIButton mEquipOneKeyOffBtn;
	private UIButton mEquipQuickBtn;
	private BoxCollider mEquipWeaponBtn;
	private UISprite mEquipWeaponBtnFrame;
	private UITexture mEquipWeaponIcon;
	private BoxCollider mEquipHeadBtn;
	private UISprite mEquipHeadBtnFrame;
	private UITexture mEquipHeadIcon;
	private BoxCollider mEquipBodyBtn;
	private UISprite mEquipBodyBtnFrame;
	private UITexture mEquipBodyIcon;
	private BoxCollider mEquipPantsBtn;
	private UISprite mEquipPantsBtnFrame;
	private UITexture mEquipPantsIcon;
	private BoxCollider mEquipHandBtn;
	private UISprite mEquipHandBtnFrame;
	private UITexture mEquipHandIcon;
	private BoxCollider mEquipAccBtn;
	private UISprite mEquipAccBtnFrame;
	private UITexture mEquipAccIcon;
	private UISprite mEquipWeaponClass;
	private UISprite mEquipHeadClass;
	private UISprite mEquipBodyClass;
	private UISprite mEquipPantsClass;
	private UISprite mEquipHandClass;
	private UISprite mEquipAccClass;
	private GameObject mIntroRoot;
	private UIScrollView mIntroScrollView;
	private UILabel mIntroText;
	private UILabel mIntroDesigner;
	private UILabel mIntroCV;
	private UISprite mIntroSplitLine;
	private GameObject mStoryRoot;
	private UIScrollView mStoryScrollView;
	private BoxCollider[] mStoryBtnAy;
	private BoxCollider[] mStoryBtnArrowAy;
	private UISprite[] mStoryBtnSpriteAy;
	private UILabel[] mStoryBtnLabelAy;
	private GameObject mItemHintRootObject;
	private BoxCollider mLeftBtn;
	private BoxCollider mRightBtn;
	private bool mInitailized;
	private Vector3 mSkillInfoStartPos;
	private bool mIsL2DLoaded;
	private bool mIsCharLoaded;
	private bool mIsL2DneedReload;
	private bool mIsCharNeedReload;
	private bool mIsBgLoaded;
	private bool mIsBgNeedReload;
	/// <summary>
	/// Runs once before first use of the type and gives the page, list and change flags their
	/// starting values; other statics keep their defaults of 0, false or null.
	/// </summary>
	static UI_CharacterInfomation()
	{
		UI_CharacterInfomation.mLastPage = UI_CharacterInfomation.EInfoPage.File;
		UI_CharacterInfomation.mDataList = new List<TCharacterData>();
		UI_CharacterInfomation.mIsEquipmentChanged = false;
		UI_CharacterInfomation.mIsToSkipSend = false;
	}
	/// <summary>
	/// Decides whether the life root is shown on the File, Resistance and Intro pages. Story or
	/// virtual mode hides it before the list is touched. Otherwise it reads the current character's
	/// battle data and hides the root only when the npcID, cast to ushort, equals 10001.
	/// </summary>
	private bool IsLifeRootVisible()
	{
		if (UI_CharacterInfomation.isShowStory || UI_CharacterInfomation.isVirtualData)
		{
			return false;
		}
		TCharacterData characterData = UI_CharacterInfomation.mDataList[UI_CharacterInfomation.mCurrentIdx];
		return (ushort)characterData.BattleData().npcID != 10001;
	}
	/// <summary>
	/// Each case hides the five other pages first and shows the chosen page last. The order matters
	/// because pages share tab sprites: for File, hiding Resistance sets tab 0 inactive, and
	/// showing File then sets it active again. Reversing these calls would leave the selected tab
	/// drawn as inactive.
	/// </summary>
	private void SetPage(UI_CharacterInfomation.EInfoPage iPage)
	{
		UI_CharacterInfomation.mLastPage = iPage;
		switch (iPage)
		{
		case UI_CharacterInfomation.EInfoPage.File:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, true);
			// File, Resistance and Intro show the Live2D model and let IsLifeRootVisible decide
			// the life root, while the preview character stays hidden.
			this.SetLive2DDisplay(true);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, this.IsLifeRootVisible());
			this.SetPreviewCharDisplay(false);
			break;
		case UI_CharacterInfomation.EInfoPage.Equip:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, true);
			// Equip and Skill swap the Live2D model for the preview character and always hide the
			// life root.
			this.SetLive2DDisplay(false);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, false);
			this.SetPreviewCharDisplay(true);
			break;
		case UI_CharacterInfomation.EInfoPage.Skill:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, true);
			this.SetLive2DDisplay(false);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, false);
			this.SetPreviewCharDisplay(true);
			break;
		case UI_CharacterInfomation.EInfoPage.Story:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, true);
			// Story keeps Live2D visible but hides both the life root and the preview character.
			this.SetLive2DDisplay(true);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, false);
			this.SetPreviewCharDisplay(false);
			break;
		case UI_CharacterInfomation.EInfoPage.Resistance:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, true);
			this.SetLive2DDisplay(true);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, this.IsLifeRootVisible());
			this.SetPreviewCharDisplay(false);
			break;
		case UI_CharacterInfomation.EInfoPage.Intro:
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.File, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Skill, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Equip, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Resistance, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Story, false);
			this.SetPageDisplay(UI_CharacterInfomation.EInfoPage.Intro, true);
			this.SetLive2DDisplay(true);
			GameObjectUtil.SetGobjActive(this.mLifeRoot.gameObject, this.IsLifeRootVisible());
			this.SetPreviewCharDisplay(false);
			break;
		}
		// CheckLoad runs after every page change, including a repeat of the current page, once the
		// visibility above is settled.
		this.CheckLoad();
	}
	/// <summary>
	/// Shows or hides one page root and updates that page's tab sprite. The label color is set to
	/// the active color whether the page is shown or hidden; the only exception is the Equip tab
	/// under virtual data, which gets the inactive label color.
	/// </summary>
	private void SetPageDisplay(UI_CharacterInfomation.EInfoPage iPage, bool iShow)
	{
		switch (iPage)
		{
		case UI_CharacterInfomation.EInfoPage.File:
			GameObjectUtil.SetGobjActive(this.mInfoRoot, iShow);
			// Tab 0 is written by both File and Resistance, so whichever page is processed last
			// decides its sprite.
			this.mTabAy[0].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
			this.mTabTextAy[0].color = this.mActiveLabelColor;
			break;
		case UI_CharacterInfomation.EInfoPage.Resistance:
			GameObjectUtil.SetGobjActive(this.mResistRoot, iShow);
			this.mTabAy[0].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
			this.mTabTextAy[0].color = this.mActiveLabelColor;
			break;
		case UI_CharacterInfomation.EInfoPage.Intro:
			GameObjectUtil.SetGobjActive(this.mIntroRoot, iShow);
			this.mTabAy[3].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
			this.mTabTextAy[3].color = this.mActiveLabelColor;
			break;
		case UI_CharacterInfomation.EInfoPage.Equip:
			GameObjectUtil.SetGobjActive(this.mEquipRoot, iShow);
			// In story mode tab 2 belongs to Story, so Equip toggles only its root and leaves the
			// tab alone.
			if (UI_CharacterInfomation.isShowStory)
			{
				break;
			}
			if (!UI_CharacterInfomation.isVirtualData)
			{
				this.mTabAy[2].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
				this.mTabTextAy[2].color = this.mActiveLabelColor;
			}
			else
			{
				// Virtual data keeps the Equip tab looking disabled even while its root is being
				// shown.
				this.mTabAy[2].spriteName = this.mInactiveTabSpriteName;
				this.mTabTextAy[2].color = this.mInactiveLabelColor;
			}
			break;
		case UI_CharacterInfomation.EInfoPage.Skill:
			GameObjectUtil.SetGobjActive(this.mSkillRoot, iShow);
			this.mTabAy[1].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
			this.mTabTextAy[1].color = this.mActiveLabelColor;
			break;
		case UI_CharacterInfomation.EInfoPage.Story:
			GameObjectUtil.SetGobjActive(this.mStoryRoot, iShow);
			// Story writes tab 2 only in story mode, mirroring the Equip case, so one of the two
			// pages decides that tab's look for a given mode.
			if (UI_CharacterInfomation.isShowStory)
			{
				this.mTabAy[2].spriteName = ((!iShow) ? this.mInactiveTabSpriteName : this.mActiveTabSpriteName);
				this.mTabTextAy[2].color = this.mActiveLabelColor;
			}
			break;
		}
	}
	/// <summary>
	/// Flips the static lock flag and sets the icon to one of two sprite names, chosen by the
	/// flag's new value. The GameObject argument is not read.
	/// </summary>
	private void OnClickLockIcon(GameObject AA)
	{
		UI_CharacterInfomation.isLock = !UI_CharacterInfomation.isLock;
		if (!UI_CharacterInfomation.isLock)
		{
			this.mLockIcon.spriteName = cq4NoGTXpc1v8lYC5a.SHnySj8PD(373, 353);
		}
		else
		{
			this.mLockIcon.spriteName = cq4NoGTXpc1v8lYC5a.SHnySj8PD(403, 383);
		}
	}
	private void OnClickFileBtn(GameObject iGO)
	{
		this.SetPage(UI_CharacterInfomation.EInfoPage.File);
	}
	private void OnClickSkillBtn(GameObject iGO)
	{
		this.SetPage(UI_CharacterInfomation.EInfoPage.Skill);
	}
	/// <summary>
	/// The third tab button serves two pages. In story mode it opens Story, and with virtual data
	/// the click does nothing. Otherwise it runs a novice-teaching check before opening Equip.
	/// </summary>
	private void OnClickEquipBtn(GameObject iGO)
	{
		if (UI_CharacterInfomation.isShowStory)
		{
			this.SetPage(UI_CharacterInfomation.EInfoPage.Story);
			return;
		}
		if (UI_CharacterInfomation.isVirtualData)
		{
			return;
		}
		UI_NoviceTeaching.CheckNovice(204, 412, new object[0]);
		this.SetPage(UI_CharacterInfomation.EInfoPage.Equip);
	}
	private void OnClickIntroBtn(GameObject iGO)
	{
		this.SetPage(UI_CharacterInfomation.EInfoPage.Intro);
	}
	/// <summary>
	/// Resistance shares tab 0 with File, so both buttons leave the same tab highlighted.
	/// </summary>
	private void OnClickResistanceBtn(GameObject iGO)
	{
		this.SetPage(UI_CharacterInfomation.EInfoPage.Resistance);
	}
}
