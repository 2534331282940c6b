/*
 * Plays the screen shown after a character upgrade, in one of two flows. In the strengthen flow,
 * material cards are consumed and an experience bar climbs level by level before rank bonuses are
 * added. In the star-up flow, the character evolves into the card named by its exceed data. A
 * Value_..._Open call stores the data and shows the window; OnShow then loads the 3D model and the
 * portrait by coroutine and starts the matching animation. Progress lives in mCS_State plus three
 * check flags, and every tap goes through OnClick_TouchScreen, which either skips ahead one stage
 * or closes and runs the stored callback. Timed steps are id-keyed wait events that Update counts
 * down, with at most one firing per frame; the experience bar chains through tween callbacks and a
 * WaitAndDo coroutine.
 */
#define DEBUG_LEVEL_WARN

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// One instance serves both flows, so each open call overwrites the previous run's before and after
/// data, its callback and its flags.
/// </summary>
public class UI_Character_Animation : UISingleton<UI_Character_Animation>
{
    /// <summary>
    /// Chosen by the open call. OnClick_TouchScreen, Update and Close branch on it, while OnShow
    /// branches on mTaskIndex instead.
    /// </summary>
    public enum UIKind : int
    {
        StrengthenAni = 0,
        StarUpAni = 1,
    }

    /// <summary>
    /// Both open calls set None, and neither flow's tap handler has a branch for None, so taps are
    /// ignored until an animation sets Ani.
    /// </summary>
    public enum CS_State : int
    {                   // Complete Skip 的縮寫
        Ani = 0,        // 播放角色動畫
        Print = 1,      // 印出數值面板
        Finish = 2,     // 流程完全結束
        None = 3,       // 初始用
    }

    /// <summary>
    /// These four values are passed together to every DOTweentUtil.LocalSize call in this class,
    /// which gives the labels their pop-in effect.
    /// </summary>
    private const float DOTWEEN_SIZE_MIN = 0.5f; // DOTWeen 的起始大小
    private const float DOTWEEN_SIZE_MAX = 1.0f; // DOTWeen 的最終大小
    private const float DOTWEEN_SIZE_TIME = 0.5f; // DOTWeen 的動畫時間
    private const DG.Tweening.Ease DOTWEEN_SIZE_TYPE = DG.Tweening.Ease.OutElastic; // DOTWeen 的動畫種類
    private const float TEXT_CHANGE_TIME = 1f; // 切換文字時的動畫時間
    private const float RANG_UP_TIME = 1f; // 升等動畫的總時間
    /// <summary>
    /// Passed as the time argument of each experience bar segment in RunExpBar, with one segment
    /// per level gained.
    /// </summary>
    private const float EXPRUN_BAR_SPEED = 1; // 經驗條跑一次的時間

    /// <summary>
    /// Holds references to two labels, so a copy taken out of mStartUpAbleText still writes to the
    /// same on-screen labels.
    /// </summary>
    private struct AbleTextItem // 能力值文字
    {
        public UILabel AbleOrigText;
        public UILabel AbleAddText;

        /// <summary>
        /// A struct constructor has to assign every field; this one starts both labels as null, and
        /// OnLoadComplete fills them afterwards.
        /// </summary>
        public AbleTextItem(bool flag)
        {
            AbleOrigText = null;
            AbleAddText = null;
        }
    }

    /// <summary>
    /// Entries are stored as value copies in mWaitTimeDo, so Update must write a changed
    /// RemainingTime back into the list for the countdown to last.
    /// </summary>
    private struct WaitEventData // 等待事件
    {   // 等待計數 id
        public int Id;
        // 剩餘時間
        public float RemainingTime;
        // 所帶的函式
        public Action DoFunc;
    }

    public UIKind mUIKind; // 開啟的UI種類
    public CS_State mCS_State; // 動畫進度

    // 強化或突破時計數要做的事情
    private List<WaitEventData> mWaitTimeDo;

    /// <summary>
    /// 1 means strengthen and 2 means star-up; only OnShow reads it, to pick which flow to start.
    /// </summary>
    private int mTaskIndex; // 強化 or 升星
    private TCharacterData mBeforeMember; // 強化前的數據
    private TCharacterData mAfterMember; // 強化後的數據
    /// <summary>
    /// Only the caller's list reference is kept. Its Count decides how many material slots stay and
    /// how many sound cues Info_StrengthenAni_Open queues.
    /// </summary>
    private List<ushort> mCostMemberCardId; // 強化材料的卡牌ID
    /// <summary>
    /// Runs after Close when the player taps out of a finished screen. The strengthen path calls it
    /// without a null check, so that caller has to pass a callback.
    /// </summary>
    private Action mBackFunction; // ( Open 時帶的 )點畫面後的執行函式
    /// <summary>
    /// Read by Info_RunExp_Open: 1 shows the success sprite, 2 shows the consume sprite plus the
    /// light effect, and 3 leaves the sprite as it is.
    /// </summary>
    private byte mAnimationKind; // 播放的動畫種類

    private MecanimController mMainAniC; // 播放主角動畫的控制器
    /// <summary>
    /// The level the bar stands at during the run. Update and the skip paths add it to the fill
    /// amount to get the total percentage gained.
    /// </summary>
    private int mRunExpNowLevel; // 目前強化中的等級
    /// <summary>
    /// The rank reached so far in the bonus stage of RunExpFinish, raised by one on each 0.8 s
    /// step.
    /// </summary>
    private byte mRunExpNowRank; // 目前強化中的突破階級
    /// <summary>
    /// Holds only the current bar segment's tween. RunExpBar kills it before starting the next one,
    /// so two segments never drive the bar at once.
    /// </summary>
    private Tweener mRunExp_ExpRun_Tweener; // 強化中的經驗條tweener
    private Tweener[] mRunExp_Able_Tweener; // 強化中的能力值增加 tweener
    private Tweener[] mRunExp_Change_Tweener; // 強化中的改變的能力值 文字大小tweener
    private Tweener[] mRunExp_Bonus_Tweener; // 強化中的突破階級增加 tweener
    /// <summary>
    /// These three flags sequence the strengthen panel: the level run is done, the rank bonus is
    /// done, and the whole screen is done so the next tap closes it.
    /// </summary>
    private bool mCheck_RunFinish; // 強化狀態確認完成
    private bool mCheck_RunBonusFinish; // 突破狀態確認完成
    private bool mCheck_SkipFinish; // 強化成功終結skip狀態，避免skip產生錯誤
    /// <summary>
    /// The character last passed to LoadL2D. A repeat call for the same id only toggles visibility
    /// instead of loading again.
    /// </summary>
    private ushort mNowCharID; // 目前Live2D的角色ID

    // 3DUI攝影機 還有 Live2D攝影機
    private Camera mL2DCamera;
    private L2DRender mL2DRender;
    private Transform mL2DRoot;
    private L2DModel mL2DModel;
    /// <summary>
    /// Live2D models already built, keyed by character id and reused by LoadL2D. Plain texture
    /// portraits are not kept here.
    /// </summary>
    private Dictionary<int, L2DModel> mL2DModelDic;

    // 點擊畫面時啟動功能的物件
    private GameObject mTouch_Screen;
    // 強化介面
    private GameObject mInfo_CS;
    // 點擊畫面流程進程縮短的
    private GameObject TouchScreenObject_P; // 強化動畫畫面中的 touchScreen
    // 強化介面擴充
    private GameObject mCS_Info_Strengthen;
    // 強化
    private List<UITexture> mStrengthenAni_CostMember;
    private List<UILabel> mStrengthenAni_CostMember_Talk;
    private List<GameObject> mStrengthenAni_StartLineS;
    /// <summary>
    /// While the strengthen animation runs, Update opens the experience panel once this object goes
    /// inactive. Setting the field to null afterwards stops that check from firing again.
    /// </summary>
    private GameObject MainStandPos; // 攝影機應該要拍的座標

    // 經驗條
    private GameObject mCS_Info_ExpRun;
    private GameObject mExpRun_CharacterInfo;
    private UITexture mExpRun_MainTexture;
    private UISprite mExpRun_CS_Success;
    private GameObject mExpRun_LevelBar;
    private UISprite mExpRun_ExpBar;
    private UILabel mExpRun_LevelNow;
    private UILabel mExpRun_LevelMax_1;
    private UILabel mExpRun_LevelMax_2;
    private UILabel mExpRun_ExpPercent;
    private List<UILabel> mExpRun_CharacterInfo_NowAble;
    private List<UILabel> mExpRun_CharacterInfo_ChangeAble;
    private List<UILabel> mExpRun_CharacterInfo_BonusLable;
    private GameObject mExpRun_LvUpEff;
    private GameObject mExpRun_BreakUpEff;
    private GameObject mExpRun_LightEff;

