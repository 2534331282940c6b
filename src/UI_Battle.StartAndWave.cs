/*
 * Runs the opening of a battle and of each wave on the battle screen: the victory-conditions
 * panel, the fire-start effect, the wave banner, the boss effect and the start of each round.
 * UIport_Start_Control begins the chain, and either a tap on the panel or the timeout in
 * IE_Start_Control leads to OpenFireStartEffect. With more than one wave, control goes straight on
 * to UIport_WaveControl. With one wave it waits for the start effect, then the boss effect if
 * there is one, and ends in FirstDoFire. mOneWaveHaveBoss and OneWhoFirstRound carry the start
 * arguments across these delayed steps, and the nested structs group widget references and timing
 * values.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
public partial class UI_Battle : UISingleton<UI_Battle>
{
    /// <summary>
    /// Both arguments are stored in fields because coroutines and the click handler read them
    /// later. The click handler is set before the panel is shown, so a tap as soon as it appears is
    /// already handled.
    /// </summary>
    public void UIport_Start_Control(string VictoryText, bool _OneWaveHaveBoss, int WhoFirstRound)
    {
        CloseInfoOnChangeTime();
        mOneWaveHaveBoss = _OneWaveHaveBoss;
        OneWhoFirstRound = WhoFirstRound;
        Info_Set_Start1_VictoryConditions(VictoryText);
        UIEventListener.Get(MonoSingleton<UI_Battle>.Inst.mInfo_Start1_VictoryConditions).onClick = OpenFireStartEffect;
        BattleStateControl(BattleControlState.StartPrepare);
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mInfo_Start1_VictoryConditions, true);
        // The timeout only calls OpenFireStartEffect if the panel is still active, so a tap that
        // already hid it is not followed by a second start effect.
        StartCoroutine(IE_Start_Control());
    }

    /// <summary>
    /// Reached by a tap, where AA is the tapped object, or by the timeout, which passes this
    /// component's own gameObject; AA is not read.
    /// </summary>
    private void OpenFireStartEffect(GameObject AA)
    {
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mInfo_Start1_VictoryConditions, false);
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mInfo_Start2_FightingBeganEffects, true);
        MonoSingleton<AudioSys>.Inst.PlaySound(101);
        StartCoroutine(IE_OpenFireStartEffect());
        // Exactly one path calls UIport_WaveControl. With two or more waves, this call shows the
        // wave banner at once, beside the start effect. With one wave, IE_OpenFireStartEffect
        // makes the call after its delay.
        if (BattleSys.maxWave <= 1)
        {
            return;
        }
        UIport_WaveControl(mOneWaveHaveBoss);
    }

    /// <summary> The wave being shown, counted from 1. </summary>
    public uint Wave { get { return BattleSys.nowWave; } }

    /// <summary>
    /// Entry point for each wave; cooldowns are reset on every call, and HaveBoss decides whether
    /// the boss effect comes before the first round.
    /// </summary>
    public void UIport_WaveControl(bool HaveBoss)
    {
        CloseInfoOnChangeTime();
        UIport_AllMemberCDReset();
        // A one-wave battle has no banner. With a boss, the effect runs and IE_BossEffect later
        // calls FirstDoFire; without one, the round starts now.
        if (BattleSys.maxWave <= 1)
        {
            if (HaveBoss)
            {
                OpenBossEffect();
            }
            else
            {
                FirstDoFire();
            }
            return;
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(101);
        BattleStateControl(BattleControlState.StartPrepare);
        // The banner text is read from BattleSys at this call, for example "2" and "3" for the
        // second of three waves.
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mInfo_Wave, true);
        UILabel uILabel = mWave_Now;
        uILabel.text = BattleSys.nowWave.ToString();
        UILabel uILabel2 = mWave_Max;
        uILabel2.text = BattleSys.maxWave.ToString();
        // For multi-wave battles, the rest of the boss handling and the round start are left to
        // this coroutine.
        StartCoroutine(_WaitFrame_BossTimmingAndFire(HaveBoss));
    }

    private void OpenBossEffect()
    {
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mInfo_BossEffects, true);
        MonoSingleton<AudioSys>.Inst.PlaySound(163);
        // The volume is saved before it is cut so IE_BossEffect can put it back. For example, a
        // BGMVol of 0.8 drops to 0.24 during the effect and returns to 0.8.
        mLastBGM_Vol = MonoSingleton<AudioSys>.Inst.BGMVol;
        MonoSingleton<AudioSys>.Inst.BGMVol = MonoSingleton<AudioSys>.Inst.BGMVol * 0.3f;
        StartCoroutine(IE_BossEffect());
    }

    /// <summary>
    /// The victory conditions stay up for Time_VictoryConditions; fire opens by itself if the panel
    /// was not tapped by then.
    /// </summary>
    private System.Collections.IEnumerator IE_Start_Control()
    {
        yield return new WaitForSeconds(Time_VictoryConditions);
        if (mInfo_Start1_VictoryConditions.activeSelf)
        {
            OpenFireStartEffect(gameObject);
        }
    }

    /// <summary>
    /// Hides the start effect after Time_StartFireEffect. A battle of one wave goes on from here;
    /// longer ones already went on to the wave banner in OpenFireStartEffect.
    /// </summary>
    private System.Collections.IEnumerator IE_OpenFireStartEffect()
    {
        yield return new WaitForSeconds(Time_StartFireEffect);
        GameObjectUtil.SetGobjActive(mInfo_Start2_FightingBeganEffects, false);
        if (BattleSys.maxWave <= 1)
        {
            UIport_WaveControl(mOneWaveHaveBoss);
        }
    }

    /// <summary>
    /// Ends the boss effect after Time_BossTime and puts the music back. In a battle of one wave
    /// the first round starts here; otherwise the wave banner started it.
    /// </summary>
    private System.Collections.IEnumerator IE_BossEffect()
    {
        yield return new WaitForSeconds(Time_BossTime);
        GameObjectUtil.SetGobjActive(mInfo_BossEffects, false);
        MonoSingleton<AudioSys>.Inst.BGMVol = mLastBGM_Vol;
        if (BattleSys.maxWave <= 1)
        {
            FirstDoFire();
        }
    }

    /// <summary>
    /// Box data is refreshed before the round starts, and OneWhoFirstRound at this point is the
    /// side given to UIport_Start_Control.
    /// </summary>
    private void FirstDoFire()
    {
        UIport_UpdateBoxData_All();
        UIport_SetRoundStart(OneWhoFirstRound);
    }

    /// <summary>
    /// A value of 0 shows our round banner and 1 shows the enemy's. Any other value only closes the
    /// earlier info and plays the sound.
    /// </summary>
    private void UIport_Print_Round(int WhoRound)
    {
        CloseInfoOnChangeTime();
        MonoSingleton<AudioSys>.Inst.PlaySound(101);
        switch (WhoRound)
        {
        case 0:
            GameObjectUtil.SetGobjActive(mRoundObject_We, true);
            break;
        case 1:
            GameObjectUtil.SetGobjActive(mRoundObject_Enemy, true);
            break;
        }
    }

    /// <summary>
    /// Guarded by the last value set, so a repeated call with the same flag does nothing, and the
    /// tutorial overrides below are re-evaluated only when the flag changes.
    /// </summary>
    public void UIport_Switch_AttackCheck(bool TrueToHaveAttack)
    {
        if (mRireTimeHaveAttack == TrueToHaveAttack)
        {
            return;
        }
        mPrepareTimeRun = TrueToHaveAttack;
        mRireTimeHaveAttack = TrueToHaveAttack;
        // During the tutorial, an active step 201 stops the preparation timer. The listed 205
        // sub-steps that return 2 let it follow the flag, and any other active 205 step stops it.
        // The specific 205 checks have to come before the general one, or they would never be
        // reached.
        if (GData.mIsNovice)
        {
            if (UI_NoviceTeaching.CheckStep(201, -1) > 0)
            {
                mPrepareTimeRun = false;
            }
            else if (UI_NoviceTeaching.CheckStep(205, 205040) == 2 || UI_NoviceTeaching.CheckStep(205, 205050) == 2 || UI_NoviceTeaching.CheckStep(205, 205054) == 2 || UI_NoviceTeaching.CheckStep(205, 205056) == 2)
            {
                mPrepareTimeRun = TrueToHaveAttack;
            }
            else if (UI_NoviceTeaching.CheckStep(205, -1) > 0)
            {
                mPrepareTimeRun = false;
            }
        }
        // The change and item masks are always set to the inverse of the flag.
        if (TrueToHaveAttack)
        {
            ButtonMaskControl(mButton_Change, false);
            ButtonMaskControl(mButton_Item, false);
        }
        else
        {
            ButtonMaskControl(mButton_Change, true);
            ButtonMaskControl(mButton_Item, true);
        }
    }

    /// <summary>
    /// Side 0 starts our round, and any other value takes the enemy branch, though only 1 shows a
    /// banner.
    /// </summary>
    public void UIport_SetRoundStart(int WhoRound)
    {
        BattleStateControl(BattleControlState.StartPrepare);
        // BattleSys is told whose turn it is before any of the UI changes below.
        BattleSys.newTurnStart(WhoRound == 0);
        OneWhoFirstRound = WhoRound;
        UIport_CloseAllInfo();
        if (WhoRound == 0)
        {
            // This call returns early when the flag is already false, so the masks are set again
            // explicitly below instead of being left to it.
            UIport_Switch_AttackCheck(false);
            EnemyHpBarActivityAll(true);
            Info_Menu_OpenClose(false);
            UIport_AllMemberCDReset();
            GameObjectUtil.SetGobjActive(mInfo_RoundTime, true);
            ButtonMaskControl(mButton_Change, true);
            ButtonMaskControl(mButton_Item, true);
            ButtonMaskControl(mButton_Over, true);
            if (GData.mIsNovice)
            {
                if (UI_NoviceTeaching.CheckStep(205, 532) == 2)
                {
                    UI_NoviceTeaching.CheckNovice(205, 5311);
                }
                else if (UI_NoviceTeaching.CheckStep(205, 205054) == 2)
                {
                    mCanChange_Start = true;
                    ButtonMaskControl(mButton_Change, true);
                }
            }
        }
        else
        {
            Info_Menu_OpenClose(false);
            UIport_AllMemberCDReset();
            GameObjectUtil.SetGobjActive(mDoTaskPoint, false);
            BigAttackTipFrameClose();
            EnemyHpBarActivityAll(false);
            UIport_Switch_AttackCheck(false);
            GameObjectUtil.SetGobjActive(mDottedline_Object, false);
            GameObjectUtil.SetGobjActive(mInfo_RoundTime, false);
            // UIport_Switch_AttackCheck(false) has just set the change and item masks to true, so
            // these later calls are what leave them false on the enemy's round.
            ButtonMaskControl(mButton_Change, false);
            ButtonMaskControl(mButton_Item, false);
            ButtonMaskControl(mButton_Over, false);
            if (GData.mIsNovice && UI_NoviceTeaching.CheckStep(205, 532) == 2)
            {
                UI_NoviceTeaching.CheckNovice(205, 5312);
            }
        }
        UIport_Print_Round(WhoRound);
        // Passing the maximum as both values shows a full bar at the start of every round.
        UIport_SetBattleTimeBar(mPrepareTime_Max, mPrepareTime_Max);
        UIport_RoundTime_Control();
        mRoundTextTime = 1f;
        if (GData.mIsNovice)
        {
            if (UI_NoviceTeaching.CheckNovice(201, 1) || UI_NoviceTeaching.CheckNovice(201, 201011) || UI_NoviceTeaching.CheckNovice(201, 8) || UI_NoviceTeaching.CheckNovice(201, 9) || UI_NoviceTeaching.CheckNovice(201, 191))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Instances made with the constructor get their own empty list; default(BuffStateData) would
    /// leave BuffStateSprite null.
    /// </summary>
    private struct BuffStateData
    {
        /// <summary>
        /// Two seconds, shared by every instance because it is a const.
        /// </summary>
        public const float BuffState_ChangeInterval = 2f;

        public float BuffState_ChangeTime;

        public int BuffState_Row;

        public bool BuffStateRunCheck;

        public List<UISprite> BuffStateSprite;

        public GameObject BuffBackObj;

        /// <summary>
        /// The bool argument is ignored. Its only job is to allow a constructor that sets every
        /// field, since older C# does not allow a parameterless struct constructor.
        /// </summary>
        public BuffStateData(bool AA)
        {
            BuffState_ChangeTime = 0f;
            BuffState_Row = 0;
            BuffStateRunCheck = false;
            BuffStateSprite = new List<UISprite>();
            BuffBackObj = null;
        }
    }

    private struct NoviceTutorialContent
    {
        public ushort CharHeadId;

        public string ContentText;

        /// <summary>
        /// The flag is ignored here too. The constructor gives ContentText an empty string instead
        /// of the null a default struct would hold.
        /// </summary>
        public NoviceTutorialContent(bool flag)
        {
            CharHeadId = 0;
            ContentText = string.Empty;
        }
    }

    private struct HitCountPrint
    {
        public GameObject rootObject;

        public UILabel HitLabel_1;

        public UILabel HitLabel_2;

        public UILabel HitLabel_3;

        public UILabel DamageLabel;

        public GameObject BustOn;

        public GameObject BustOff;

        public GameObject FeverOn;

        public GameObject FeverOff;

        public GameObject BustHit;

        public GameObject FerverHit;

        public UIPanel HitPanel;

        public GameObject FB_Seat;

        /// <summary>
        /// SetObject does not fill this tweener.
        /// </summary>
        public Tweener TweenColor;

        /// <summary>
        /// Fills the widget fields from named children of rootObject, and does nothing if
        /// rootObject is unset. Because this is a struct method, it must be called on the stored
        /// variable. Calling it on a copy, such as a list element read by index, loses the
        /// references it finds.
        /// </summary>
        public void SetObject()
        {
            if (rootObject == null)
            {
                return;
            }
            HitLabel_1 = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20068)).GetComponent<UILabel>();
            HitLabel_2 = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20100)).GetComponent<UILabel>();
            HitLabel_3 = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20132)).GetComponent<UILabel>();
            BustOn = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20164));
            BustOff = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20172));
            FeverOn = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20180));
            FeverOff = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20188));
            BustHit = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20196));
            FerverHit = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20204));
            DamageLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20212)).GetComponent<UILabel>();
            HitPanel = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20232)).GetComponent<UIPanel>();
            FB_Seat = GameObjectUtil.FindChildGameObjectByName(rootObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(20252));
        }
    }

    public partial struct DamagePrint
    {
        /// <summary>
        /// Each instance groups one root object with three labels, two critical sprites and five
        /// tweeners; none of them is assigned in this code.
        /// </summary>
        public GameObject rootObject;

        public UILabel yellowLabel;

        public UILabel whiteLabel;

        public UILabel greenLabel;

        public UISprite Critical1;

        public UISprite Critical2;

        public Tweener printPosTweener;

        public Tweener printPosTweener2;

        public Tweener printScaleTweener;

        public Tweener disappearTweener_move;

        public Tweener disappearTweener_remove;
    }
}
