/*
 * Battle-screen UI for turn-based combat: constants, the widgets and timers it drives, and the
 * input handlers that forward player actions to BattleSys. Most handlers only act while
 * BattleState is Rire_Time and the slot is not locked; BattleSys answers those lock and ability
 * checks. A character-box press records the pointer position and shows the action hint
 * (mDoTaskPoint). The matching release reads that position to decide between defend and special
 * attack by swipe direction, then always hides the hint and tip frame. Volume handlers keep
 * AudioSys volumes, the menu sliders and the toggle labels in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public partial class UI_Battle : UISingleton<UI_Battle>
{
    //---------------------------------------
    // 常數設定.
    //---------------------------------------
    //體石數量預設值(增加多個BOSS狀態)
    private const int BossStateCountMax = 6;
    //伤害数值生成数
    private const int DamageNumCountMax = 3;

    /// <summary>
    /// Sizes both six-slot buff arrays below, mItemBuffState and mChangeBuffState, so changing it
    /// resizes both.
    /// </summary>
    public const int BUFF_MAX_COUNT = 6;

    private const int CHAT_ICON_NUM = 40;

    private const int CHAT_SHOW_NUM = 3;

    public const int WhoRound_We = 0; //玩家的回合
    public const int WhoRound_Enemy = 1; //敵人的回合

    private const float Time_VictoryConditions = 2f;
    private const float Time_StartFireEffect = 1.5f; //動畫結束時間
    private const float Time_BossTime = 3f;
    private const float Time_WaveText = 1.5f;
    private const float Time_ClearRoundTextTime = 1f; //清出回合標示時間
    private const float Time_BigAttackShow = 0.7f; //剩餘時間小於等於幾秒時開始黑幕

    private const float Time_ComboTime = 2.5f;

    private const float Time_BattleGameFinish_Time = 1.5f; //結算黑幕結束時間

    private const float Time_ConnectAttackSupTime = 1f; //繼續連擊提示文字顯示時間

    //---------------------------------------
    // 遊戲進行時的主要狀態(用來讓畫面上顯示提示等等)
    //---------------------------------------
    public const int MainState_Normal = 0; // 一般狀態.
    /// <summary>
    /// These MainState values are not contiguous: they jump from 2 to 4, and no constant here uses
    /// 3.
    /// </summary>
    public const int MainState_Defense = 1; // 發動防禦
    public const int MainState_DistanceNot = 2; // 還不能攻擊(要等回合滿點)
    public const int MainState_Die = 4; // 血量沒有 無法行動
    public const int MainState_BpNoEnough = 5; // BP不足無法發動
    public const int MainState_Abnormal = 6; // 角色狀態異常無法行動
    public const int MainState_System = 7; // 系統狀態

    /// <summary>
    /// Static, so every UI_Battle instance shares one camera reference.
    /// </summary>
    public static Camera mMainCamera;

    /// <summary>
    /// Static flag, shared across instances rather than held per battle screen.
    /// </summary>
    public static bool mCheckFinish;

    //---------
    // 立繪.
    //---------
    public GameObject mStandParent; // 立繪的父系Parent.

    public GameObject[] mStand;

    public GameObject[] mStandOut;

    private bool mSetReady;

    /// <summary>
    /// Cache keyed by a ushort id, so a texture already loaded once can be reused instead of loaded
    /// again.
    /// </summary>
    private Dictionary<ushort, Texture2D> mDic_CharTexture2D_Save; // 存取開啟過的角色CHIP素材.

    //--------------
    // Battle_Item object and call.
    //--------------
    private BuffStateData[] mItemBuffState = new BuffStateData[UI_Battle.BUFF_MAX_COUNT]; // 物品造成的狀態

    private BuffStateData[] mChangeBuffState = new BuffStateData[UI_Battle.BUFF_MAX_COUNT]; // 交換造成的狀態
    //--------------

    //--------------
    // 其他的暫時性.
    //--------------
    private float mLastBGM_Vol; // 暫停戰鬥音樂時 用來記錄播放前的數值.
    /// <summary>
    /// Holds a callback for closing the connection popup; it stays null until something assigns it.
    /// </summary>
    private System.Action mCloseFunction_Connect; // 用來關閉連線彈出視窗的使用.

    private List<SystemMsgData> mSystemLabelData = new List<SystemMsgData>();

    //---------
    // 回合事件
    //---------
    public List<Com_Battle_CharacterBox> BattleCharacterBox_cs; // 回合制戰鬥下方表示的CharacterBox

    /// <summary>
    /// Gates the character-box handlers in this file: pressing, swiping and long clicking only
    /// trigger actions while this is Rire_Time.
    /// </summary>
    public BattleControlState BattleState; // 戰鬥控制畫格.

    /// <summary>
    /// Pointer position captured on press and consumed on release; Vector3.zero means no press is
    /// recorded, and the release handler resets it to zero after each swipe check.
    /// </summary>
    private Vector3 Box_MouseTouch_Pos; // 用來判定是否為CharacterBox上滑.
    //---------
    // 回合事件
    //---------
    private ObscuredBool mRunCd;
    private ObscuredBool mCanUseItem_Start; // 用來讓Item可以事後才解鎖.
    private ObscuredBool mCanChange_Start; // 用來讓Change可以事後才解鎖.
    private ObscuredBool mCanOver_Start; // 用來讓RoundOver可以事後才解鎖.
    private ObscuredBool mCanAuto_Start; // 用來讓Auto可以事後才解鎖.
    private ObscuredBool mRireTimeHaveAttack; // 是否有攻擊成功.(攻擊成功才需要被簡易演出)
    private ObscuredBool mPrepareTimeRun; // 開戰時的準備時間.
    private ObscuredBool mPrepareTimeRun_Connect; // 連戰時的準備時間.
    private ObscuredBool mComboContinueCheck;
    private ObscuredBool mComboCdRunSwi;
    private ObscuredBool mItemUseMsgTimeRunSwi;
    private bool mMenuOpenSwi;
    //---------
    private float mActCount_Now; // 行動累計值目前的數值.
    private float mActCount_Next; // 行動累計的下一擋的值.
    private float mActCount_Max; // 行動累計的最大值.

    /// <summary>
    /// Obscured doubles for the opening preparation timer; PrepareTime_Now exposes the current
    /// value as a plain double.
    /// </summary>
    private ObscuredDouble mPrepareTime_Max; // 開戰時跑滿的準備時間.
    private ObscuredDouble mPrepareTime_Now; // 開戰時目前跑去的準備時間.
    private ObscuredDouble mConnect_PrepareTime_Finish; // 準備時間到時時間.

    /// <summary>
    /// Public counter, writable from outside this class, alongside the mGetItemCount label.
    /// </summary>
    public int GetItemCountS;
    private bool mOneWaveHaveBoss;
    public ObscuredInt OneWhoFirstRound; // 決定最一開始是誰先攻.


    //---------
    // 各種時間
    //---------
    private float mRoundTextTime; // 開始&結束時自動跑的大的回合資訊.
    private float mBigAttackLockTime; // 發動超必後一段時間不能啟動,等動畫都播完.
    private float mBigAttackPrintTime; // 發動超必時的黑幕時間.
    private float mSimpleAvgCloseTime; // 簡易演出的關閉時間.
    private float mComboHitTime;
    private float mConnectAttackSupTime;
    private double mItemUseMsgTime;

    private double[] mChatShowTime;
    /// <summary>
    /// 聊天室背景語音
    /// </summary>
    public List<int> ChooseCharacter;
    /// <summary>
    /// 存取語音背景文字
    /// </summary>
    private List<NoviceTutorialContent> SimpleAvgTalkSave; // 透過SimpleAvgTalk來製造一個由上往下跑的簡易劇情演出.(魔人對話)
    //---------
    // 按鈕
    //---------
    private GameObject mButton_Item; // 使用道具按鈕.
    
    private GameObject mButton_Change; // 更換隊伍按鈕.
    
    private GameObject mButton_Over; // 結束回合按鈕.
    
    private GameObject mButton_Auto; // 自動戰鬥按鈕.
    
    private GameObject mButton_Menu; // 功能選單按鈕.
    
    private GameObject mButton_Config; // 主選單設定按鈕.
    
    private GameObject mButton_Party; // 確認隊伍按鈕.
    
    private GameObject mButton_Help; // 確認幫助說明.
    private GameObject mButton_Team; // 確認隊伍狀態.
    
    private GameObject mButton_Flee; // 逃離戰鬥,改名退出
    
    
    //---------
    // 戰鬥資訊
    //---------
    //敵我表演物件

    private UISprite mActBar; // 行動累計條.

    private UISprite mActNextBar; // 行動累計條的下一擋的表示.

    private UILabel mActText; // 行動累計條的顯示文字.
    
    private UISprite mBattle_BigAttackBackground; // 超必殺的黑幕
    
    private GameObject mBackgroundSet_BG; // 用來變換BG用.(透過運行元素來判定,控制用)

    
    private GameObject mDoTaskPoint; // 任務檢查(開關LockButton)
    
    private GameObject mDoTaskPoint_BigAttack; // 開啟超必的圖表
    
    private GameObject mDoTaskPoint_Def; // 開啟防禦的圖表
    
    
    private GameObject mInfo_DropCrystal; // 顯示取得體石效果.
    
    //---------
    // 點線表示:會在指點位置移動
    //---------
    private GameObject mDottedline_Object; // 點線表示物件.

    private GameObject[] mDottedline_Target; // 用來紀錄插入點的座標等等.

    private float[] mDottedLine_TargetTime; // 用來決定顯示時間.

    public UILabel mGetItemCount;
    
    // 血條
    // Player的面板裡有個介面是顯示血條.(Enemy的部分目前還是要顯示HP16/128 這樣的格式)
    // 會有五種HP表示方式：
    // 1.Player_Single
    // 2.Player_Party
    // 3.Enemy_Normal
    // 4.BOSS
    // 5.BOSS_Extra
    private GameObject mEnemyHpBar_S; // 某些狀態的表示
    private GameObject mPlayerHpBar_P; // 下方表示狀態列.

    /// <summary>
    /// Keyed by a byte member index rather than stored in an array, so only indices that have been
    /// added exist.
    /// </summary>
    private Dictionary<byte, TargetHpInfo> mEnemyHpS; // 個人的血量管理 用中括號帶0~8來取得.

    private GameObject mInfo_DamageHp_New; // 浮游殘血表示新模型
    private GameObject mDamageHp_Text_New; // 浮游殘血表示新模型的文字

    /// <summary>
    /// Floating damage numbers grouped per byte key, with mDamage_Count holding an index per slot.
    /// </summary>
    private Dictionary<byte, List<DamagePrint>> mDic_DamageNumber; // 管理傷害浮動文字數值
    private int[] mDamage_Count; // 管理的表示Index
    //----------
    // 連擊
    //----------
    private ChatMsgInfo ConnectAttackSup; // 連擊補助工具.
    //---------
    // 單一行動
    //---------
    private GameObject mInfo_WaitTime;
    private UILabel mWaitTimeText_Connect;
    private float mWaitTimeSec;//單一行動時間計時

    private GameObject mRoundObject_We; // 進行回合表示用.[在更換Texture順序時容易有錯].
    private GameObject mRoundObject_Enemy; // 進行回合表示用.[在更換Texture順序時容易有錯].

    //
    // 回合時間控制
    //
    private GameObject mInfo_RoundTime; // 回合時間統一表示顯示.
    private UILabel RoundTimeLabel; // 回合時間統一表示顯示的文字.

    private Color mRoundTime_OrigColor; // 遠本的顏色

    private GameObject mInfo_CloseTouch; // 用來關閉一開始滑過的角色指令.
    private GameObject mInfo_TipLable; // 提示訊息.
    private float mTipLableTime;
    private GameObject mInfo_ItemBox; // 使用道具的訊息框

    private GameObject mInfo_BigAttackDetailPrint; // 開戰前的強制發動超必面板

    private GameObject mInfo_Start1_VictoryConditions; // 開戰時的過場特效模式1
    private GameObject mInfo_Start2_FightingBeganEffects; // 開戰時的過場特效模式2

    private GameObject mInfo_BossEffects; // BOSS出現時的效果.
    private GameObject mInfo_Wave; // WAVE數表示.

    private UILabel mWave_Now;
    private UILabel mWave_Max;

    //-------------
    // 簡易演出用
    //-------------
    private GameObject mSimpleAvg_Object; // 簡易演出框架
    private UITexture mSimpleAvg_MainSprite; // 立繪
    private Com_TextMove mSimpleAvg_Text; // 橫向滑動文字.

    // "超必殺"
    private GameObject mBigAttackParent;
    private GameObject[] mBigAttack_Object; // 超必殺過場背景的集合
    private GameObject mBigAttack_SpeedLine; // 筆觸
    
    private GameObject mBigAttackText_Object; // 發動超必的文字物件
    
    private UILabel mBigAttack_ChainText1; // 連發數的文字
    
    private UILabel mBigAttack_ChainText2; // 連發數的文字+
    private UILabel mBigAttack_BigAttackName; // 超必殺招式的名字
    
    //Combo用
    private int mComboCount;
    private HitCountPrint Info_Combo;
    
    //---------
    // 選單用
    //---------
    private GameObject mMenu_Object; // 選單背景

    private GameObject mMenu1_Object; // 選單按鈕1

    private GameObject mMenu1_BGMSlider; // BGM調整.

    private GameObject mMenu1_SESlider; // SE調整.

    private GameObject mMenu1_BGMSwitch; // BGM開關切換.

    private GameObject mMenu1_SESwitch; // SE開關切換.
    
    private GameObject mMenu1_CloseButton; // 關閉選單

    private GameObject mMenu2_Object; // 選單按鈕2

    private GameObject mMenu2_SureFleeButton; // 確認逃跑.

    private GameObject mMenu2_CancelButton; // 取消逃跑.

    private GameObject mInfo_OverRound; // 結束回合時的確認面板.

    private GameObject mOverRound_Sure; // 確定結束確認.
    private GameObject mOverRound_No; // 不結束回合確認.

    //---------
    // 換隊選單
    //---------
    private GameObject mInfo_Change; // 更換隊伍界面.

    private GameObject[] mChange_BattleTeam; // 戰鬥中隊伍表示.

    private TCharacter_BattleData[] mChange_BattleData_Battle; // 戰鬥中的對應隊伍資訊.
    private GameObject mChange_Sure; // 確認提示按鈕.
    
    private GameObject mChange_Close; // 關閉按鈕.
    
    private GameObject mChange_MainPicture; // 主視覺圖.
    private GameObject mChange_ChooseMaskParent; // 用來做對應黑幕顯示的開關
    private List<GameObject> mChange_ChooseMask; // 對應的黑幕.

    //---------
    // 使用道具
    //---------
    private GameObject mInfo_UseItemObject; // 使用道具時出現的界面.

    private GameObject mUseItemObject_Page3; // 使用道具時出現的第三個頁面.

    private TItemData mUseItemObject_NowSelect = default(TItemData); // 使用道具時用來存取目前選到的使用道具.

    private int mUseItemObject_NowSelectIndex; // 使用道具時用來存取目前的道具的資料.
    private GameObject mUseItemObject_BackButton; // 使用道具時的返回按鈕.

    private GameObject mUseItemObject_CloseButton; // 使用道具時的關閉按鈕.

    private GameObject mUseItemObject_ItemName; // 使用道具時用來顯示道具名稱的物件.

    private GameObject mUseItemObject_ContentBox; // 道具應用表格.

    private GameObject mUseItemObject_ItemBpCost; // 道具消耗BP限定.

    private GameObject mUseItemObject_ItemCount; // 道具持有紀錄.

    private GameObject mUseItemObject_UseButton; // 道具使用按鈕.

    private List<byte> mUseItemObject_TargetMember; // 用來標示可以用來使用的對象(多對象時使用)
    private List<GameObject> mUseItemObject_UseIconS; // 用來存取使用道具時的表示圖案.

    //---------
    // BOSS狀態用
    //---------
    private GameObject mInfo_BossStateBox; //BOSS狀態總集合
    private UISprite mBossState_HpBar; // BOSS血條
    private UILabel mBossState_Name; // 表示Boss姓名
    private UISprite mBossState_Occupation; // 表示屬性
    private List<UISprite> mBossState_StateBox; // 用來表示BOSS狀態用
    private List<TBuffInfo> mBossState_StateData; // 存取BOSS狀態.
    private byte mBossState_NowStateRange; // 表示目前Boss狀態值
    private byte mBossState_NowMemberIndex; // 目前小隊中有幾個Boss敵人(Index)
    /// <summary>
    /// DOTween tweeners kept in a list so that running animations on the boss-state box can be
    /// reached later.
    /// </summary>
    private List<DG.Tweening.Tweener> mBossState_Tweener;


    //---------
    // 戰鬥結束
    //---------
    private GameObject mInfo_BattleGameFinish; // 戰鬥結束擺背景.

    private GameObject mBattleGameFinish_Win; // 戰鬥結束顯示:勝利.

    private GameObject mBattleGameFinish_Lose; // 戰鬥結束顯示:敗北.

    private GameObject mBattleGameFinish_Defence; // 迎戰成功獎勵Kit.

    private GameObject mBattleGameFinish_FinishTouch; // 戰鬥結束後 可以點擊畫面來跳轉.

    /// <summary>
    /// Switch for the post-battle countdown that mBattleGameFinish_Time tracks.
    /// </summary>
    private bool mBattleGameFinish_TimeRun; // 判定戰鬥結束後 統計到完成 有多10秒的時間.
    private float mBattleGameFinish_Time;

    private ItemBoxMsgInfo mInfo_ItemBoxMsg; // 用來顯示訊息用

    //-----------
    // 黑幕訊息用
    //-----------
    private SystemMsgInfo mInfo_SystemLabel; // 戰鬥前用來顯示提示文字更詳盡

    //----------
    // 連戰提示用
    //----------
    private GameObject mInfo_RushMode;

    private GameObject mChatIconObj; // 聊天小圖示.
    private GameObject mChatWindowObj; // 聊天視窗.
    private GameObject[] mChatShowObj; // 顯示的聊天訊息.

    /// <summary>
    /// One queue of chat picture data per array slot, so messages can wait in order per slot.
    /// </summary>
    private Queue<ChatPictureData>[] mChatQueue;

    private int mChatObjIdx;

    /// <summary>
    /// Returns the current boss member index, not a boss state value.
    /// </summary>
    public byte BossState_NowIndex { get { return this.mBossState_NowMemberIndex; } }

    /// <summary>
    /// Converts the obscured flag to a plain bool on every read.
    /// </summary>
    public bool rireTimeHaveAttack { get { return this.mRireTimeHaveAttack; } }

    public bool ComboTimeRun { get { return this.mComboCdRunSwi; } }

    /// <summary>
    /// True while the special-attack lock timer is still positive, so it reflects elapsed time, not
    /// whether any object is active.
    /// </summary>
    public bool BigAttack_Object_Active { get { return mBigAttackLockTime > 0f; } }

    /// <summary>
    /// Reads the root object's own active flag; if ConnectAttackSup is null when this is read, the
    /// access throws a NullReferenceException.
    /// </summary>
    public bool ConnectAttackSup_Active { get { return ConnectAttackSup.rootObject.activeSelf; } }

    public double PrepareTime_Now { get { return mPrepareTime_Now; } }

    //回合制戰鬥
    #region CallEvent
    private void Onclck_BossState(GameObject AA)
    {
        // The clicked object's name must be a number: for example, a name of "3" becomes index 3.
        // Because the cast to byte is unchecked, values above 255 wrap around.
        byte nValue = (byte)(StringUtil.ToInt(AA.name));
        // Passing true forces the boss-state data for that index to be shown.
        Info_BossState_DataSet_forciblyChange(nValue, true);
    }

    /// <summary>
    /// Ends the turn in BattleSys first, then hides the confirmation panel.
    /// </summary>
    private void Onclick_OverRoundSure(GameObject Object)
    {
        // 戰鬥啟動.
        BattleSys.uiEndTurn();

        // 關閉面板.
        GameObjectUtil.SetGobjActive(mInfo_OverRound, false);
    }

    private void Onclick_OverRoundNo(GameObject Object)
    {
        // 關閉面板.
        GameObjectUtil.SetGobjActive(mInfo_OverRound, false);
    }

    private void Onclick_BigAttackTipFrameOpen(GameObject AA)
    {
        // Thin wrapper so that the event binding and the long-click path share
        // BigAttackTipFrameOpen.
        BigAttackTipFrameOpen(AA);
    }

    /// <summary>
    /// Slider drag handler: the object's name picks which of the two volume channels SetVol
    /// changes, through its bool argument. A slider whose name matches neither lookup is ignored.
    /// </summary>
    private void Event_ChangeVol(GameObject ThisGameObject, Vector2 DropMove)
    {
        if (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16360) == ThisGameObject.name)
        {
            SetVol(ThisGameObject.GetComponent<UISlider>().value, true);
        }
        else if (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16384) == ThisGameObject.name)
        {
            SetVol(ThisGameObject.GetComponent<UISlider>().value, false);
        }
    }

    /// <summary>
    /// Only the press phase (Swi true) starts DoChangeVol. Each press starts a new coroutine, while
    /// releases do nothing.
    /// </summary>
    private void Event_ChangeForOnclick(GameObject AA, bool Swi)
    {
        if (Swi)
            StartCoroutine(DoChangeVol(AA));
    }

    /// <summary>
    /// Mute toggle: a volume of exactly 0 is restored to 0.5, and any other value, such as 0.8, is
    /// set to 0. The label and matching slider are then updated so that all three agree.
    /// </summary>
    private void Event_VolSwitchControl(GameObject ThisGameObject)
    {
        if (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16406) == ThisGameObject.name)
        {
            // Exact float comparison: a volume of 0.01 counts as on, so toggling it sets the
            // volume to 0 rather than 0.5.
            if (0f == MonoSingleton<AudioSys>.Inst.BGMVol)
            {
                MonoSingleton<AudioSys>.Inst.BGMVol = 0.5f;

                ThisGameObject.GetComponentInChildren<UILabel>().text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16442);

                mMenu1_BGMSlider.GetComponent<UISlider>().value = 0.5f;
            }
            else
            {
                MonoSingleton<AudioSys>.Inst.BGMVol = 0f;

                ThisGameObject.GetComponentInChildren<UILabel>().text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16450);

                mMenu1_BGMSlider.GetComponent<UISlider>().value = 0f;
            }
        }
        else if (X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16460) == ThisGameObject.name)
        {
            // Same rule as the BGM branch, applied to SEVol and the SE slider, and using the same
            // two label texts.
            if (0f == MonoSingleton<AudioSys>.Inst.SEVol)
            {
                MonoSingleton<AudioSys>.Inst.SEVol = 0.5f;

                ThisGameObject.GetComponentInChildren<UILabel>().text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16442);

                mMenu1_SESlider.GetComponent<UISlider>().value = 0.5f;
            }
            else
            {
                MonoSingleton<AudioSys>.Inst.SEVol = 0f;

                ThisGameObject.GetComponentInChildren<UILabel>().text = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16450);

                mMenu1_SESlider.GetComponent<UISlider>().value = 0f;
            }
        }
    }

    private void Event_FleeButton(GameObject Object)
    {
        // Closes the change-time panels before showing the flee confirmation, so the two menus are
        // not open together.
        CloseInfoOnChangeTime();
        GameObjectUtil.SetGobjActive(mMenu2_Object, true);
    }

    private void Event_CloseMenu1Button(GameObject Object)
    {
        GameObjectUtil.SetGobjActive(mMenu1_Object, false);
    }

    private void Event_SureToFleeButton(GameObject Object) //不戰而逃
    {
        // The confirmation panel is hidden before BattleSys records the loss.
        GameObjectUtil.SetGobjActive(mMenu2_Object, false);
        BattleSys.battleLoseBtn();
    }

    private void Event_CancelFleeButton(GameObject Object)
    {
        GameObjectUtil.SetGobjActive(mMenu2_Object, false);
    }

    /// <summary>
    /// Left empty, so tapping the team button has no effect.
    /// </summary>
    private void Event_TeamButton(GameObject Object)
    {
    }

    private void Event_HelperButton(GameObject AA)
    {
        MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.BATTLE, EHelpShowData.BATTLE);
    }

    /// <summary>
    /// Long press opens the special-attack tip, but only in Rire_Time, only when the slot's fatal
    /// skill is not locked, and only when BattleSys says the character can use it. Here the index
    /// comes from the object's name, while the press handlers read BoxIndex instead, so the two
    /// must match.
    /// </summary>
    private void LongClick_CharacterBox(GameObject CharacterBox)
    {
        byte bIndex_Me = (byte)StringUtil.ToInt(CharacterBox.name);
        if (BattleState == BattleControlState.Rire_Time && !BattleSys.isOnLockFatalSkill(bIndex_Me, false))
        {
            if (BattleSys.isCharCanFatal(bIndex_Me, true))
            {
                Onclick_BigAttackTipFrameOpen(CharacterBox);
            }
        }
    }

    /// <summary>
    /// Shows the action hint over a character box. It returns early if neither the special attack
    /// nor defend is available, if the battle is not in Rire_Time, or if the slot's buttons are
    /// locked. Otherwise it places the hint on a named child of the box and colors each option.
    /// </summary>
    private void PrintDoTaskPoint(GameObject CharacterBox)
    {
        byte index = (byte)CharacterBox.GetComponent<Com_Battle_CharacterBox>().BoxIndex;

        // The special attack needs both an unlocked fatal skill and a character able to use it;
        // defend only needs an unlocked defend.
        bool BigAttackColorCheck = !BattleSys.isOnLockFatalSkill(index, false) && BattleSys.isCharCanFatal(index, true);
        bool DefColorCheck = !BattleSys.isOnLockDefend(index, false);

        if (!BigAttackColorCheck && !DefColorCheck)
            return;

        // Reads the state through the singleton instance rather than this, which gives the same
        // result only when this is the registered instance.
        if (MonoSingleton<UI_Battle>.Inst.BattleState != BattleControlState.Rire_Time)
            return;

        if (BattleSys.isOnLockButton(index, false, false))
            return;

        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mDoTaskPoint, true);

        // The hint is placed at the world position of a named child of the box, so every box
        // prefab must contain that child.
        MonoSingleton<UI_Battle>.Inst.mDoTaskPoint.transform.position
            = GameObjectUtil.FindChildGameObjectByName(CharacterBox.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15328)).transform.position;

        if (MonoSingleton<UI_Battle>.Inst.BattleState == BattleControlState.Rire_Time)
        {
            // Slot 1 is the special-attack icon and slot 2 the defend icon; each gets the
            // availability computed above.
            DoTaskPointControl(1, BigAttackColorCheck); // 超必發動時 按鈕的變換
            DoTaskPointControl(2, DefColorCheck); // 防御发动时 按钮的状态变化
        }
        else
        {
            DoTaskPointControl(1, false);
            DoTaskPointControl(2, false);
        }
    }

    /// <summary>
    /// Check is true on press and false on release. A press records the position and shows the
    /// hint, and a release with a recorded position turns the movement into an action.
    /// </summary>
    private void OnPress_CharacterBox(GameObject ChooseBox, bool Check)
    {
        if (BattleState == BattleControlState.Rire_Time)
        {
            byte Index = (byte)ChooseBox.GetComponent<Com_Battle_CharacterBox>().BoxIndex;

            if (!BattleSys.isOnLockButton(Index, false, false))
            {
                if (Check)
                {
                    Box_MouseTouch_Pos = Input.mousePosition;
                    PrintDoTaskPoint(ChooseBox);
                }
                else if (Box_MouseTouch_Pos != Vector3.zero)
                {
                    Vector3 MouseMove_Value = Input.mousePosition - Box_MouseTouch_Pos;
                    // Swipes shorter than 150 pointer units are ignored. For example, a move of
                    // (200, 50) has a length of about 206, is mainly horizontal and goes right, so
                    // it defends. A move of (-200, 50) does nothing, and (30, 160) goes up and
                    // triggers the special attack.
                    if (Vector3.Magnitude(MouseMove_Value) > 150)
                    {
                        float MoveX = Mathf.Abs(MouseMove_Value.x);
                        float MoveY = Mathf.Abs(MouseMove_Value.y);

                        if (MoveX > MoveY)
                        {
                            if (MouseMove_Value.x > 0)
                            {
                                UIport_Def(Index);
                            }
                        }
                        else if (MoveY > MoveX && MouseMove_Value.y > 0)
                        {
                            UIport_BigAttack(Index, false);
                        }
                    }

                    // Clearing the position keeps a later release from reusing this press's
                    // starting point.
                    Box_MouseTouch_Pos = Vector3.zero;
                }
            }
        }

        // Every release hides the hint and closes the tip frame, whatever the battle state or lock
        // status, so neither stays on screen after the pointer lifts.
        if (!Check)
        {
            GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.mDoTaskPoint, false);
            BigAttackTipFrameClose();
        }
    }
    #endregion //CallEvent
}