    // 突破
    private GameObject mInfo_StarUpUI; // 更換背景為漸層黑色
    private GameObject mInfo_StarUpAni; // 突破動畫畫面
    private GameObject mStarUpStandPos;
    private GameObject mInfo_StarUpPrint; // 星等上升後數值資訊畫面
    private UITexture mStartUpPrint_MainTexture;
    private UILabel mStartUpPrint_NowLevel;
    private UILabel mStartUpPrint_MaxLevel_1;
    private UILabel mStartUpPrint_MaxLevel_2;
    /// <summary>
    /// Filled in OnLoadComplete and kept hidden until StarUpPrint_StarEffShow lights one entry.
    /// </summary>
    private GameObject[] StarEffObject;
    private GameObject StarUpEff; // 突破演出的光球
    private List<AbleTextItem> mStartUpAbleText; // 各項能力值

    // coroutine可以全部關掉用的
    private CoroutineManager.CoroutineEx mWaitAndDoCoroutine;

    #region Info_StrengthenAni_Open()
    /// <summary>
    /// Runs as SetCharacter's finish callback, after the model has loaded. It plays the strengthen
    /// music, shows the material panel, sets the model to idle and queues the sound cues.
    /// </summary>
    private void Info_StrengthenAni_Open()
    {
        // 強化音樂
        MonoSingleton<AudioSys>.Inst.PlayMusic(25);
        // If the flow has already reached the panel or finished, only the music plays and the
        // animation is not restarted.
        if (mCS_State == CS_State.Print)
        {
            return;
        }
        if (mCS_State == CS_State.Finish)
        {
            return;
        }
        mCS_State = CS_State.Ani;
        // 強化介面
        GameObjectUtil.SetGobjActive(mCS_Info_Strengthen, true);
        // The controller arrives through SetMecanimController, so it may still be null here; in
        // that case the idle is skipped.
        if (mMainAniC != null)
        {
            mMainAniC.Play(ESkillAnimation.Idle);
        }

        // 配置素材
        for (int n = 0; n < mCostMemberCardId.Count; n++)
        {
            // Material n gets a digest sound at 1 + 0.5n s and, one second later, a flash that
            // stops the digest sound. With three materials the digests fall at 1, 1.5 and 2 s and
            // the flashes at 2, 2.5 and 3 s. Ids 100+n and 200+n keep each cue separate in the
            // wait list.
            CreatWaitEvent(100 + n, 1f + n * 0.5f, () =>
            {
                // 素材被消化之音效
                MonoSingleton<AudioSys>.Inst.PlaySound(411);
            });
            CreatWaitEvent(200 + n, 1f + n * 0.5f + 1f, () =>
            {
                // 閃光之音效
                MonoSingleton<AudioSys>.Inst.PlaySound(412);
                MonoSingleton<AudioSys>.Inst.StopSound(411); // 關掉
            });
        }

        // 結束之音效
        CreatWaitEvent(400, 5.5f, () =>
        {
            MonoSingleton<AudioSys>.Inst.PlaySound(413);
        });
    }
    #endregion
    #region Strengthen_Prepare()
    /// <summary>
    /// Called from SetCharacter before the model is ready. It fills the eight material boxes from
    /// mCostMemberCardId and resets the bonus labels of the experience panel.
    /// </summary>
    private void Strengthen_Prepare()
    {
        // 切換消耗的材料
        if (mCostMemberCardId != null)
        {
            // Slots whose index is below the material count get that card's portrait and its line
            // of dialogue, looked up by the card's npcID; the other slots are removed.
            for (int a = 0; a < mStrengthenAni_CostMember.Count; a++)
            {
                // 當消耗的角色卡牌少於上限時刪除該欄位
                if (mCostMemberCardId.Count > a)
                {
                    CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mStrengthenAni_CostMember[a], GFunction.GetAvgCharPicName(mCostMemberCardId[a])));
                    TBattleCharData Character_Data = GFunction.GetBattleCharData((ushort)mCostMemberCardId[a]);
                    mStrengthenAni_CostMember_Talk[a].text = GFunction.GetStrengthenStr((ushort)Character_Data.npcID);
                }
                else
                {
                    mStrengthenAni_CostMember_Talk[a].text = string.Empty;
                    Destroy(mStrengthenAni_StartLineS[a]); // 刪除線
                    // Destroys the whole material box, three parents above the texture, together
                    // with its start line, so the slot is gone rather than hidden.
                    Destroy(mStrengthenAni_CostMember[a].transform.parent.parent.parent.gameObject);
                }
            }
        }

        // 隱藏突破後才會出現的部分
        for (int nB = 0; nB < mExpRun_CharacterInfo_BonusLable.Count; nB++)
        {
            GameObjectUtil.SetGobjActive(mExpRun_CharacterInfo_BonusLable[nB].gameObject, false);
            // Gives every mRunExp_Bonus_Tweener slot a tween, here on the change labels. Each stat
            // therefore holds a tween before SetBonusLabels may replace it or
            // SkipStrengthenToFinish kills it.
            mRunExp_Bonus_Tweener[nB] = DOTweentUtil.LocalSize(mExpRun_CharacterInfo_ChangeAble[nB].transform, DOTWEEN_SIZE_MIN,
                                                                         DOTWEEN_SIZE_MAX, DOTWEEN_SIZE_TIME, DOTWEEN_SIZE_TYPE);
        }
    }
    #endregion

    #region Info_RunExp_Open()
    /// <summary>
    /// Shows the experience panel at the pre-upgrade state. With skipSwi false it also clears the
    /// check flags and schedules the bar run. With true, as SkipStrengthenToFinish uses it, it only
    /// redraws the panel, and that caller then overwrites the panel with the final values.
    /// </summary>
    private void Info_RunExp_Open(bool skipSwi = false)
    {
        GameObjectUtil.SetGobjActive(mL2DCamera.gameObject, true);
        mCS_State = CS_State.Print;
        // The bar starts at the fraction of the current level already earned; for example, 30 exp
        // in a 100-exp level gives 0.3.
        mExpRun_ExpBar.fillAmount = (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level);

        if (!skipSwi)
        {
            mCheck_RunFinish = false;
            mCheck_SkipFinish = false;
            mCheck_RunBonusFinish = false;
        }

        // The sprite is picked before its width and height are taken from its atlas entry, so the
        // banner is sized to whichever sprite is current.
        switch (mAnimationKind)
        {
            case 1: // 成功
                mExpRun_CS_Success.spriteName = "ON-05_member_strukful";
                break;
            case 2: // 消耗
                mExpRun_CS_Success.spriteName = "ON-05_member_strconsum";
                GameObjectUtil.SetGobjActive(mExpRun_LightEff, true);
                break;
            case 3: // 失敗
                break;
        }

        // 顯示"成功"或"消耗"
        mExpRun_CS_Success.width = mExpRun_CS_Success.GetAtlasSprite().width;
        mExpRun_CS_Success.height = mExpRun_CS_Success.GetAtlasSprite().height;

        mExpRun_LevelNow.text = GDefine.LV_HEAD + mBeforeMember.Level; // 等級設定
        // When the rank rises, the new level cap goes in the second label and the first is
        // cleared; otherwise the cap goes in the first. Both use the after data's rarity and rank.
        if ((byte)mBeforeMember.Rank < (byte)mAfterMember.Rank)
        {
            mExpRun_LevelMax_1.text = string.Empty;
            mExpRun_LevelMax_2.text = GFunction.GetCharLevelMax((byte)mAfterMember.BattleData().rareVal, (byte)mAfterMember.Rank).ToString();
        }
        else
        {
            mExpRun_LevelMax_1.text = GFunction.GetCharLevelMax((byte)mAfterMember.BattleData().rareVal, (byte)mAfterMember.Rank).ToString();
            mExpRun_LevelMax_2.text = string.Empty;
        }
        // Abilities start at the pre-upgrade values with no tween. The change labels read +0,
        // because the level and rank equal the before data.
        MainAbleP(mBeforeMember.Level, (byte)mBeforeMember.Rank, false); // 能力值
        // The run counters restart from the before data, and RunExpFinish steps them up to the
        // after data.
        mRunExpNowLevel = mBeforeMember.Level;
        mRunExpNowRank = (byte)mBeforeMember.Rank;

        if (!skipSwi)
        {
            // Plays the character's own sound cue, id npcID × 100 + 5, the same formula the
            // star-up print panel uses.
            MonoSingleton<AudioSys>.Inst.PlaySound((ushort)mBeforeMember.BattleData().npcID * 100 + 5);

            // 先確認會不會播放突破特效
            if ((byte)mBeforeMember.Rank < (byte)mAfterMember.Rank) {
                // A rank gain shows the break effect at 1 s and starts the bar at 2 s; without a
                // rank gain the bar starts at 1 s. Both starts use id 1, so only one can be
                // pending.
                CreatWaitEvent(2, 1, () => {
                    GameObjectUtil.SetGobjActive(mExpRun_BreakUpEff, true);
                });
                CreatWaitEvent(1, 2, RunExpStart);
            }
            else {
                CreatWaitEvent(1, 1, RunExpStart);
            }
        }

        // 顯示經驗條
        GameObjectUtil.SetGobjActive(mCS_Info_ExpRun, true);
    }
    #endregion
    #region RunExpStart()
    /// <summary>
    /// Starts the looping bar sound and the first bar segment. Without a level gain the bar runs
    /// inside one level, for example 0.3 to 0.5. With a gain it first fills the rest of the current
    /// level up to 1, and RunExpFinish handles the levels after that.
    /// </summary>
    private void RunExpStart()
    {
        SoundLoop(4); // 經驗轉圈

        if (mAfterMember.Level <= mBeforeMember.Level)
        {
            float startPos = (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level);
            float endPos = (float)mAfterMember.Exp / GFunction.GetCharLevelExp((ushort)mAfterMember.Level);
            RunExpBar(startPos, endPos);
        }
        else
        {
            float startPos = (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level);
            RunExpBar(startPos, 1);
        }
    }
    #endregion
    #region SoundLoop(int x)
    /// <summary>
    /// Replays sound 102 and schedules the next replay 2 s later under the other of ids 4 and 5.
    /// The ids alternate because CreatWaitEvent drops any pending event with the same id, and
    /// Update removes the firing entry only if its slot still holds that id; rescheduling under the
    /// same id would disturb the entry being fired. To end the loop, both ids have to be stopped.
    /// </summary>
    private void SoundLoop(int x)
    {
        // 經驗條音效
        MonoSingleton<AudioSys>.Inst.StopSound(102);
        MonoSingleton<AudioSys>.Inst.PlaySound(102);

        if (x == 4)
        {
            CreatWaitEvent(x, 2f, () => { SoundLoop(5); });
        }
        else
        {
            CreatWaitEvent(x, 2f, () => { SoundLoop(4); });
        }
    }
    #endregion
    #region RunExpBar(float startPos, float endPos)
    /// <summary>
    /// Replaces the bar tween with one from startPos to endPos on mExpRun_ExpBar and passes
    /// RunExpFinish as its callback, which is how each segment leads into the next step.
    /// </summary>
    private void RunExpBar(float startPos, float endPos)
    {
        if (mRunExp_ExpRun_Tweener != null)
        {
            mRunExp_ExpRun_Tweener.Kill();
        }

        mRunExp_ExpRun_Tweener = DOTweentUtil.SpriteBar(mExpRun_ExpBar, startPos, endPos,
        EXPRUN_BAR_SPEED, RunExpFinish);
    }
    #endregion
    #region RunExpFinish()
    /// <summary>
    /// Called after every bar segment, after every 0.8 s rank step and directly by taps; each call
    /// advances the panel one step. It first steps the level, running a full bar for each level in
    /// between and a partial bar up to the final exp. It then steps the rank one at a time, and
    /// once both are done it ends in SkipStrengthenToFinish. Example: going from level 5 at 0.3 to
    /// level 7 at 0.2 gives bars 0.3→1, 0→1 and 0→0.2, then the rank stage.
    /// </summary>
    private void RunExpFinish()
    {
        if (!mCheck_RunFinish)
        {
            if (mRunExpNowLevel < mAfterMember.Level)
            {
                // 等級+1
                mRunExpNowLevel++;
                // Not yet at the last level, so another full bar follows.
                if (mRunExpNowLevel < mAfterMember.Level)
                {
                    // 開始下個跑表
                    RunExpBar(0, 1);
                }
                else
                {
                    // 跑表已達最後一級
                    float endPos = (float)mAfterMember.Exp / GFunction.GetCharLevelExp((ushort)mAfterMember.Level);
                    // Last level: the bar stops at the final exp fraction, the level stage is
                    // marked done, and the sound loop and all pending wait events are cleared.
                    // This segment's callback then moves on to the rank stage.
                    RunExpBar(0, endPos);
                    mCheck_RunFinish = true;
                    StopOneWaitEvent(4);
                    StopOneWaitEvent(5);
                    StopAllWaitEvent();
                }
                // Turning the effect off and on again restarts it for each level gained.
                GameObjectUtil.SetGobjActive(mExpRun_LvUpEff, false);
                GameObjectUtil.SetGobjActive(mExpRun_LvUpEff, true);
                mExpRun_LevelNow.text = GDefine.LV_HEAD + mRunExpNowLevel;
                MonoSingleton<AudioSys>.Inst.PlaySound(8); // + 音效
                // Abilities tween to the new level but keep the old rank, so the rank bonus is
                // added only later, in SetBonusLabels.
                MainAbleP(mRunExpNowLevel, (byte)mBeforeMember.Rank, true);
                return;
            }
            // Reached when no level was left to gain, including a strengthen with no level-up at
            // all.
            mCheck_RunFinish = true;
        }

        // 突破
        if (mCheck_RunBonusFinish)
        {
            // The rank stage has already finished, so the run ends.
            SkipStrengthenToFinish();
            return;
        }
        // No rank gain is left, so the bonus is marked done and the run ends.
        if (mRunExpNowRank >= (byte)mAfterMember.Rank)
        {
            mCheck_RunBonusFinish = true;
            SkipStrengthenToFinish();
            return;
        }

        // Raises the rank by one per call. For rank 1 to 3, the first call shows a one-step bonus,
        // the call 0.8 s later shows two steps and sets the flag, and the call 0.8 s after that
        // finishes.
        mRunExpNowRank++;
        Debug.Log(mRunExpNowRank);
        if (mRunExpNowRank >= (byte)mAfterMember.Rank)
        {
            mCheck_RunBonusFinish = true;
            SetBonusLabels(mAfterMember.Level, (byte)mAfterMember.Rank, (byte)mBeforeMember.Rank, true);
        }
        else
        {
            SetBonusLabels(mAfterMember.Level, mRunExpNowRank, (byte)mBeforeMember.Rank, true);
        }

        // Only one rank-step coroutine runs at a time; the old one is stopped before the next 0.8
        // s call is queued.
        if (mWaitAndDoCoroutine != null)
        {
            mWaitAndDoCoroutine.Stop();
        }
        mWaitAndDoCoroutine = CoroutineManager.StartCoroutineEx(WaitAndDo(0.8f, RunExpFinish));
    }
    #endregion

    #region WaitAndDo(float time, Action doFunc)
    /// <summary>
    /// Waits the given number of seconds in scaled game time, then calls doFunc.
    /// </summary>
    private IEnumerator WaitAndDo(float time, Action doFunc) // 等待後執行 function
    {
        yield return new WaitForSeconds(time);
        doFunc.Invoke();
    }
    #endregion
    #region MainAbleP(int level, byte breakCount, bool eff = false)
    /// <summary>
    /// Writes the four ability labels for the given level and rank. Each change label shows the
    /// gain over the before data's own level and rank; for example, 120 now against 100 before
    /// gives '(+：20）'. With eff, the change label pops in and the number runs from what the label
    /// shows to the new value over 0.5 s; without eff, both are set at once. Stats are read from
    /// mBeforeMember's card data in both branches.
    /// </summary>
    private void MainAbleP(int level, byte breakCount, bool eff = false)
    {
        for (int n = 0; n < mExpRun_CharacterInfo_NowAble.Count; n++)
        {
            if (eff)
            {
                mExpRun_CharacterInfo_ChangeAble[n].text = "(+：" + (GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, breakCount)
                                                                                    - GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), (ushort)mBeforeMember.Level, (byte)mBeforeMember.Rank)) + "）";
                mRunExp_Change_Tweener[n] = DOTweentUtil.LocalSize(mExpRun_CharacterInfo_ChangeAble[n].transform, DOTWEEN_SIZE_MIN,
                                                                     DOTWEEN_SIZE_MAX, DOTWEEN_SIZE_TIME,  DOTWEEN_SIZE_TYPE);
                // The run starts from the label's current text parsed as a number, so the label
                // has to hold a plain number when this is called.
                mRunExp_Able_Tweener[n] = DOTweentUtil.LabelNumRun(mExpRun_CharacterInfo_NowAble[n], StringUtil.ToInt(mExpRun_CharacterInfo_NowAble[n].text), GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, breakCount), 0.5f, null);
            }
            else
            {
                mExpRun_CharacterInfo_NowAble[n].text = GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, breakCount) + string.Empty;
                mExpRun_CharacterInfo_ChangeAble[n].text = "(+：" + (GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, breakCount)
                                                                                    - GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), (ushort)mBeforeMember.Level, (byte)mBeforeMember.Rank)) + "）";
            }
        }
    }
    #endregion
    #region SetBonusLabels(int level, byte rank, byte rankOld, bool eff = false)
    /// <summary>
    /// Shows the bonus labels with the rank bonus for rank − rankOld steps (rank 3 over rank 1
    /// gives the two-step bonus) and sets each ability number to its value at the given level and
    /// rank. With eff, the bonus label pops in, and any running number tween is killed first so two
    /// tweens never write the same label.
    /// </summary>
    private void SetBonusLabels(int level, byte rank, byte rankOld, bool eff = false)
    {
        for (int n = 0; n < mExpRun_CharacterInfo_BonusLable.Count; n++)
        {
            // 突破後顯示Label
            GameObjectUtil.SetGobjActive(mExpRun_CharacterInfo_BonusLable[n].gameObject, true);
            // 突破後增加的量
            mExpRun_CharacterInfo_BonusLable[n].text = "(" + GFunction.GetCommStr(60115) + ":"
                + GFunction.GetCharDataRankBonus((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), (byte)(rank - rankOld)) + "）";
            if (eff)
            {
                mRunExp_Bonus_Tweener[n] = DOTweentUtil.LocalSize(mExpRun_CharacterInfo_BonusLable[n].transform, DOTWEEN_SIZE_MIN,
                                                                      DOTWEEN_SIZE_MAX, DOTWEEN_SIZE_TIME,  DOTWEEN_SIZE_TYPE);
                // 先終結掉原本的數字動畫
                if (mRunExp_Able_Tweener[n] != null)
                {
                    mRunExp_Able_Tweener[n].Kill();
                }
                // 突破後顯示數字
                mRunExp_Able_Tweener[n] = DOTweentUtil.LabelNumRun(mExpRun_CharacterInfo_NowAble[n], StringUtil.ToInt(mExpRun_CharacterInfo_NowAble[n].text), GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, rank), 0.5f, null);
            }
            else
            {
                // Direct write used by the skip paths to land on the final value.
                mExpRun_CharacterInfo_NowAble[n].text = GFunction.GetCharData((byte)n, GFunction.GetBattleCharData(mBeforeMember.CardID), level, rank) + string.Empty;
            }
        }
    }
    #endregion

    #region SkipStrengthenToRunExp()
    /// <summary>
    /// Handles a tap during the strengthen animation. It cancels the sound loop and every wait
    /// event, hides the material panel and opens the experience panel with a fresh run.
    /// </summary>
    private void SkipStrengthenToRunExp()
    {
        MonoSingleton<AudioSys>.Inst.StopSound(102);
        StopOneWaitEvent(4);
        StopOneWaitEvent(5);
        StopAllWaitEvent();
        // Clearing MainStandPos stops Update from opening the panel a second time.
        MainStandPos = null;
        GameObjectUtil.SetGobjActive(mCS_Info_Strengthen, false);
        Info_RunExp_Open(false);
        mCS_State = CS_State.Print;
    }
    #endregion
    #region SkipStrengthenToFinish()
    /// <summary>
    /// Jumps the strengthen run to its final state, whether reached by the normal sequence or by a
    /// tap. Wait events and tweens stop, the panel is redrawn and then overwritten with the after
    /// data, and the state becomes Finish so the next tap closes.
    /// </summary>
    private void SkipStrengthenToFinish()
    {
        // 強化動畫至完成
        MonoSingleton<AudioSys>.Inst.StopSound(102);
        StopOneWaitEvent(4); // 轉經驗圈的動畫
        StopOneWaitEvent(5);
        StopAllWaitEvent();
        MainStandPos = null; // 置空

        GameObjectUtil.SetGobjActive(mCS_Info_Strengthen, false);
        // Passing true keeps the flags and schedules nothing; the Print state this call sets is
        // replaced by Finish below.
        Info_RunExp_Open(true);
        mCheck_SkipFinish = true;
        mCS_State = CS_State.Finish;
        GameObjectUtil.SetGobjActive(TouchScreenObject_P, true);

        //停止tweener
        foreach (Tweener ableTween in mRunExp_Able_Tweener)
        {
            ableTween.Kill();
        }
        foreach (Tweener changeTween in mRunExp_Change_Tweener)
        {
            changeTween.Kill();
        }
        foreach (Tweener bonusTween in mRunExp_Bonus_Tweener)
        {
            bonusTween.Kill();
        }
        // Tweens killed partway can leave the change labels small, so their scale is set straight
        // to full size.
        foreach (UILabel difLabel in mExpRun_CharacterInfo_ChangeAble)
        {
            difLabel.gameObject.transform.localScale = Vector3.one * DOTWEEN_SIZE_MAX;
        }

        // First writes the abilities at the final level with the old rank; SetBonusLabels then
        // overwrites the numbers with the final level and rank and shows the bonus labels.
        MainAbleP(mAfterMember.Level, (byte)mBeforeMember.Rank, false);
        SetBonusLabels(mAfterMember.Level, (byte)mAfterMember.Rank, (byte)mBeforeMember.Rank, false);

        mRunExp_ExpRun_Tweener.Kill();
        mExpRun_ExpBar.fillAmount = (float)mAfterMember.Exp / GFunction.GetCharLevelExp((ushort)mAfterMember.Level);
        // 直接到達上限
        mRunExpNowLevel = mAfterMember.Level;
        // The percentage of levels gained is (final fill + levels gained − starting fraction) ×
        // 100, truncated. From level 5 at 0.3 to level 7 at 0.2, that is (0.2 + 2 − 0.3) × 100 =
        // 190%.
        mExpRun_ExpPercent.text = (int)((mExpRun_ExpBar.fillAmount + mRunExpNowLevel - (ushort)mBeforeMember.Level - (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level)) * 100f) + "%";
        mExpRun_LevelNow.text = GDefine.LV_HEAD + mAfterMember.Level;
    }
    #endregion


    #region StarUp_Prepare()
    /// <summary>
    /// SetCharacter's start callback for star-up, run while the model is still loading. It hides
    /// the bottom menu, and two coroutines target mStartUpPrint_MainTexture: LoadL2D decides
    /// whether the texture is shown, and SetTexture loads the full-body picture into it.
    /// </summary>
    private void StarUp_Prepare()
    {
        // 關閉Mainbot
        MonoSingleton<UI_MainBottom>.Inst.OpenCloseUI(false);

        CoroutineManager.StartCoroutineEx(LoadL2D(mStartUpPrint_MainTexture, mBeforeMember.CardID));

        // 角色全身Texture
        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mStartUpPrint_MainTexture, GFunction.GetBigAttackPicture(mBeforeMember.CardID)));
    }
    #endregion

    #region StarUp_PreLoadClip()
    /// <summary>
    /// SetCharacter's finish callback. It preloads the star-up clip for the character's sex, and
    /// once loading ends it loops the clip on the model and starts the star-up animation.
    /// </summary>
    private void StarUp_PreLoadClip()
    {
        TBattleCharData charData = mBeforeMember.BattleData();
        byte charSex = charData.sex;//0:男 1:女
        string aniName = string.Empty;
        // sex 1 picks the female clip; any other value picks the male one.
        if (charSex == 1)
        {
            // 女生
            aniName = "tha_star_up_f";
        }
        else
        {
            // 男生
            aniName = "tha_star_up_m";
        }
        CoroutineManager.StartCoroutineEx(PreLoadClip(aniName, null, () => {
            if (mMainAniC != null)
            {
                mMainAniC.PlayAnimationClip(aniName, 0, 0, 1f, 1f, WrapMode.Loop, 1);
            }
            Info_StarUpAni_Open();
        }));
    }
    #endregion
    #region Info_StarUpAni_Open()
    /// <summary>
    /// Starts the star-up animation stage. It queues sound 414 at 1 s, shows the animation panel
    /// with the pre-evolve ability numbers, and queues the switch to the print panel at 7.5 s.
    /// </summary>
    private void Info_StarUpAni_Open()
    {
        // 起始音樂
        MonoSingleton<AudioSys>.Inst.PlayMusic(25);
        CreatWaitEvent(100, 1f, () =>
        {
            MonoSingleton<AudioSys>.Inst.PlaySound(414);
        });
        mCS_State = CS_State.Ani;
        // 突破動畫畫面
        GameObjectUtil.SetGobjActive(mInfo_StarUpAni, true);
        // The before values fill the ability labels now; StrUpPrint_LevelMaxAni later writes the
        // after values into the same labels.
        List<int> BeforeAble = new List<int>();
        for (int a = 0; a < mStartUpAbleText.Count; a++)
        {
            int ableNowData = GFunction.GetCharData((byte)a, mBeforeMember.BattleData(), (ushort)mBeforeMember.Level, (byte)mBeforeMember.Rank);
            BeforeAble.Add(ableNowData);
        }
        SetStartUpAbleInfo(1, BeforeAble);

        // 動畫結束後出現面板
        CreatWaitEvent(1, 7.5f, () =>
        {
            // A tap may already have opened the print panel through StarUpSkip, and this check
            // keeps it from opening twice.
            if (!mInfo_StarUpPrint.activeSelf)
            {
                StarUpSkip();
            }
        });
    }
    #endregion

    #region Info_StarUpPrint_Open()
    /// <summary>
    /// Shows the evolution result. It clears every wait event, lights the star effect at 1 s, and
    /// at 2.1 s switches to the evolved stats and allows closing. Taps in Print before then do
    /// nothing, because mCheck_SkipFinish is still false.
    /// </summary>
    private void Info_StarUpPrint_Open()
    {
        StopAllWaitEvent();
        GameObjectUtil.SetGobjActive(mL2DCamera.gameObject, true);
        mCS_State = CS_State.Print;

        GameObjectUtil.SetGobjActive(mInfo_StarUpPrint, true);
        // 數值
        mStartUpPrint_NowLevel.text = GDefine.LV_HEAD + mBeforeMember.Level;

        // Until the level-max step, the cap shows the pre-evolve rarity and rank in the first
        // label.
        mStartUpPrint_MaxLevel_1.text = GFunction.GetCharLevelMax((byte)mBeforeMember.BattleData().rareVal, (byte)mBeforeMember.Rank).ToString();
        mStartUpPrint_MaxLevel_2.text = string.Empty;

        GameObjectUtil.SetGobjActive(StarUpEff, true);
        MonoSingleton<AudioSys>.Inst.PlaySound((ushort)mBeforeMember.BattleData().npcID * 100 + 5);

        CreatWaitEvent(5, 1f, () =>
        {
            StarUpPrint_StarEffShow();
        });
        // 能力值漸增後可點擊
        CreatWaitEvent(3, 2.1f, () =>
        {
            // Closing is allowed only after the evolved values have been written.
            StrUpPrint_LevelMaxAni();
            mCheck_SkipFinish = true;
            GameObjectUtil.SetGobjActive(TouchScreenObject_P, true);
        });
    }
    #endregion

    #region StarUpPrint_StarEffShow()
    /// <summary>
    /// Looks up the evolved card. With afterID 0 no star is lit; otherwise the effect at rarity − 1
    /// is shown if that index exists, so rarity 4 lights StarEff3. The sound plays in every case.
    /// </summary>
    private void StarUpPrint_StarEffShow()
    {
        TCharExceed Character_Exceed_Data = GFunction.GetCharExceedData((ushort)mBeforeMember.CardID);
        ushort attendData = Character_Exceed_Data.afterID; // 進化後角色ID
        if (attendData != 0)
        {
            TBattleCharData Character_After_Battle_Data = GFunction.GetBattleCharData(attendData);
            int starIndex = (byte)Character_After_Battle_Data.rareVal - 1;
            if (starIndex < StarEffObject.Length && starIndex >= 0)
            {
                GameObjectUtil.SetGobjActive(StarEffObject[starIndex], true);
            }
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(8);
    }
    #endregion
    #region StrUpPrint_LevelMaxAni()
    private void StrUpPrint_LevelMaxAni()
    {
        mStartUpPrint_MaxLevel_1.text = string.Empty;
        // The new cap uses the evolved card's rarity with the unchanged rank.
        mStartUpPrint_MaxLevel_2.text = GFunction.GetCharLevelMax((byte)GFunction.GetBattleCharData(GFunction.GetCharExceedData((ushort)mBeforeMember.CardID).afterID).rareVal, (byte)mBeforeMember.Rank).ToString();
        DOTweentUtil.LocalSize(mStartUpPrint_MaxLevel_2.transform, DOTWEEN_SIZE_MIN,
                                                                    DOTWEEN_SIZE_MAX, DOTWEEN_SIZE_TIME, DOTWEEN_SIZE_TYPE);

        // 突破後的角色數據
        mAfterMember = new TCharacterData(true);
        // Builds the evolved character's data from the exceed table, keeping the level and rank,
        // so the stats are compared at equal level and rank.
        mAfterMember.CardID = GFunction.GetCharExceedData((ushort)mBeforeMember.CardID).afterID;
        mAfterMember.Level = mBeforeMember.Level;
        mAfterMember.Rank = mBeforeMember.Rank;

        List<int> AfterAbleNow = new List<int>();
        for (int n = 0; n < mStartUpAbleText.Count; n++)
        {
            int ableData = GFunction.GetCharData((byte)n, mAfterMember.BattleData(), (ushort)mAfterMember.Level, (byte)mAfterMember.Rank);
            AfterAbleNow.Add(ableData);
        }
        // The ability numbers switch to the evolved values, and the add labels then show the
        // difference for each stat; 150 after and 120 before gives '(+：30）'.
        SetStartUpAbleInfo(1, AfterAbleNow);

        List<int> AfterAble = new List<int>();
        for (int i = 0; i < mStartUpAbleText.Count; i++)
        {
            int ab = GFunction.GetCharData((byte)i, mAfterMember.BattleData(), (ushort)mAfterMember.Level, (byte)mAfterMember.Rank) - GFunction.GetCharData((byte)i, mBeforeMember.BattleData(), (ushort)mBeforeMember.Level, (byte)mBeforeMember.Rank);
            AfterAble.Add(ab);
        }
        SetStartUpAbleInfo(2, AfterAble);
    }
    #endregion
    #region SetStartUpAbleInfo(byte kindIndex, List<int> ableData)
    /// <summary>
    /// kindIndex 1 writes ableData as the plain ability numbers; 2 shows the add labels with each
    /// value as a gain and pops them in; any other value does nothing. ableData needs an entry for
    /// each of the four stats.
    /// </summary>
    private void SetStartUpAbleInfo(byte kindIndex, List<int> ableData)
    {
        if (kindIndex == 1)
        {
            for (int n = 0; n < mStartUpAbleText.Count; n++)
            {
                // Editing the struct copy is enough, because it holds label references.
                AbleTextItem ablDataT = mStartUpAbleText[n];
                ablDataT.AbleOrigText.text = ableData[n] + string.Empty;
            }
        }
        else if (kindIndex == 2)
        {
            for (int i = 0; i < mStartUpAbleText.Count; i++)
            {
                // 顯示增加量字串物件
                GameObjectUtil.SetGobjActive(mStartUpAbleText[i].AbleAddText.gameObject, true);
                // 變更文字
                AbleTextItem ablDataT = mStartUpAbleText[i];
                ablDataT.AbleAddText.text = "(+：" + ableData[i] + "）";
                DOTweentUtil.LocalSize(mStartUpAbleText[i].AbleAddText.gameObject.transform, DOTWEEN_SIZE_MIN,
                                                                     DOTWEEN_SIZE_MAX, DOTWEEN_SIZE_TIME, DOTWEEN_SIZE_TYPE);
            }
        }
    }
    #endregion
    #region StarUpSkip()
    /// <summary>
    /// Leaves the star-up animation for the print panel. It cancels the 7.5 s automatic switch (id
    /// 1) and the pending sound (id 100), and stops sound 414 if it has already started.
    /// </summary>
    private void StarUpSkip()
    {
        mCS_State = CS_State.Print;
        StopOneWaitEvent(1);
        StopOneWaitEvent(100);
        MonoSingleton<AudioSys>.Inst.StopSound(414);
        GameObjectUtil.SetGobjActive(mInfo_StarUpAni, false);
        Info_StarUpPrint_Open();
    }
    #endregion

    #region OnClick_TouchScreen(GameObject AA)
    /// <summary>
    /// The single tap handler for the whole screen, assigned in OnLoadComplete; what a tap does
    /// depends on the flow and the state.
    /// </summary>
    private void OnClick_TouchScreen(GameObject AA)
    {
        switch (mUIKind)
        {
            case UIKind.StrengthenAni:
                {
                    // In the strengthen flow, a tap in Ani skips to the experience panel, a tap in
                    // Print finishes the current stage at once, and a tap in Finish closes.
                    switch (mCS_State)
                    {
                        case CS_State.Ani: // 強化動畫時
                            SkipStrengthenToRunExp();
                            break;
                        case CS_State.Print: // 經驗條面板
                            {
                                if (mCheck_SkipFinish)
                                {
                                    // When stage unlock hints are queued, the story hint box opens
                                    // first and the close runs from its callback.
                                    if (GData.mStageUnlockHintList.Count > 0)
                                    {
                                        MonoSingleton<UI_StoryHint>.Inst.Value_OpenMsg(() =>
                                        {
                                            Close();
                                            mBackFunction();
                                        });
                                    }
                                    else
                                    {
                                        Close();
                                        mBackFunction();
                                    }
                                }
                                else if (!mCheck_RunFinish)
                                {
                                    // 經驗條直接跑到底
                                    float endPos = (float)mAfterMember.Exp / GFunction.GetCharLevelExp((ushort)mAfterMember.Level);
                                    // A tap during the level stage puts the bar at the final exp
                                    // fraction and jumps the level and percentage to the end.
                                    // RunExpFinish then begins the rank stage, because
                                    // mCheck_RunFinish is now set.
                                    if (mRunExp_ExpRun_Tweener != null)
                                    {
                                        mRunExp_ExpRun_Tweener.Kill();
                                    }
                                    mExpRun_ExpBar.fillAmount = endPos;
                                    MainAbleP(mAfterMember.Level, (byte)mBeforeMember.Rank, false);
                                    mCheck_RunFinish = true;
                                    StopOneWaitEvent(4);
                                    StopOneWaitEvent(5);
                                    StopAllWaitEvent();
                                    mRunExpNowLevel = mAfterMember.Level;
                                    mExpRun_ExpPercent.text = (int)((mExpRun_ExpBar.fillAmount + mRunExpNowLevel - (ushort)mBeforeMember.Level - (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level)) * 100f) + "%";
                                    mExpRun_LevelNow.text = GDefine.LV_HEAD + mAfterMember.Level;
                                    RunExpFinish();
                                }
                                else if (!mCheck_RunBonusFinish)
                                {
                                    // 突破直接顯示結果
                                    mCheck_RunBonusFinish = true;
                                    // A tap during the rank stage shows the final bonus and stops
                                    // the pending step; RunExpFinish sees the flag and goes to
                                    // SkipStrengthenToFinish.
                                    SetBonusLabels(mAfterMember.Level, (byte)mAfterMember.Rank, (byte)mBeforeMember.Rank, false);
                                    if (mWaitAndDoCoroutine != null)
                                    {
                                        mWaitAndDoCoroutine.Stop();
                                    }
                                    RunExpFinish();
                                }
                            }
                            break;
                        case CS_State.Finish: // 流程結束
                            {
                                if (GData.mStageUnlockHintList.Count > 0)
                                {
                                    MonoSingleton<UI_StoryHint>.Inst.Value_OpenMsg(() =>
                                    {
                                        Close();
                                        mBackFunction();
                                    });
                                }
                                else
                                {
                                    Close();
                                    mBackFunction();
                                }
                            }
                            break;
                    }
                }
                break;
            case UIKind.StarUpAni:
                {
                    // In the star-up flow, a tap in Ani skips to the print panel; in Print or
                    // Finish it closes only once mCheck_SkipFinish is set.
                    if (mCS_State == CS_State.Ani)
                    {
                        StarUpSkip();
                    }
                    else if (mCS_State == CS_State.Print)
                    {
                        if (mCheck_SkipFinish)
                        {
                            Close();
                            if (mBackFunction != null)
                            {
                                mBackFunction();
                            }
                        }
                    }
                    else if (mCS_State == CS_State.Finish)
                    {
                        if (mCheck_SkipFinish)
                        {
                            Close();
                            if (mBackFunction != null)
                            {
                                mBackFunction();
                            }
                        }
                    }
                }
                break;
        }
    }
    #endregion

    #region SetCharacter(ushort charId, ushort weaponId, GameObject StandPos, Action StartFunction = null, Action finishFunction = null)
    /// <summary>
    /// Starts the async preload and calls StartFunction right away, so the UI can be prepared while
    /// loading. It then waits for the preload, builds the model at StandPos with
    /// SetMecanimController as its controller callback, and finally calls finishFunction.
    /// </summary>
    private IEnumerator SetCharacter(ushort charId, ushort weaponId, GameObject StandPos, Action StartFunction = null, Action finishFunction = null)
    {
        // 預載入角色模型
        MonoSingleton<MMS>.Inst.PreLoadAsync(charId, weaponId);
        if (StartFunction != null)
        {
            StartFunction();
        }
        yield return MonoSingleton<MMS>.Inst.WaitPreLoadAsync();

        TModelInfo charInfo = new TModelInfo(charId, weaponId, StandPos, SetMecanimController);
        //初始化model
        MonoSingleton<MMS>.Inst.InitNewInGameModel(charInfo);

        if (finishFunction != null)
        {
            finishFunction();
        }
    }
    #endregion
    #region PreLoadClip(string aniName, Action startFunc = null, Action endFunc = null)
    /// <summary>
    /// Calls startFunc, waits for the preview clip named aniName to preload, then calls endFunc;
    /// either callback may be null.
    /// </summary>
    private IEnumerator PreLoadClip(string aniName, Action startFunc = null, Action endFunc = null)
    {
        if (startFunc != null)
        {
            startFunc();
        }
        // 預載入
        yield return MonoSingleton<MMS>.Inst.PreLoadPreviewClip(aniName);
        if (endFunc != null)
        {
            endFunc();
        }
    }
    #endregion

    private void SetMecanimController(MecanimController mecaCtrl)
    {
        // Unity's object bool test is false for null and destroyed objects; in that case the old
        // controller stays and an error is logged.
        if (mecaCtrl)
        {
            mMainAniC = mecaCtrl;
        }
        else
        {
            DLog.Log(this, "*ERROR*");
        }
    }

    #region Close()
    // 關閉強化或突破畫面
    private void Close()
    {
        UIKind tTaskIndex = this.mUIKind;
        // Both flows restore music 2 and the bottom menu.
        if (tTaskIndex == UIKind.StarUpAni)
        {
            // 突破
            MonoSingleton<AudioSys>.Inst.PlayMusic(2);
            MonoSingleton<UI_MainBottom>.Inst.OpenCloseUI(true);
        }
        else if (tTaskIndex == UIKind.StrengthenAni)
        {
            // 強化
            MonoSingleton<AudioSys>.Inst.PlayMusic(2);
            MonoSingleton<UI_MainBottom>.Inst.OpenCloseUI(true);
        }
    }
    #endregion
    #region LoadL2D(UITexture charTex, ushort charID)
    /// <summary>
    /// Shows the character's portrait either as a Live2D model or as the flat charTex texture. A
    /// repeat of the last id only toggles between the two. A new id hides the current model, reuses
    /// a cached model or loads the resource named by GetCharPicName, and builds and caches a Live2D
    /// model when the character has one. Any model left visible ends by playing PlayEmo(1).
    /// </summary>
    private IEnumerator LoadL2D(UITexture charTex, ushort charID)
    {
        if (mNowCharID == charID)
        {
            // 同一角色
            if (GFunction.ChkCharacterLive2D(charID))
            {
                if (mL2DModel != null)
                {
                    mL2DModel.Visible = true;
                }
                if (charTex != null)
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, false);
                }
            }
            else
            {
                if (mL2DModel != null)
                {
                    mL2DModel.Visible = false;
                }
                if (charTex != null)
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, true);
                }
            }
        }
        else
        {
            mNowCharID = charID;
            if (mL2DModel != null)
            {
                mL2DModel.Visible = false;
            }

            if (mL2DModelDic.ContainsKey(charID))
            {
                // 角色已存在
                mL2DModel = mL2DModelDic[charID];
                mL2DModel.Visible = true;
                GameObjectUtil.SetGobjActive(charTex.gameObject, false);
            }
            else
            {
                //L2D Object
                ResObj charObj = new ResObj();
                string charPathTemp = GFunction.GetCharPicName(charID);
                // The resource load is awaited before deciding; the loaded object becomes either
                // the model prefab or the texture.
                yield return MonoSingleton<RMS>.Inst.LoadEx(charPathTemp, charObj);

                if (GFunction.ChkCharacterLive2D(charID))
                {
                    GameObjectUtil.SetGobjActive(charTex.gameObject, false);
                    GameObject parentObj = UnityEngine.Object.Instantiate(charObj.loadedObj) as GameObject;
                    mL2DModel = parentObj.GetComponent<L2DModel>();
                    if (mL2DModel != null)
                    {
                        // 載入L2D模型
                        yield return mL2DModel.Load(mL2DRender, true);
                    }
                    // Keeps the prefab's own local scale, which assigning through transform.parent
                    // would adjust to preserve world scale, then centres the model under mL2DRoot.
                    Vector3 charScale = parentObj.transform.localScale;
                    parentObj.transform.parent = mL2DRoot;
                    parentObj.transform.localScale = charScale;
                    parentObj.transform.localPosition = Vector3.zero;
                    parentObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    mL2DModel.Visible = true;
                    mL2DModelDic.Add(charID, mL2DModel);
                }
                else
                {
                    if (mL2DModel != null)
                    {
                        mL2DModel.Visible = false;
                    }
                    GameObjectUtil.SetGobjActive(charTex.gameObject, true);
                    // Plain textures are not cached, so switching back to this character after
                    // another one reloads it.
                    charTex.mainTexture = charObj.loadedObj as Texture;
                }
            }
        }

        if (mL2DModel != null && mL2DModel.Visible)
        {
            mL2DModel.PlayEmo(1);
        }
    }
    #endregion

    #region CreatWaitEvent(int id, float time, Action doFunc)
    /// <summary>
    /// Queues doFunc to run after time seconds, counted down in Update. Any pending event with the
    /// same id is dropped first, so queuing an id again restarts it instead of adding a second one.
    /// </summary>
    private void CreatWaitEvent(int id, float time, Action doFunc)
    {
        if (mWaitTimeDo == null)
        {
            mWaitTimeDo = new List<WaitEventData>();
        }
        WaitEventData waitEvent = new WaitEventData();
        waitEvent.Id = id;
        waitEvent.RemainingTime = time;
        waitEvent.DoFunc = doFunc;
        // 移除相同 id 的事件
        for (int n = 0; n < mWaitTimeDo.Count; n++)
        {
            if (mWaitTimeDo[n].Id == id)
            {
                mWaitTimeDo.Remove(mWaitTimeDo[n]);
            }
        }
        mWaitTimeDo.Add(waitEvent);
    }
    #endregion
    #region StopOneWaitEvent(int id)
    /// <summary>
    /// Cancels the pending event with this id; unknown ids are ignored. The list is created on
    /// first use, so later calls can rely on it.
    /// </summary>
    private void StopOneWaitEvent(int id)
    {
        if (mWaitTimeDo == null)
        {
            mWaitTimeDo = new List<WaitEventData>();
        }
        for (int n = 0; n < mWaitTimeDo.Count; n++)
        {
            if (mWaitTimeDo[n].Id == id)
            {
                mWaitTimeDo.Remove(mWaitTimeDo[n]);
            }
        }
    }
    #endregion
    #region StopAllWaitEvent()
    /// <summary>
    /// Cancels every pending event, including both ids of the sound loop.
    /// </summary>
    private void StopAllWaitEvent()
    {
        if (mWaitTimeDo == null)
        {
            mWaitTimeDo = new List<WaitEventData>();
        }
        mWaitTimeDo.Clear();
    }
    #endregion

    #region Do_StrengthenAni()
    /// <summary>
    /// Starts the strengthen flow. It clears the run level, loads the portrait for the experience
    /// panel and loads the model at MainStandPos. While the model loads it prepares the materials
    /// and hides the bottom menu, and it starts the animation once the model is ready.
    /// </summary>
    private void Do_StrengthenAni()
    {
        mRunExpNowLevel = 0;
        CoroutineManager.StartCoroutineEx(LoadL2D(mExpRun_MainTexture, mBeforeMember.CardID));
        CoroutineManager.StartCoroutineEx(SetCharacter(mBeforeMember.CardID, 0, MainStandPos, () =>
        {
            Strengthen_Prepare();
            MonoSingleton<UI_MainBottom>.Inst.OpenCloseUI(false);
        }, Info_StrengthenAni_Open));
    }
    #endregion
    #region Do_StarUpAni()
    private void Do_StarUpAni()
    {
        // Lowers the Live2D root 50 units from its current position for the star-up layout; the
        // shift is relative, so it adds up if this runs again.
        TransformUtil.SetLocalPositionY(mL2DRoot.transform, mL2DRoot.transform.localPosition.y - 50f);
        CoroutineManager.StartCoroutineEx(SetCharacter(mBeforeMember.CardID, 0, mStarUpStandPos, StarUp_Prepare, StarUp_PreLoadClip));
    }
    #endregion

    #region Value_StrengthenAni_Open(...)
    /// <summary>
    /// Entry point for a strengthen result. successKind selects the banner in Info_RunExp_Open, and
    /// Show(true) leads to OnShow, which starts the flow.
    /// </summary>
    public void Value_StrengthenAni_Open(TCharacterData beforMember, TCharacterData afterMember, List<ushort> CostCardId, byte successKind, Action backFunction)
    {
        mTaskIndex = 1;
        mBeforeMember = beforMember.Copy();
        mAfterMember = afterMember.Copy();
        // The list is read again when the animation starts, so it should stay as it is until then.
        mCostMemberCardId = CostCardId;
        mAnimationKind = successKind;
        mUIKind = UIKind.StrengthenAni;
        mCS_State = CS_State.None;
        mBackFunction = backFunction;
        Show(true);
    }
    #endregion
    #region Value_StarUpAni_Open(TCharacterData member, Action backFunction)
    /// <summary>
    /// Entry point for star-up. Only the before data is given; mAfterMember is built later from the
    /// exceed table in StrUpPrint_LevelMaxAni.
    /// </summary>
    public void Value_StarUpAni_Open(TCharacterData member, Action backFunction)
    {
        mTaskIndex = 2;
        mBeforeMember = member.Copy();
        mUIKind = UIKind.StarUpAni;
        mCS_State = CS_State.None;
        // Reset here because the print panel's close check depends on it; the strengthen flow
        // resets it in Info_RunExp_Open instead.
        mCheck_SkipFinish = false;
        mBackFunction = backFunction;
        Show(true);
    }
    #endregion

    #region OnLoadComplete()
    /// <summary>
    /// Finds the screen's parts; what the flow switches on starts hidden.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mL2DRoot = gameObject.FindChildGameObjectByName("L2DRoot").transform;
        mL2DCamera = gameObject.FindChildGameObjectByName("Live2DCamera").GetComponent<Camera>();
        // The L2DRender is added to the Live2D camera at runtime and passed to each model's Load.
        mL2DRender = mL2DCamera.gameObject.AddComponent<L2DRender>();
        mL2DModelDic = new Dictionary<int, L2DModel>();
        mTouch_Screen = gameObject.FindChildGameObjectByName("Touch_Screen");
        // Every tap on Touch_Screen goes to OnClick_TouchScreen.
        UIEventListener.Get(mTouch_Screen).onClick = OnClick_TouchScreen;
        TouchScreenObject_P = gameObject.FindChildGameObjectByName("TouchScreenObject_P");

        // 強化
        mInfo_CS = gameObject.FindChildGameObjectByName("Info_CS");
        mCS_Info_Strengthen = mInfo_CS.FindChildGameObjectByName("CS_Info_Strengthen");
        MainStandPos = mCS_Info_Strengthen.FindChildGameObjectByName("MainStandPos");
        // One slot a material box of the strengthen screen (eight); each texture sits three parents
        // below its card object.
        mStrengthenAni_CostMember = new List<UITexture>();
        mStrengthenAni_CostMember_Talk = new List<UILabel>();
        mStrengthenAni_StartLineS = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            GameObject costMember = mCS_Info_Strengthen.FindChildGameObjectByName("CostMember" + i);
            mStrengthenAni_CostMember.Add(costMember.GetChildComponentByName<UITexture>("Frame/Mask/CharTexture"));
            mStrengthenAni_CostMember_Talk.Add(costMember.GetChildComponentByName<UILabel>("Talk"));
            mStrengthenAni_StartLineS.Add(mCS_Info_Strengthen.FindChildGameObjectByName("StartLine" + i));
        }

        // 經驗條
        mCS_Info_ExpRun = mInfo_CS.FindChildGameObjectByName("CS_Info_ExpRun");
        mExpRun_CharacterInfo = mCS_Info_ExpRun.FindChildGameObjectByName("ExpRun_CharacterInfo");
        mExpRun_MainTexture = mCS_Info_ExpRun.GetChildComponentByName<UITexture>("ExpRun_MainTexture");
        mExpRun_CS_Success = mCS_Info_ExpRun.GetChildComponentByName<UISprite>("ExpRun_CS_Success");
        mExpRun_LevelBar = mCS_Info_ExpRun.FindChildGameObjectByName("ExpRun_LevelBar");
        mExpRun_ExpBar = mExpRun_LevelBar.GetChildComponentByName<UISprite>("ExpRun_ExpBar");
        mExpRun_LevelNow = mExpRun_LevelBar.GetChildComponentByName<UILabel>("ExpRun_LevelNow");
        mExpRun_LevelMax_1 = mExpRun_LevelBar.GetChildComponentByName<UILabel>("ExpRun_LevelMax_1");
        mExpRun_LevelMax_2 = mExpRun_LevelBar.GetChildComponentByName<UILabel>("ExpRun_LevelMax_2");
        mExpRun_ExpPercent = mExpRun_LevelBar.GetChildComponentByName<UILabel>("ExpRun_ExpPercent");
        // The four abilities of GFunction.GetCharData: life, attack, defence, heal.
        mExpRun_CharacterInfo_NowAble = new List<UILabel>();
        mExpRun_CharacterInfo_ChangeAble = new List<UILabel>();
        mExpRun_CharacterInfo_BonusLable = new List<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            mExpRun_CharacterInfo_NowAble.Add(mExpRun_CharacterInfo.GetChildComponentByName<UILabel>("NowAble" + i));
            mExpRun_CharacterInfo_ChangeAble.Add(mExpRun_CharacterInfo.GetChildComponentByName<UILabel>("ChangeAble" + i));
            mExpRun_CharacterInfo_BonusLable.Add(mExpRun_CharacterInfo.GetChildComponentByName<UILabel>("BonusLable" + i));
        }
        // The tween arrays match the label counts, so the same index addresses a stat's label and
        // its tween.
        mRunExp_Able_Tweener = new Tweener[mExpRun_CharacterInfo_NowAble.Count];
        mRunExp_Change_Tweener = new Tweener[mExpRun_CharacterInfo_ChangeAble.Count];
        mRunExp_Bonus_Tweener = new Tweener[mExpRun_CharacterInfo_BonusLable.Count];
        mExpRun_LvUpEff = mCS_Info_ExpRun.FindChildGameObjectByName("ExpRun_LvUpEff");
        mExpRun_BreakUpEff = mCS_Info_ExpRun.FindChildGameObjectByName("ExpRun_BreakUpEff");
        mExpRun_LightEff = mCS_Info_ExpRun.FindChildGameObjectByName("ExpRun_LightEff");

        // 突破
        mInfo_StarUpUI = gameObject.FindChildGameObjectByName("Info_StarUpUI");
        mInfo_StarUpAni = mInfo_StarUpUI.FindChildGameObjectByName("Info_StarUpAni");
        mStarUpStandPos = mInfo_StarUpAni.FindChildGameObjectByName("StarUpStandPos");
        mInfo_StarUpPrint = mInfo_StarUpUI.FindChildGameObjectByName("Info_StarUpPrint");
        mStartUpPrint_MainTexture = mInfo_StarUpPrint.GetChildComponentByName<UITexture>("StartUpPrint_MainTexture");
        mStartUpPrint_NowLevel = mInfo_StarUpPrint.GetChildComponentByName<UILabel>("StartUpPrint_NowLevel");
        mStartUpPrint_MaxLevel_1 = mInfo_StarUpPrint.GetChildComponentByName<UILabel>("StartUpPrint_MaxLevel_1");
        mStartUpPrint_MaxLevel_2 = mInfo_StarUpPrint.GetChildComponentByName<UILabel>("StartUpPrint_MaxLevel_2");
        // One star effect a rarity, shown by the evolved card's rarity minus one.
        StarEffObject = new GameObject[GConst.LV_MAX.Length];
        for (int i = 0; i < StarEffObject.Length; i++)
        {
            StarEffObject[i] = mInfo_StarUpPrint.FindChildGameObjectByName("StarEff" + i);
            GameObjectUtil.SetGobjActive(StarEffObject[i], false);
        }
        StarUpEff = mInfo_StarUpPrint.FindChildGameObjectByName("StarUpEff");
        mStartUpAbleText = new List<AbleTextItem>();
        for (int i = 0; i < 4; i++)
        {
            // Each entry's add label starts hidden and appears in SetStartUpAbleInfo with kind 2.
            AbleTextItem ableText = new AbleTextItem(true);
            ableText.AbleOrigText = mInfo_StarUpPrint.GetChildComponentByName<UILabel>("AbleOrigText" + i);
            ableText.AbleAddText = mInfo_StarUpPrint.GetChildComponentByName<UILabel>("AbleAddText" + i);
            GameObjectUtil.SetGobjActive(ableText.AbleAddText.gameObject, false);
            mStartUpAbleText.Add(ableText);
        }

        // Everything the flows switch on starts hidden, and OnShow then enables the root of the
        // chosen flow.
        GameObjectUtil.SetGobjActive(mL2DCamera.gameObject, false);
        GameObjectUtil.SetGobjActive(TouchScreenObject_P, false);
        GameObjectUtil.SetGobjActive(mInfo_CS, false);
        GameObjectUtil.SetGobjActive(mCS_Info_Strengthen, false);
        GameObjectUtil.SetGobjActive(mCS_Info_ExpRun, false);
        GameObjectUtil.SetGobjActive(mExpRun_LvUpEff, false);
        GameObjectUtil.SetGobjActive(mExpRun_BreakUpEff, false);
        GameObjectUtil.SetGobjActive(mExpRun_LightEff, false);
        GameObjectUtil.SetGobjActive(mInfo_StarUpUI, false);
        GameObjectUtil.SetGobjActive(mInfo_StarUpAni, false);
        GameObjectUtil.SetGobjActive(mInfo_StarUpPrint, false);
        GameObjectUtil.SetGobjActive(StarUpEff, false);
    }
    #endregion

    #region OnShow(bool isShow)
    /// <summary>
    /// Hiding does nothing here; showing starts the flow chosen by mTaskIndex.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            return;
        }
        int taskIndex = mTaskIndex;
        if (taskIndex == 1)
        {
            // 強化
            GameObjectUtil.SetGobjActive(mInfo_CS, true);
            Do_StrengthenAni();
        }
        else if (taskIndex == 2)
        {
            // 突破
            GameObjectUtil.SetGobjActive(mInfo_StarUpUI, true);
            Do_StarUpAni();
        }
    }
    #endregion

    #region Update()
    /// <summary>
    /// Each frame this keeps the strengthen percentage in step with the bar, opens the experience
    /// panel when the strengthen animation's stand object goes inactive, and counts down the wait
    /// events.
    /// </summary>
    private void Update()
    {
        if (mUIKind == UIKind.StrengthenAni)
        {
            // 經驗條百分比
            if (mCS_State == CS_State.Print && !mCheck_SkipFinish && mExpRun_ExpPercent != null)
            {
                // Same formula as the skip paths. Halfway through the second bar from level 5 at
                // 0.3, it gives (0.5 + 6 − 5 − 0.3) × 100 = 120%. It stops once mCheck_SkipFinish
                // is set, so the final text written by SkipStrengthenToFinish stays.
                mExpRun_ExpPercent.text = (int)((mExpRun_ExpBar.fillAmount + mRunExpNowLevel - (ushort)mBeforeMember.Level - (float)mBeforeMember.Exp / GFunction.GetCharLevelExp((ushort)mBeforeMember.Level)) * 100f) + "%";
            }
            // 強化動畫物件關閉後開啟經驗條
            if (mCS_State == CS_State.Ani && MainStandPos != null && !mCS_Info_ExpRun.activeSelf && !MainStandPos.activeSelf)
            {
                Info_RunExp_Open(false);
                MainStandPos = null;
            }
        }

        // 等待事件計時
        if (mWaitTimeDo == null || mWaitTimeDo.Count <= 0)
        {
            return;
        }
        // Only one event can fire per frame: after it runs the loop returns, so entries after it
        // are not counted down in that frame.
        for (int n = 0; n < mWaitTimeDo.Count; n++)
        {
            WaitEventData waitEvent = mWaitTimeDo[n];
            waitEvent.RemainingTime = waitEvent.RemainingTime - Time.deltaTime;
            if (waitEvent.RemainingTime <= 0f)
            {
                // The callback may clear the list or queue events, so the entry is removed
                // afterwards only if the list is not empty and the slot still holds the same id.
                mWaitTimeDo[n].DoFunc.Invoke();
                if (mWaitTimeDo.Count != 0 && mWaitTimeDo[n].Id == waitEvent.Id)
                {
                    mWaitTimeDo.Remove(mWaitTimeDo[n]);
                }
                return;
            }
            // Writes the decremented copy back into the list.
            mWaitTimeDo[n] = waitEvent;
        }
    }
    #endregion
}
