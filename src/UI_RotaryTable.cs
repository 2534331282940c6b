/*
 * Runs a prize wheel screen of eight slots. It finds its widgets once when loaded, joins the lobby
 * when shown, and draws the cards and counts from static state that SetState or the server replies
 * fill. A spin is paid with a free spin, a ticket or crystals, in that order of preference, and is
 * first requested from the server. The reply names the prize, which is mapped to a slot before
 * Update speeds the wheel up and then eases it onto a landing angle inside that slot. When the
 * wheel stops, a tier effect plays and a reward dialog opens, and every card redraw goes through a
 * hidden set of clones that is then swapped in. LockAllBtn and mIsLockBtn gate the start, change,
 * reward, bonus and help handlers while a request or animation runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Screen singleton. The spin is a small state machine in Update driven by mCurrentPhase. Server
/// traffic is split into Send methods that post a request and result methods that take the reply's
/// fields.
/// </summary>
public class UI_RotaryTable : UISingleton<UI_RotaryTable>
{
    private const string     SPRITE_NAME_FREE_START              = "UIw_51";
    private const string     SPRITE_NAME_NORMAL_START            = "UIw_50";
    private const string     SPRITE_NAME_COIN                    = "UIp_065";
    /// <summary>
    /// Slot indexes on the wheel, counted in 45-degree steps: slot n sits at -45*n degrees of the
    /// wheel root, which is how IndexToRotaion and the effect rotations place it.
    /// ItemIdxToRolletIdx maps server list positions onto these slots, and UpdateState fills the
    /// cards in the same order.
    /// </summary>
    private const int        INDEX_FIRST_PRIZE                   = 7;
    private const int        INDEX_SECOND_PRIZE                  = 1;
    private const int        INDEX_THIRD_PRIZE_1                 = 3;
    private const int        INDEX_THIRD_PRIZE_2                 = 5;
    private const int        INDEX_NORMAL_PRIZE_1                = 0;
    private const int        INDEX_NORMAL_PRIZE_2                = 2;
    private const int        INDEX_NORMAL_PRIZE_3                = 4;
    private const int        INDEX_NORMAL_PRIZE_4                = 6;

    public  Single           SPEED_ROTATION_ACCELERATION;
    public  Single           SPEED_ROTATION_MAX;
    /// <summary>
    /// Current wheel angle in degrees. It only decreases while spinning and is never wrapped, so it
    /// can run many turns below zero. Write it through mCurrentRotation_ZAccess so the transform
    /// follows.
    /// </summary>
    private Single           mCurrentRotation_Z                  = 0f;
    /// <summary>
    /// Set when a start request goes out, and cleared by failure replies or when the reward dialog
    /// is tapped. Exposed read-only through IsInRotaryProcess.
    /// </summary>
    private Boolean          mIsInRotaryProcess                  = false;
    private RolletPhase      mCurrentPhase                       = RolletPhase.RolletStopped;
    private bool             mIsInitialized                      = false;
    /// <summary>
    /// Static so SetState can fill them before the screen exists. The enter reply overwrites them,
    /// and the start reply decrements the free and ticket counts. UpdateCrystalCount,
    /// ConfirmStartRotary and the start reply all read them in the same free, ticket, crystal
    /// order.
    /// </summary>
    private static ushort    mEventId;
    private static byte      mFreeCount;
    private static uint      mTicketCount;
    /// <summary>
    /// Server item list. UpdateState reads positions 0 to 7, so it must hold at least eight entries
    /// before the screen is shown or refreshed.
    /// </summary>
    private static List<TRotaryItemInfo> mItemInfo;
    /// <summary>
    /// mGetItemIndex is the won item's position in mItemInfo, and mGetRolletIndex is the wheel slot
    /// it maps to. Both are set by a successful start reply and read when the wheel stops.
    /// </summary>
    private int              mGetItemIndex                       = 0;
    private int              mGetRolletIndex                     = 0;

    private GameObject       mRotaryRoot                         = null;
    private GameObject       mRolletRoot                         = null;
    /// <summary>
    /// Two sets of eight cards: the visible set and an inactive clone set. UpdateState writes into
    /// the buffer set, and the refresh coroutines show it, hide the other and swap the two arrays,
    /// so the next refresh again writes into hidden cards.
    /// </summary>
    private GameObject[]     mCardObjectAy                       = null;
    private GameObject[]     mCardObjectBufferAy                 = null;
    private GameObject       mChangeEffect                       = null;
    private BoxCollider      mStartBtn                           = null;
    private UISprite         mStartBtnTextSprite                 = null;
    private UISprite         mStartBtnBackSprite                 = null;
    private UISprite         mStartBtnIconSrpite                 = null;
    private UILabel          mStartBtnTextLabel                  = null;
    private BoxCollider      mChangeBtn                          = null;
    private GameObject       mCrystalRoot                        = null;
    private UILabel          mCrystalLabel                       = null;
    private UISprite         mCrystalIcon                        = null;
    private BoxCollider      mRewardBtn                          = null;
    private BoxCollider      mHelpBtn                            = null;
    private BoxCollider      mBonusBtn                           = null;
    private BoxCollider      mStopBtn                            = null;
    private GameObject       mRotaryMask                         = null;
    private GameObject       mStartEffect                        = null;
    private GameObject       mFirstEffect                        = null;
    private GameObject       mSecondEffect                       = null;
    private GameObject       mThirdEffect                        = null;
    private GameObject       mNormalEffect                       = null;
    private GameObject       mInfoRoot                           = null;
    private GameObject       mInfoMask                           = null;
    private GameObject       mConfirmInfo                        = null;
    private GameObject       mRewardInfo                         = null;
    private UILabel          mConfirmMsg                         = null;
    private GameObject       mRewardObject                       = null;
    private BoxCollider      mConfirmOk                          = null;
    private BoxCollider      mConfirmCancel                      = null;
    private BoxCollider      mRewardTouch                        = null;

    private UITexture        mBackground                         = null;
    private UILabel          mSystemMsgLabel                     = null;
    private TweenPosition    mSystemMsgLabelTween                = null;
    private UILabel          mBonusBtnLabel                      = null;

    /// <summary>
    /// Deceleration inputs: the angle and speed when deceleration began, and the angle to stop on.
    /// Update interpolates the speed between them.
    /// </summary>
    private float            mSmoothStartRotation                = 0f;
    private float            mSmoothStartSpeed                   = 0f;
    public  float            mCurrentRotationSpeed               = 0f;
    private float            mTargetRotation                     = 0f;

    /// <summary>
    /// Kept so that OnShow(false) can stop the running intro, refresh or reveal coroutine and the
    /// delayed broadcast coroutine.
    /// </summary>
    private CoroutineManager.CoroutineEx  mCoroutineHandle       = null;
    private CoroutineManager.CoroutineEx  mSysMsgcoroutineHandle = null;

    /// <summary>
    /// mIsLockBtn mirrors the collider state set by LockAllBtn. When mIsStop is true, the
    /// accelerate phase ends early with fewer extra turns.
    /// </summary>
    private bool             mIsLockBtn                          = false;
    private bool             mIsStop                             = false;

    /// <summary>
    /// Balances held back by SaveCoinCache and SaveCrystalCache. The reward dialog's tap handler
    /// writes them into the role data and HUD once, then clears the flags.
    /// </summary>
    private uint             mCoinCache                          = 0;
    private bool             mCoinCached                         = false;
    private uint             mCrytalCache                        = 0;
    private bool             mCrytalCached                       = false;


#region Property
    public Boolean IsInRotaryProcess
    {
        get { return mIsInRotaryProcess; }
    }

    /// <summary>
    /// Reading gives the stored angle. Writing goes through SetRotaryRotation, which also rotates
    /// the wheel root.
    /// </summary>
    private float mCurrentRotation_ZAccess
    {
        get { return mCurrentRotation_Z; }
        set { SetRotaryRotation(value); }
    }
#endregion


#region BaseFunction
    /// <summary>
    /// Finds every widget by its child name under the loaded object, wires the click handlers,
    /// clones the eight cards and leaves the screen hidden and locked. Each find call assumes the
    /// named child exists.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mRotaryRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Anchor_rotary");
        mRolletRoot = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "RolletGroup");
        mStartBtn   = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "StartBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mStartBtn.gameObject).onClick  = OnStartRotaryEvent;
        mStartBtnTextSprite = GameObjectUtil.FindChildGameObjectByName(mStartBtn.gameObject, "StartBtnTextSprite").GetComponent<UISprite>();
        mStartBtnBackSprite = GameObjectUtil.FindChildGameObjectByName(mStartBtn.gameObject, "BlackBack").GetComponent<UISprite>();
        mStartBtnIconSrpite = GameObjectUtil.FindChildGameObjectByName(mStartBtn.gameObject, "IconCrystal").GetComponent<UISprite>();
        mStartBtnTextLabel  = GameObjectUtil.FindChildGameObjectByName(mStartBtn.gameObject, "CrystalNumber").GetComponent<UILabel>();
        mChangeBtn  = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "ChangeBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mChangeBtn.gameObject).onClick = OnChangeRotaryEvent;
        mRewardBtn  = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "RewardBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mRewardBtn.gameObject).onClick = OnViewRewardEvent;
        mHelpBtn    = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "HelpBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mHelpBtn.gameObject).onClick   = OnViewHelpEvent;
        mBonusBtn   = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "BonusBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mBonusBtn.gameObject).onClick  = OnViewBonusEvent;
        GameObjectUtil.SetGobjActive(mBonusBtn.gameObject, false);
        mBonusBtnLabel     = GameObjectUtil.FindChildGameObjectByName(mBonusBtn.gameObject, "CrystalNumber").GetComponent<UILabel>();
        mStopBtn    = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "StopBtn").GetComponent<BoxCollider>();
        UIEventListener.Get(mStopBtn.gameObject).onClick   = OnStopEvent;
        mStopBtn.enabled = false;

        mRotaryMask         = GameObjectUtil.FindChildGameObjectByName(gameObject, "LockOleObj");
        GameObjectUtil.SetGobjActive(mRotaryMask, false);

        mSystemMsgLabel    = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "Information"), "NewLabel").GetComponent<UILabel>();
        mSystemMsgLabel.text = string.Empty;
        mSystemMsgLabelTween = mSystemMsgLabel.GetComponent<TweenPosition>();

        mCardObjectAy       = new GameObject[8];
        mCardObjectBufferAy = new GameObject[8];
        // Each scene card is hidden, then cloned with the same parent and local transform so the
        // clone lies exactly over it. The clone also starts hidden.
        for (int i = 0; i < 8; ++i)
        {
            mCardObjectAy[i] = GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "Card" + i);
            GameObjectUtil.SetGobjActive(mCardObjectAy[i], false);
            mCardObjectBufferAy[i] = Instantiate(mCardObjectAy[i]);
            mCardObjectBufferAy[i].transform.parent        = mCardObjectAy[i].transform.parent;
            mCardObjectBufferAy[i].transform.localPosition = mCardObjectAy[i].transform.localPosition;
            mCardObjectBufferAy[i].transform.localRotation = mCardObjectAy[i].transform.localRotation;
            mCardObjectBufferAy[i].transform.localScale    = mCardObjectAy[i].transform.localScale;
            GameObjectUtil.SetGobjActive(mCardObjectBufferAy[i], false);
        }

        // TicketInfo shows either the ticket count or the crystal balance, depending on which case
        // UpdateCrystalCount takes. It starts hidden.
        mCrystalRoot       = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "TicketInfo");
        mCrystalLabel      = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "TicketInfo"), "TicketNumber").GetComponent<UILabel>();
        mCrystalIcon       = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "TicketInfo"), "IconTicket").GetComponent<UISprite>();

        mChangeEffect = GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "AfterReplacementEffect");
        GameObjectUtil.SetGobjActive(mCrystalRoot, false);

        mStartEffect       = GameObjectUtil.FindChildGameObjectByName(mRotaryRoot, "FinalSelectionEffect");

        mFirstEffect       = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "EffectGroup"), "1stPrize");
        mSecondEffect      = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "EffectGroup"), "2ndPrize");
        mThirdEffect       = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "EffectGroup"), "3rdPrize");
        mNormalEffect      = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mRolletRoot, "EffectGroup"), "NormalPrize");

        mBackground        = GameObjectUtil.FindChildGameObjectByName(gameObject, "Background").GetComponent<UITexture>();

        mInfoRoot           = GameObjectUtil.FindChildGameObjectByName(gameObject, "DialogWindows");
        mInfoMask           = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "BlackOut");
        mConfirmInfo        = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ConfirmationAnchor");
        mRewardInfo         = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "ItemInfoAnchor");
        mConfirmMsg         = GameObjectUtil.FindChildGameObjectByName(mConfirmInfo, "Contents").GetComponent<UILabel>();
        mRewardObject       = GameObjectUtil.FindChildGameObjectByName(mRewardInfo, "ItemUnit");
        mConfirmOk          = GameObjectUtil.FindChildGameObjectByName(mConfirmInfo, "NoButton").GetComponent<BoxCollider>();
        mConfirmCancel      = GameObjectUtil.FindChildGameObjectByName(mConfirmInfo, "YesButton").GetComponent<BoxCollider>();
        mRewardTouch        = GameObjectUtil.FindChildGameObjectByName(mRewardInfo, "1_touchColl").GetComponent<BoxCollider>();

        GameObjectUtil.SetGobjActive(mInfoMask, false);
        // The black-out child and the dialog root are both hidden before any dialog opens.
        CloseInfoFrame();

        // The spin's speeds, which the screen's inspector held (degrees a second): at most two turns
        // a second, reached in two seconds; with none the wheel never leaves its start.
        SPEED_ROTATION_ACCELERATION = 360f;
        SPEED_ROTATION_MAX          = 720f;

        // Marks the widgets ready so Update may run. The buttons stay locked and the wheel root
        // hidden until OnShowCoroutine finishes.
        mIsInitialized = true;
        LockAllBtn(true);
        GameObjectUtil.SetGobjActive(mStartBtn.gameObject, false);
        GameObjectUtil.SetGobjActive(mRotaryRoot, false);
    }

    /// <summary>
    /// Showing joins the lobby and starts the intro. Hiding reverses this: it closes any open
    /// reward screen, stops both coroutines, leaves the lobby and restores the UI music.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SendEnterRotaryLobby();
            mCoroutineHandle = CoroutineManager.StartCoroutineEx(OnShowCoroutine());
        }
        else
        {
            if (UISingleton<UI_Reward>.ExistAndVisible)
            {
                UISingleton<UI_Reward>.CloseAndDestroy();
            }
            if (mCoroutineHandle != null)
            {
                mCoroutineHandle.Stop();
            }
            if (mSysMsgcoroutineHandle != null)
            {
                mSysMsgcoroutineHandle.Stop();
            }
            SendLeaveRotaryLobby();
            MonoSingleton<AudioSys>.Inst.PlayMusic((int)EMusic.UI);
        }
    }

    /// <summary>
    /// Moves the wheel one frame according to the phase, and the angle always decreases.
    /// Acceleration adds SPEED_ROTATION_ACCELERATION times the frame time to the speed.
    /// Deceleration scales the speed by the share of distance still left.
    /// </summary>
    private void Update()
    {
        if (!mIsInitialized) { return; }

        float currentRot1;

        switch (mCurrentPhase)
        {
            // 通常
            case RolletPhase.RolletStartAccelerate:
                mCurrentRotationSpeed += SPEED_ROTATION_ACCELERATION * Time.deltaTime;
                currentRot1 = mCurrentRotation_Z - mCurrentRotationSpeed * Time.deltaTime;
                if (mCurrentRotationSpeed >= SPEED_ROTATION_MAX)
                {
                    mCurrentRotationSpeed = SPEED_ROTATION_MAX;
                    mCurrentPhase = RolletPhase.RolletStartDecelerate;
                    // The integer Random.Range excludes its upper bound, so the wheel adds 3 or 4
                    // full turns past the turn it is in. The start angle and speed are saved for
                    // the decelerate interpolation.
                    mTargetRotation      = GetTargetRotation(currentRot1,
                                                             IndexToRotaion(mGetRolletIndex, UnityEngine.Random.Range(0f, 1f)),
                                                             UnityEngine.Random.Range(3, 5));
                    mSmoothStartRotation = currentRot1;
                    mSmoothStartSpeed    = mCurrentRotationSpeed;
                    ((Collider)mStopBtn).enabled = false;
                }
                else if (mIsStop)
                {
                    // Extra turns scale with the current speed. At 360 of 720 the bounds are
                    // floor(2.5)=2 and floor(4)=4, giving 2 or 3 turns. Below an eighth of top
                    // speed both bounds are 0, so the landing is less than two turns ahead.
                    int minRound = Mathf.FloorToInt(mCurrentRotationSpeed / SPEED_ROTATION_MAX * 5f);
                    int maxRound = Mathf.FloorToInt(mCurrentRotationSpeed / SPEED_ROTATION_MAX * 8f);
                    mCurrentPhase = RolletPhase.RolletStartDecelerate;
                    mTargetRotation      = GetTargetRotation(currentRot1,
                                                             IndexToRotaion(mGetRolletIndex, UnityEngine.Random.Range(0f, 1f)),
                                                             UnityEngine.Random.Range(minRound, maxRound));
                    mSmoothStartRotation = currentRot1;
                    mSmoothStartSpeed    = mCurrentRotationSpeed;
                    ((Collider)mStopBtn).enabled = false;
                }

                // Applied after any phase switch, so this frame's step still moves the wheel.
                mCurrentRotation_ZAccess = currentRot1;
                break;

            // 回転中
            case RolletPhase.RolletCruse:
                currentRot1        = mCurrentRotation_Z - mCurrentRotationSpeed * Time.deltaTime;
                if (mCurrentRotation_Z >= SPEED_ROTATION_MAX)
                {
                    mCurrentRotationSpeed = SPEED_ROTATION_MAX;
                    mCurrentPhase = RolletPhase.RolletStartDecelerate;
                    mTargetRotation      = GetTargetRotation(currentRot1,
                                                             IndexToRotaion(mGetRolletIndex, UnityEngine.Random.Range(0f, 1f)),
                                                             UnityEngine.Random.Range(3, 5));
                    mSmoothStartRotation = currentRot1;
                    mSmoothStartSpeed    = mCurrentRotationSpeed;
                    ((Collider)mStopBtn).enabled = false;
                }
                mCurrentRotation_ZAccess = currentRot1;
                break;

            // 通常停止
            case RolletPhase.RolletStartDecelerate:
                    // Speed falls linearly with the share of the path left. (target - angle) /
                    // (target - start angle) runs from 1 at the start to 0 at the target, taking
                    // speed from the saved speed down to 5 degrees a second. Halfway, with a saved
                    // speed of 720, it is Lerp(5, 720, 0.5) = 362.5.
                    mCurrentRotationSpeed = Mathf.Lerp(5, mSmoothStartSpeed,
                        Mathf.Clamp01((mTargetRotation - mCurrentRotation_Z) /
                        (mTargetRotation - mSmoothStartRotation)));
                    currentRot1 = mCurrentRotation_Z - mCurrentRotationSpeed * Time.deltaTime;

                    // Stops when within half a degree, or when this step would pass the target,
                    // and snaps to the target so the final angle is exact. OnRotaryStopped runs
                    // once, because the phase then leaves decelerate.
                    if (Mathf.Abs(currentRot1 - mTargetRotation) < 0.5f || currentRot1 <= mTargetRotation)
                    {
                        currentRot1 = mTargetRotation;
                        mCurrentPhase = RolletPhase.RolletStopped;
                        OnRotaryStopped();
                    }
                    mCurrentRotation_ZAccess = currentRot1;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Runs the reveal as a tracked coroutine so hiding the screen can stop it.
    /// </summary>
    private void OnRotaryStopped()
    {
        mCoroutineHandle = CoroutineManager.StartCoroutineEx(OnRotaryStoppedCoroutne());
    }

    /// <summary>
    /// Shows the effect for the won slot's tier, turned 45 degrees per slot index onto that slot,
    /// then waits two seconds and clears all four effects. It then opens the reward dialog for the
    /// won item. Sound 402 plays for the first and second prize slots, and sound 104 for the rest.
    /// </summary>
    private IEnumerator OnRotaryStoppedCoroutne()
    {
        TRotaryItemData itemData;

        ((Collider)mStopBtn).enabled = false;

        switch (mGetRolletIndex)
        {
            case INDEX_SECOND_PRIZE:
                mSecondEffect.transform.localRotation = Quaternion.Euler(0, 0, mGetRolletIndex * 45);
                GameObjectUtil.SetGobjActive(mSecondEffect, true);
                MonoSingleton<AudioSys>.Inst.PlaySound(402); // SE
                break;
            case INDEX_FIRST_PRIZE:
                mFirstEffect.transform.localRotation = Quaternion.Euler(0, 0, mGetRolletIndex * 45);
                GameObjectUtil.SetGobjActive(mFirstEffect, true);
                MonoSingleton<AudioSys>.Inst.PlaySound(402); // SE
                break;
            case INDEX_NORMAL_PRIZE_1:
            case INDEX_NORMAL_PRIZE_2:
            case INDEX_NORMAL_PRIZE_3:
            case INDEX_NORMAL_PRIZE_4:
                mNormalEffect.transform.localRotation = Quaternion.Euler(0, 0, mGetRolletIndex * 45);
                GameObjectUtil.SetGobjActive(mNormalEffect, true);
                MonoSingleton<AudioSys>.Inst.PlaySound(104); // SE
                break;
            case INDEX_THIRD_PRIZE_1:
            case INDEX_THIRD_PRIZE_2:
                mThirdEffect.transform.localRotation = Quaternion.Euler(0, 0, mGetRolletIndex * 45);
                GameObjectUtil.SetGobjActive(mThirdEffect, true);
                MonoSingleton<AudioSys>.Inst.PlaySound(104); // SE
                break;
        }

        yield return new WaitForSeconds(2f);

        GameObjectUtil.SetGobjActive(mFirstEffect, false);
        GameObjectUtil.SetGobjActive(mSecondEffect, false);
        GameObjectUtil.SetGobjActive(mThirdEffect, false);
        GameObjectUtil.SetGobjActive(mNormalEffect, false);

        // The item is looked up again from its stored list position and group, the same pair the
        // start reply matched on.
        itemData          = GFunction.GetRotaryItemData(mItemInfo[mGetItemIndex].itemId, mItemInfo[mGetItemIndex].groupId);
        // The tap handler ends the spin. It clears the in-process flag, applies any cached crystal
        // balance and then any coin balance to the role data and HUD, and closes the dialog. It
        // then passes a one-item reward list and SendEnterRotaryProtocol to UI_Meet.
        OpenRewardInfoFrame(itemData.itemData, delegate(GameObject obj)
                                               {
                                                   mIsInRotaryProcess = false;

                                                   if (mCrytalCached) { GData.mRoleData.realMoney = mCrytalCache; mCrytalCached = false; GUIUpdate.UpdateGem(GData.mRoleData.realMoney, false); }
                                                   if (mCoinCached)   { GData.mRoleData.gameCoin = mCoinCache; mCoinCached   = false; GUIUpdate.UpdateCoin(GData.mRoleData.gameCoin, false); }
                                                   CloseInfoFrame();

                                                   List<TCommItemData> rewards = new List<TCommItemData>();
                                                   rewards.Add(itemData.itemData);

                                                   MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.Rotary, SendEnterRotaryProtocol, rewards);
                                               });
    }

    /// <summary>
    /// Locks the screen and hides the start button, then refuses to start if the character, weapon
    /// or equipment bag is at its cap. Each full bag adds its own line before a closing line, and
    /// closing that message restores the button.
    /// </summary>
    private void OnStartRotaryEvent(GameObject obj)
    {
        if (mIsLockBtn) { return; }

        LockAllBtn(true);
        GameObjectUtil.SetGobjActive(mStartBtn.gameObject, false);

        Boolean isOver = false;
        string message = string.Empty;

        if (GData.PlayerCharacterBag.Count >= GData.PlayerCharacterBagCountMax)
        {
            isOver = true;
            message = message + GFunction.GetCommStr(60101) + "\n";
        }
        if (GData.PlayerWeaponBag.Count >= GData.PlayerWeaponBagCountMax)
        {
            isOver = true;
            message = message + GFunction.GetCommStr(60102) + "\n";
        }
        if (GData.PlayerEquipmentBag.Count >= GData.PlayerEquipmentBagCountMax)
        {
            isOver = true;
            message = message + GFunction.GetCommStr(60103) + "\n";
        }

        if (isOver)
        {
            message += GFunction.GetCommStr(60104);
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(message, delegate { LockAllBtn(false); GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true); });
        }
        else
        {
            ConfirmStartRotary();
        }
    }

    private void OnCancelStartRotary(GameObject obj)
    {
        LockAllBtn(false);
        GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true);
        CloseInfoFrame();
    }

    /// <summary>
    /// OK on the ticket dialog sends the request at once, while OK on the crystal dialog first
    /// checks the balance. Both close the dialog afterwards.
    /// </summary>
    private void OnConfirmStartRotaryTicket(GameObject obj)
    {
        SendRolletStartProtocol();
        CloseInfoFrame();
    }

    private void OnConfirmStartRotaryCrystal(GameObject obj)
    {
        CheckCrystalForStart();
        CloseInfoFrame();
    }

    /// <summary>
    /// Chooses the payment in a fixed order. A free spin starts at once with no dialog, a ticket
    /// asks to spend one, and otherwise the event's crystal price is shown. Cancel on either dialog
    /// unlocks and restores the start button.
    /// </summary>
    private void ConfirmStartRotary()
    {
        if (mFreeCount > 0)
        {
            SendRolletStartProtocol();
        }
        else if (mTicketCount > 0)
        {
            OpenConfirmInfoFrame(string.Format(GFunction.GetCommStr(60105), 1), OnConfirmStartRotaryTicket, OnCancelStartRotary);
        }
        else
        {
            TRotaryData rotaryData = GFunction.GetRotaryData(mEventId);

            OpenConfirmInfoFrame(string.Format(GFunction.GetCommStr(60106), rotaryData.rolletPrice), OnConfirmStartRotaryCrystal, OnCancelStartRotary);
        }
    }

    /// <summary>
    /// Stops here if the crystal check fails, and both callbacks given to the check unlock and show
    /// the start button again. Otherwise the start request goes out.
    /// </summary>
    private void CheckCrystalForStart()
    {
        TRotaryData rotaryData;
        rotaryData = GFunction.GetRotaryData(mEventId);

        if (!GFunction.IsCrystalEnough(rotaryData.rolletPrice, delegate
                                                               {
                                                                   LockAllBtn(false);
                                                                   GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true);
                                                               }, 
                                                               delegate
                                                               {
                                                                   LockAllBtn(false);
                                                                   GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true);
                                                               }))
        {
            return;
        }

        SendRolletStartProtocol();
    }

    /// <summary>
    /// Changing the wheel's contents locks the screen, confirms the coin price in a two-button
    /// message, checks the coins, then sends the change request. Declining, or the coin check's
    /// second callback, unlocks again.
    /// </summary>
    private void OnChangeRotaryEvent(GameObject obj)
    {
        if (mIsLockBtn) { return; }

        LockAllBtn(true);
        ComfirmChangeRotary();
    }

    private void ComfirmChangeRotary()
    {
        TRotaryData rotaryData;
        rotaryData = GFunction.GetRotaryData(mEventId);

        MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(string.Format(GFunction.GetCommStr(60108),rotaryData.changeContentPrice),
         delegate
         {
             CheckCoinForChange();
         },
         delegate
         {
             LockAllBtn(false);
         },
         true);
    }

    private void CheckCoinForChange()
    {
        TRotaryData rotaryData;
        rotaryData = GFunction.GetRotaryData(mEventId);

        if (!GFunction.IsCoinEnough(rotaryData.changeContentPrice, null, delegate
                                                                         {
                                                                             LockAllBtn(false);
                                                                         }
                                                                         ))
        {
            return;
        }

        SendChangeRotaryProtocol();
    }

    /// <summary>
    /// The static SetEventId is called before the page opens, so the reward list has the current
    /// event.
    /// </summary>
    private void OnViewRewardEvent(GameObject obj)
    {
        if (mIsLockBtn) { return; }

        LockAllBtn(true);

        UI_RotaryReward.SetEventId(mEventId);
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.ROTARY_REWARD_LIST, delegate { MonoSingleton<UI_RotaryReward>.Inst.Show(true); }, delegate { UISingleton<UI_RotaryReward>.CloseAndDestroy(); }, "", true, 1);
    }

    /// <summary>
    /// eventStr is converted to an int and used as a text id for the bonus description. Closing the
    /// message unlocks the buttons.
    /// </summary>
    private void OnViewBonusEvent(GameObject obj)
    {
        if (mIsLockBtn) {return;}

        LockAllBtn(true);

        TRotaryData rotaryData = GFunction.GetRotaryData(mEventId);
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetGachaStr(Convert.ToInt32(rotaryData.eventStr)), delegate { LockAllBtn(false); });
    }

    private void OnStopEvent(GameObject obj)
    {
        ((Collider)mStopBtn).enabled = false;
    }

    /// <summary>
    /// Help does not lock the buttons. It only refuses while they are locked.
    /// </summary>
    private void OnViewHelpEvent(GameObject obj)
    {
        if (mIsLockBtn) {return;}

        MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.BATTLE, EHelpShowData.ROLLET);
    }

    /// <summary>
    /// ResetRollet zeroes the speed and targets and clears the stop request before the phase turns
    /// to accelerate. Each spin therefore begins from rest at the current angle, which is not
    /// reset.
    /// </summary>
    private void StartRotary()
    {
        ResetRollet();
        mCurrentPhase = RolletPhase.RolletStartAccelerate;
    }

    private void ResetRollet()
    {
        mCurrentPhase = RolletPhase.RolletStopped;
        mCurrentRotationSpeed = 0;
        mSmoothStartRotation = 0f;
        mTargetRotation = 0f;
        mIsStop = false;
    }

    /// <summary>
    /// The only writer of the angle. Keeping the field and the transform together lets Update treat
    /// the field as the true wheel angle.
    /// </summary>
    private void SetRotaryRotation(float z)
    {
        mCurrentRotation_Z = z;
        mRolletRoot.transform.localRotation = Quaternion.Euler(0f, 0f, z);
    }

    /// <summary>
    /// Picks a landing angle inside slot idx. The slot's centre is -45*idx, and the offset spreads
    /// the result over 40 degrees, from 20 above to 20 below, leaving 2.5 degrees at each edge of
    /// the 45-degree slot. For example, idx 1 with offset 0.5 gives 20 - 45 - 20 = -45. Positive
    /// results, which only slot 0 with an offset under 0.5 gives, move down one turn, so the result
    /// lies in (-360, 0].
    /// </summary>
    private float IndexToRotaion(int idx, float offset)
    {
        offset = Mathf.Clamp01(offset);
        float rot = 20f + -45f * idx + offset * -40f;

        if (rot > 0)   { rot -= 360f; }

        return rot;
    }

    /// <summary>
    /// Floors the angle to its turn boundary, adds the in-turn landing offset and subtracts
    /// offsetRound full turns. For -725, floor(-2.01) = -3 gives -1080, and with offset -45 and 3
    /// turns that is -2205. The boundary is at or below the current angle and the offset is not
    /// positive, so the target is at least offsetRound turns past the current angle.
    /// </summary>
    private float GetTargetRotation(float currentRot, float offset, int offsetRound)
    {
        return Mathf.Floor(currentRot / 360) * 360 + offset + offsetRound * -360f;
    }

    /// <summary>
    /// 目標へ近づくために減速してよい範囲を算出する
    /// </summary>
    private float GetDecelerateRotation(float targetRot, float currentRot)
    {
        // For a target of -2205 and a current angle of -725, the gap is 1480: floor(4.11) - 1 = 3
        // turns gives -2205 + 1080 = -1125, three whole turns before the target. Within one turn,
        // the current angle is returned unchanged.
        float decelerateRot;
        if (Mathf.Abs(targetRot - currentRot) > 360f)
        {
            int round = Mathf.FloorToInt(Mathf.Abs(targetRot -currentRot) / 360f) - 1;
            decelerateRot = targetRot + 360 * round;
        }
        else
        {
            return currentRot;
        }
        return decelerateRot;
    }
#endregion

#region UserFunction
    /// <summary>
    /// The packet carries only the event id, and the client waits for the ROLLET_START reply. The
    /// in-process flag is set as soon as the request goes out.
    /// </summary>
    public void SendRolletStartProtocol()
    {
        PacketData packet = new PacketData();
        packet.Push(mEventId);
        packet.SendMsg((byte)ECommandGroup.ROTARY, (byte)EROTARY_CMD.ROLLET_START, false);

        GData.mSODSocket.StartWaitServer(
            (byte)ECommandGroup.ROTARY,
            (byte)EROTARY_CMD.ROLLET_START,
            packet,
            (Action)null);

        mIsInRotaryProcess = true;
    }

    /// <summary>
    /// Result code 0 is a won item identified by id and group. The loop finds the entry in
    /// mItemInfo with that item id and group, provided the looked-up item belongs to the current
    /// event. That entry's position becomes mGetItemIndex and its slot becomes mGetRolletIndex.
    /// With no match or no slot, it returns without spinning or spending.
    /// </summary>
    public void OnSendRolletStartProtocolResult(byte res, int group, byte id)
    {
        switch (res)
        {
            case 0:
            {
                TRotaryItemData rotaryItemData = GFunction.GetRotaryItemData(id, group);
                int itemIndex = -1;

                for (Int32 i = 0; i < mItemInfo.Count; ++i)
                {
                    TRotaryItemInfo itemInfo = mItemInfo[i];
                    if (itemInfo.itemId != rotaryItemData.itemId)    { continue; }
                    if (itemInfo.groupId != group)                   { continue; }
                    if (rotaryItemData.eventId != mEventId)          { continue; }
                    itemIndex = i;
                    break;
                }

                if (itemIndex == -1) { return; }

                mGetItemIndex = itemIndex;
                int rolletIndex = ItemIdxToRolletIdx(itemIndex);
                if (rolletIndex == -1) { return; }

                mGetRolletIndex = rolletIndex;

                // Spends locally in the same order the start screen offered. A free spin also sets
                // the ROLLET_USED bit in playerFlag2, otherwise one ticket is used, otherwise the
                // event price is deducted from the crystal balance and the HUD is updated.
                if (mFreeCount > 0)
                {
                    --mFreeCount;
                    GData.mRoleData.playerFlag2 = GFunction.SetFlagAtIdx(GData.mRoleData.playerFlag2,
                                                                         (int)EPlayerFlag2.ROLLET_USED,
                                                                         true);
                }
                else if (mTicketCount > 0)  { --mTicketCount; }
                else        
                { 
                    GData.mRoleData.realMoney -= GFunction.GetRotaryData(mEventId).rolletPrice;
                    GUIUpdate.UpdateGem(GData.mRoleData.realMoney, true);
                }

                // The counts and price are redrawn before the spin starts.
                UpdateCrystalCount();

                StartRotary();
                break;
            }
            // Code 1 shows a message and restores the start button. Code 2 shows another message
            // and sends the enter request once it is closed, so the state is reloaded. Other codes
            // only clear the in-process flag.
            case 1:
                mIsInRotaryProcess = false;
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60120, delegate { LockAllBtn(false); GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true); });
                break;
            case 2:
                mIsInRotaryProcess = false;
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60119,
                                                            delegate
                                                            {
                                                                SendEnterRotaryProtocol();
                                                            });
                break;
            default:
                mIsInRotaryProcess = false;
                break;
        }
    }

    /// <summary>
    /// ルーレット変更通信
    /// </summary>
    public void SendChangeRotaryProtocol()
    {
        LockAllBtn(true);

        PacketData packet = new PacketData();
        packet.Push(mEventId);
        packet.SendMsg((byte)ECommandGroup.ROTARY, (byte)EROTARY_CMD.ROLLET_CHANGE, false);

        GData.mSODSocket.StartWaitServer(
            (byte)ECommandGroup.ROTARY,
            (byte)EROTARY_CMD.ROLLET_CHANGE,
            packet,
            (Action)null);
    }

    /// <summary>
    /// On success the new item list replaces the old one, and the cards are redrawn through the
    /// buffer swap, which also unlocks. Failure 1 unlocks with a message, and failure 2 sends the
    /// enter request after its message. Other codes change nothing.
    /// </summary>
    public void OnSendChangeRotaryProtocolResult(byte res, List<TRotaryItemInfo> itemInfo)
    {
        switch (res)
        {
            case 0:
                mItemInfo = itemInfo;
                mCoroutineHandle = CoroutineManager.StartCoroutineEx(RefreshCoroutine());
                break;
            case 1:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60117, delegate { LockAllBtn(false); GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true); });
                break;
            case 2:
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60118, delegate { SendEnterRotaryProtocol(); });
                break;
        }
    }

    /// <summary>
    /// ルーレット入場通信
    /// </summary>
    public static void SendEnterRotaryProtocol()
    {
        // Static, so the reward flow and the failure handlers can call it. The request has no
        // payload, and its reply handler, OnSendEnterRotaryProtocolResult, reloads all four shared
        // fields.
        PacketData packet = new PacketData();
        packet.SendMsg((byte)ECommandGroup.ROTARY, (byte)EROTARY_CMD.ENTER, false);

        GData.mSODSocket.StartWaitServer(
            (byte)ECommandGroup.ROTARY,
            (byte)EROTARY_CMD.ENTER,
            packet,
            (Action)null);
    }

    /// <summary>
    /// Locks the buttons, replaces all four static fields, then redraws through RefreshCoroutine,
    /// which unlocks at its end.
    /// </summary>
    public void OnSendEnterRotaryProtocolResult(ushort eventId, byte freeCount, uint ticketCount, List<TRotaryItemInfo> itemInfo)
    {
        LockAllBtn(true);
        mEventId        = eventId;
        mFreeCount      = freeCount;
        mTicketCount    = ticketCount;
        mItemInfo       = itemInfo;
        mCoroutineHandle = CoroutineManager.StartCoroutineEx(RefreshCoroutine());
    }

    /// <summary>
    /// Joins (1) or leaves (0) the lobby on the ENTER group with sub-command 1. The two methods
    /// differ only in that byte.
    /// </summary>
    private void SendEnterRotaryLobby()
    {
        PacketData packet = new PacketData(true);
        packet.Push<byte>(1);
        packet.SendMsg((byte)ECommandGroup.ENTER, 1, false);
    }

    private void SendLeaveRotaryLobby()
    {
        PacketData packet = new PacketData(true);
        packet.Push<byte>(0);
        packet.SendMsg((byte)ECommandGroup.ENTER, 1, false);
    }

    /// <summary>
    /// ルーレットを初期化する時に呼ぶと良いかと・・・
    /// </summary>
    public static  void SetState(ushort eventId, byte freeCount, uint ticketCount, List<TRotaryItemInfo> itemInfo)
    {
        // Seeds the shared statics without touching any widget, so it can run before the screen is
        // loaded. OnShowCoroutine draws from these values.
        mEventId        = eventId;
        mFreeCount      = freeCount;
        mTicketCount    = ticketCount;
        mItemInfo       = itemInfo;
    }

    /// <summary>
    /// Intro sequence. It switches the music, loads the background, shows the wheel, and draws the
    /// cards into the hidden set along with the counts. The start effect plays for three seconds,
    /// then the change effect, with the card sets swapped at 0.25 seconds. It ends a second later
    /// by unlocking and showing the start button.
    /// </summary>
    private IEnumerator OnShowCoroutine()
    {
        MonoSingleton<AudioSys>.Inst.PlayMusic((int)EMusic.BATTLE);

        yield return CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mBackground, GFunction.GetBgPicFileName(26)));

        GameObjectUtil.SetGobjActive(mRotaryRoot, true);
        UpdateState();
        UpdateCrystalCount();

        GameObjectUtil.SetGobjActive(mStartEffect, true);
        yield return new WaitForSeconds(3f);
        GameObjectUtil.SetGobjActive(mStartEffect, false);
        GameObjectUtil.SetGobjActive(mChangeEffect, true);
        yield return new WaitForSeconds(0.25f);

        for (int idx = 0; idx < 8; ++idx)
        {
            GameObjectUtil.SetGobjActive(mCardObjectAy[idx], false);
        }

        for (int idx = 0; idx < 8; ++idx)
        {
            GameObjectUtil.SetGobjActive(mCardObjectBufferAy[idx], true);
        }

        // Swaps the arrays so mCardObjectAy names the visible set and the next UpdateState writes
        // into the hidden one. Without the swap, a later refresh would overwrite the cards on
        // show.
        GameObject[] cardObjects = mCardObjectAy;
        mCardObjectAy       = mCardObjectBufferAy;
        mCardObjectBufferAy = cardObjects;

        yield return new WaitForSeconds(0.75f);
        GameObjectUtil.SetGobjActive(mChangeEffect, false);

        LockAllBtn(false);
        GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true);
    }

    /// <summary>
    /// The same swap sequence as the intro, without the music, background and start effect.
    /// UpdateState must run before the swap because it fills the buffer set.
    /// </summary>
    private IEnumerator RefreshCoroutine()
    {
        UpdateState();
        UpdateCrystalCount();

        GameObjectUtil.SetGobjActive(mChangeEffect, true);
        yield return new WaitForSeconds(0.25f);

        for (int idx = 0; idx < 8; ++idx)
        {
            GameObjectUtil.SetGobjActive(mCardObjectAy[idx], false);
        }

        for (int idx = 0; idx < 8; ++idx)
        {
            GameObjectUtil.SetGobjActive(mCardObjectBufferAy[idx], true);
        }

        GameObject[] cardObjects = mCardObjectAy;
        mCardObjectAy       = mCardObjectBufferAy;
        mCardObjectBufferAy = cardObjects;

        yield return new WaitForSeconds(0.75f);
        GameObjectUtil.SetGobjActive(mChangeEffect, false);

        LockAllBtn(false);
        GameObjectUtil.SetGobjActive(mStartBtn.gameObject, true);
    }

    /// <summary>
    /// Fills the hidden card set. Card n gets the item whose list position ItemIdxToRolletIdx maps
    /// to n, with group 1 for slot 7, 2 for slot 1, 3 for slots 3 and 5, and 4 for the even slots;
    /// card 0, for example, takes mItemInfo[4]. The bonus button shows only for event ids above 1,
    /// labelled with the text id held in eventName.
    /// </summary>
    private void UpdateState()
    {
        TRotaryItemData rotaryItemData;
        TRotaryData     rotaryData;

        UpdateCrystalCount();

        // 回転スプライト更新
        for (int idx = 0; idx < 8; ++idx)
        {
            switch (idx)
            {
                case 0: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[4].itemId, 4); break;
                case 1: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[1].itemId, 2); break;
                case 2: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[5].itemId, 4); break;
                case 3: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[2].itemId, 3); break;
                case 4: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[6].itemId, 4); break;
                case 5: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[3].itemId, 3); break;
                case 6: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[7].itemId, 4); break;
                case 7: rotaryItemData = GFunction.GetRotaryItemData(mItemInfo[0].itemId, 1); break;
                default: rotaryItemData = new TRotaryItemData(true); break;
            }

            GFunction.SetReward(mCardObjectBufferAy[idx], rotaryItemData.itemData, true, false, false, false, true);
        }

        rotaryData      = GFunction.GetRotaryData(mEventId);

        if (mEventId <= 1)
        {
            GameObjectUtil.SetGobjActive(mBonusBtn.gameObject, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mBonusBtn.gameObject, true);
            mBonusBtnLabel.text             = GFunction.GetCommStr(Convert.ToInt32(rotaryData.eventName));
        }
    }

    private void SetStartBtnInfoDisplay(bool flag)
    {
        GameObjectUtil.SetGobjActive(mStartBtnTextLabel.gameObject, flag);
        GameObjectUtil.SetGobjActive(mStartBtnBackSprite.gameObject, flag);
        GameObjectUtil.SetGobjActive(mStartBtnIconSrpite.gameObject, flag);
    }

    /// <summary>
    /// Locking disables the change, reward, help and start colliders and shows the mask over the
    /// wheel. The bonus and stop buttons are left as they are.
    /// </summary>
    private void LockAllBtn(bool flag)
    {
        mIsLockBtn = flag;
        ((Collider)mChangeBtn).enabled = !flag;
        ((Collider)mRewardBtn).enabled = !flag;
        ((Collider)mHelpBtn).enabled   = !flag;
        ((Collider)mStartBtn).enabled  = !flag;
        GameObjectUtil.SetGobjActive(mRotaryMask, flag);
    }

    /// <summary>
    /// ルーレットを回すのに必要なクリスタル数と、現在持っているクリスタル数を表示する
    /// </summary>
    public void UpdateCrystalCount()
    {
        TRotaryData rotaryData;

        // With free spins, the free label shows and the price and balance are hidden. With
        // tickets, the price shows 0 and the balance box shows the ticket count. Otherwise the
        // event price and the crystal balance are shown.
        if (mFreeCount > 0)
        {
            mStartBtnTextSprite.spriteName = SPRITE_NAME_FREE_START;
            SetStartBtnInfoDisplay(false);
            GameObjectUtil.SetGobjActive(mCrystalRoot, false);
        }
        else if (mTicketCount > 0)
        {
            mStartBtnTextSprite.spriteName  = SPRITE_NAME_NORMAL_START;
            SetStartBtnInfoDisplay(true);
            mStartBtnTextLabel.text         = "0";
            mStartBtnIconSrpite.spriteName = GFunction.GetRewardPicName(26, 0, false);
            mCrystalIcon.spriteName         = GFunction.GetRewardPicName(26, 0, false);
            GameObjectUtil.SetGobjActive(mCrystalRoot, true);

            mCrystalLabel.text              = mTicketCount.ToString();
        }
        else
        {
            rotaryData = GFunction.GetRotaryData(mEventId);

            mStartBtnTextSprite.spriteName  = SPRITE_NAME_NORMAL_START;
            SetStartBtnInfoDisplay(true);
            GameObjectUtil.SetGobjActive(mCrystalRoot, true);

            mStartBtnTextLabel.text        = rotaryData.rolletPrice.ToString();
            mStartBtnIconSrpite.spriteName  = "UIw_51";
            mCrystalIcon.spriteName         = "UIw_51";
            mCrystalLabel.text              = GData.mRoleData.realMoney.ToString();
        }
    }

    /// <summary>
    /// Update acts on the accelerate, cruise and decelerate phases. Stopped falls to the default
    /// case and leaves the angle as it is.
    /// </summary>
    private enum RolletPhase
    {
        RolletStopped,
        RolletStartAccelerate,
        RolletCruse,
        RolletStartDecelerate
    }


    /// <summary>
    /// Scrolls the broadcast text leftward from x 1600. Labels up to 700 wide end at -355 after
    /// 11.73 seconds. Wider labels end further left by the extra width, at the same 0.006 seconds
    /// per unit of travel: width 1000 ends at -655 after (1600 + 655) * 0.006 = 13.53 seconds, and
    /// width 700 would give the fixed 11.73.
    /// </summary>
    public void UpdateSystemMessage()
    {
        mSystemMsgLabel.text = GData.mRotaryBroadcastStr;

        mSystemMsgLabelTween.from = new Vector3(1600, -1, 0);

        if (mSystemMsgLabel.width <= 700)
        {
            mSystemMsgLabelTween.to = new Vector3(-355, -1, 0);
            mSystemMsgLabelTween.duration = 11.73f;
        }
        else
        {
            mSystemMsgLabelTween.to = new Vector3(-(mSystemMsgLabel.width - 700) - 355, -1, 0);
            mSystemMsgLabelTween.duration = (1600f + (mSystemMsgLabel.width - 700 + 355)) * 0.006f;
        }

        // Restarting from the beginning lets a new message replace one that is still scrolling.
        mSystemMsgLabelTween.ResetToBeginning();

        mSystemMsgLabelTween.PlayForward();
    }

    public void UpdateSystemMessageDelayed()
    {
        mSysMsgcoroutineHandle = CoroutineManager.StartCoroutineEx(WaitAndUpdateSystemMessage());
    }

    /// <summary>
    /// Waits five seconds. If the tween is still active, it then yields every frame until the tween
    /// passes 90 percent, so a running message is mostly shown before being replaced.
    /// </summary>
    private IEnumerator WaitAndUpdateSystemMessage()
    {
        yield return new WaitForSeconds(5f);

        if (mSystemMsgLabelTween.isActiveAndEnabled)
        {
            while (mSystemMsgLabelTween.Factor <= 0.9f) { yield return (true); }
        }

        UpdateSystemMessage();
    }

#endregion

#region Util
    /// <summary>
    /// Maps a list position to a wheel slot. Position 0 goes to the first-prize slot 7, position 1
    /// to the second-prize slot 1, positions 2 and 3 to the third-prize slots 3 and 5, and
    /// positions 4 to 7 to the even normal slots. Anything else gives -1, which the start reply
    /// treats as no spin.
    /// </summary>
    private int ItemIdxToRolletIdx(int itemIdx)
    {
        switch (itemIdx)
        {
            case 0: return 7;
            case 1: return 1;
            case 2: return 3;
            case 3: return 5;
            case 4: return 0;
            case 5: return 2;
            case 6: return 4;
            case 7: return 6;
            default: return -1;
        }
    }
#endregion

#region InfoFrame
    /// <summary>
    /// Reassigns the dialog buttons' click handlers on every call, so only the latest pair is
    /// active. It hides the reward panel and shows the confirmation.
    /// </summary>
    private void OpenConfirmInfoFrame(string msg, UIEventListener.VoidDelegate okFunc, UIEventListener.VoidDelegate cancelFunc)
    {
        UIEventListener.Get(mConfirmOk.gameObject).onClick      = okFunc;
        UIEventListener.Get(mConfirmCancel.gameObject).onClick  = cancelFunc;
        mConfirmMsg.text                                        = msg;
        GameObjectUtil.SetGobjActive(mRewardInfo, false);
        GameObjectUtil.SetGobjActive(mConfirmInfo, true);
        GameObjectUtil.SetGobjActive(mInfoRoot, true);
    }

    /// <summary>
    /// The tap collider over the reward carries okFunc, which is the spin's closing handler.
    /// </summary>
    private void OpenRewardInfoFrame(TCommItemData reward, UIEventListener.VoidDelegate okFunc)
    {
        UIEventListener.Get(mRewardTouch.gameObject).onClick  = okFunc;
        GameObjectUtil.SetGobjActive(mConfirmInfo, false);
        GameObjectUtil.SetGobjActive(mRewardInfo, true);
        GFunction.SetReward(mRewardObject, reward, true, false, false, false, false);
        GameObjectUtil.SetGobjActive(mInfoRoot, true);
    }

    private void CloseInfoFrame()
    {
        GameObjectUtil.SetGobjActive(mInfoRoot, false);
    }
#endregion

#region Cache
    /// <summary>
    /// Holds a coin balance until the reward dialog is tapped. A second call before that overwrites
    /// the first, and SaveCrystalCache works the same way for crystals.
    /// </summary>
    public void SaveCoinCache(uint cache)
    {
        mCoinCache      = cache;
        mCoinCached     = true;
    }

    public void SaveCrystalCache(uint cache)
    {
        mCrytalCache    = cache;
        mCrytalCached   = true;
    }
#endregion
}

/// <summary> Main kinds of the wheel messages: ROTARY on the game socket (SODProtocol.NetMsg_014_022-024), ENTER on the MFC socket (the lobby whose broadcasts are MFCProtocol.NetMsg_130_001). </summary>
public enum ECommandGroup : byte
{
    ROTARY = 14,
    ENTER = 130
}

/// <summary> Sub kinds of the wheel requests. </summary>
public enum EROTARY_CMD : byte
{
    /// <summary>
    /// ENTER carries no payload, and the other two carry the event id.
    /// </summary>
    ENTER = 22,
    ROLLET_START = 23,
    ROLLET_CHANGE = 24
}

/// <summary> Bit indexes of TRoleData.playerFlag2. </summary>
public enum EPlayerFlag2
{
    /// <summary>
    /// Set in playerFlag2 when a start reply uses up a free spin.
    /// </summary>
    ROLLET_USED = 4
}

/// <summary> Background music ids. </summary>
public enum EMusic
{
    /// <summary>
    /// UI plays when the screen is hidden, and BATTLE when it is shown.
    /// </summary>
    UI = 2,
    BATTLE = 16
}
