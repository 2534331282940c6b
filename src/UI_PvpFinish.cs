/*
 * Shows the PvP class-match result screen: a win/lose banner, the new rank and point with their
 * change, both players' leader portraits, and a breakdown of points from result, mode, remaining
 * life and turn count. Callers store the result through setPvpClassWin and then setPvpClassFinish,
 * which also destroys the battle UI and shows this screen. On show, checkReward works out which
 * point and play-time reward entries this match reached, and showPvpClassFinish fills the labels
 * and starts a chain of number tweens and fades. Each tween's completion callback starts the next,
 * and the last one clears mTweenPhase. Until then taps are ignored; after that, each tap shows one
 * pending reward, point rewards first, and a final tap calls returnClassPage.
 */
using UnityEngine;
using DG.Tweening;

public class UI_PvpFinish : UISingleton<UI_PvpFinish>
{
    // 승패에 따른 상수 정의
    private const int WIN_POINT = 60;
    /// <summary>
    /// Win amounts for mode, remaining life and turns: the turn bonus starts at WIN_TURN_BASE_POINT
    /// and loses WIN_TURN_MINUS for each started block of WIN_TURN_BASE_TURN turns beyond the first
    /// block.
    /// </summary>
    private const int WIN_EASY = 0;
    private const int WIN_NORMAL = 20;
    private const int WIN_HARD = 60;
    private const int WIN_LIFE_ONE = 12;
    private const int WIN_TURN_BASE_POINT = 60;
    private const int WIN_TURN_BASE_TURN = 4;
    private const int WIN_TURN_MINUS = 12;
    
    /// <summary>
    /// Loss amounts for result, mode and turns; the turn amount starts at LOSE_TURN_BASE_POINT and
    /// drops by LOSE_TURN_BONUS for each started block of LOSE_TURN_BASE_TURN turns past the first
    /// block, and all are shown with a minus sign.
    /// </summary>
    private const int LOSE_POINT = 60;
    private const int LOSE_EASY = 30;
    private const int LOSE_NORMAL = 10;
    private const int LOSE_HARD = 0;
    private const int LOSE_TURN_BASE_POINT = 30;
    private const int LOSE_TURN_BASE_TURN = 4;
    private const int LOSE_TURN_BONUS = 6;

    /// <summary>
    /// Every number run and alpha fade in the result chain uses this duration and easing.
    /// </summary>
    private const float TWEEN_TIME = 0.25f;
    private const Ease TWEEN_EASE = Ease.Linear;
    
    // UI
    private UISprite mWinLoseSprite = null;
    private UILabel mRankLabel = null;
    private UILabel mRankPlusLabel = null;
    private UILabel mPointLabel = null;
    private UILabel mPointPlusLabel = null;
        
    private UITexture mMyPicTexture = null;
    private UISprite mMyRareSprite = null;
    private UnityEngine.GameObject mMyLoseObj = null;
    private UILabel mMyNameLabel = null;
        
    private UITexture mEnemyPicTexture = null;
    private UISprite mEnemyRareSprite = null;
    private UnityEngine.GameObject mEnemyLoseObj = null;
    private UILabel mEnemyNameLabel = null;
        
    // left: 누적 수량
    // mid: 한 수치
    // right: 획득 수치
    private UILabel mWinLoseLeftLabel = null;
    private UILabel mWinLoseMidLabel = null;
    private UILabel mWinLoseRightLabel = null;
    private UILabel mModeLeftLabel = null;
    private UILabel mModeMidLabel = null;
    private UILabel mModeRightLabel = null;
    
    private UILabel mBonus1LeftLabel = null;
    private UILabel mBonus1MidLabel = null;
    private UILabel mBonus1RightLabel = null;
    private UILabel mBonus2LeftLabel = null;
    private UILabel mBonus2MidLabel = null;
    private UILabel mBonus2RightLabel = null;
    private UILabel mBonus3LeftLabel = null;
    private UILabel mBonus3RightLabel = null;
    
    /// <summary>
    /// Shown only on a win, alongside the third bonus row that carries the total.
    /// </summary>
    private UnityEngine.GameObject mLineObj = null;
    
    // 보상
    private UnityEngine.GameObject mRewardObj = null;
    private UnityEngine.GameObject mRewardCardObj = null;
    private UILabel mRewardTitleLabel = null;

    /// <summary>
    /// Result statics are set by setPvpClassWin and setPvpClassFinish before the screen is shown;
    /// being static, they keep their values between shows until set again.
    /// </summary>
    public static bool mIsWin = false;

    /// <summary>
    /// Stored as 4 minus the mode passed to setPvpClassFinish, so 1 to 3 select the mode amount and
    /// the mid-label string 80018 + mMode.
    /// </summary>
    private static int mMode = 0;
    public static int mLife = 0;
    public static int mTurn = 0;
    private static int mRank = 0;
    private static int mPoint = 0;
    private static string mEnemyName = null;
    private static ushort mEnemyPic = 0;
    

    // Start
    protected override void OnLoadComplete()
    {
        // Caches every label, sprite and object by child name once, so showPvpClassFinish and the
        // tweens use these references without further lookups.
        var wlObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "WinLoseSprite");

        mWinLoseSprite = ComponentUtil.GetChildComponentByName<UISprite>(wlObj, "WinLoseSprite");
        mRankLabel = ComponentUtil.GetChildComponentByName<UILabel>(wlObj, "RankLabel");
        mRankPlusLabel = ComponentUtil.GetChildComponentByName<UILabel>(wlObj, "RankPlusLabel");
        mPointLabel = ComponentUtil.GetChildComponentByName<UILabel>(wlObj, "PointLabel");
        mPointPlusLabel = ComponentUtil.GetChildComponentByName<UILabel>(wlObj, "PointPlusLabel");
        
        var myInfoObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "MyInfoObj");
        var pic = GameObjectUtil.FindChildGameObjectByName(myInfoObj, "Pic");

        mMyPicTexture = ComponentUtil.GetChildComponentByName<UITexture>(pic, "Texture");
        mMyRareSprite = ComponentUtil.GetChildComponentByName<UISprite>(pic, "RareSprite");
        mMyLoseObj = GameObjectUtil.FindChildGameObjectByName(pic, "LoseObj");
        mMyNameLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "NameLabel");
        
        // The opponent's portrait, rarity frame, lose marker and name are all read from
        // OtherInfoObj, which is searched under MyInfoObj.
        var enemyPic = GameObjectUtil.FindChildGameObjectByName(myInfoObj, "OtherInfoObj");

        mEnemyPicTexture = ComponentUtil.GetChildComponentByName<UITexture>(enemyPic, "Texture");
        mEnemyRareSprite = ComponentUtil.GetChildComponentByName<UISprite>(enemyPic, "RareSprite");
        mEnemyLoseObj = GameObjectUtil.FindChildGameObjectByName(enemyPic, "LoseObj");
        mEnemyNameLabel = ComponentUtil.GetChildComponentByName<UILabel>(enemyPic, "NameLabel");
        
        mWinLoseLeftLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "WinLoseLeftLabel");
        mWinLoseMidLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "WinLoseMidLabel");
        mWinLoseRightLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "WinLoseRightLabel");
        mModeLeftLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "ModeLeftLabel");
        mModeMidLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "ModeMidLabel");
        mModeRightLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "ModeRightLabel");
        
        mBonus1LeftLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus1LeftLabel");
        mBonus1MidLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus1MidLabel");
        mBonus1RightLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus1RightLabel");
        mBonus2LeftLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus2LeftLabel");
        mBonus2MidLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus2MidLabel");
        mBonus2RightLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus2RightLabel");
        mBonus3LeftLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus3LeftLabel");
        mBonus3RightLabel = ComponentUtil.GetChildComponentByName<UILabel>(myInfoObj, "Bonus3RightLabel");
        
        mLineObj = GameObjectUtil.FindChildGameObjectByName(myInfoObj, "LineObj");
        
        mRewardObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "RewardObj");
        // Hidden until the first reward is shown by showPointReward or showPlayTimeReward.
        mRewardObj.SetActive(false);
        
        mRewardCardObj = GameObjectUtil.FindChildGameObjectByName(mRewardObj, "RewardCardObj");
        mRewardTitleLabel = ComponentUtil.GetChildComponentByName<UILabel>(mRewardObj, "RewardTitleLabel");
        
        // Both the reward panel's button and the main screen button route to clickScreen, so taps
        // advance through rewards whether or not the panel is visible.
        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mRewardObj, "ScreenButton"))
            .onClick = this.clickScreen;

        UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(this.gameObject, "ScreenButton"))
            .onClick = this.clickScreen;
    }


    // 화면 입장
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // checkReward runs before the labels are filled, so the reward index ranges are set
            // before any tap reaches clickScreen.
            QuickLoadingEff.LoadingEnd();
            checkReward();
            showPvpClassFinish();
        }
    }
    

    // 클래스 매치 결과 표시
    private void showPvpClassFinish()
    {
        if (mIsWin)
        {
            mWinLoseSprite.spriteName = "Result_Txt_Win.png";
        }
        else
        {
            mWinLoseSprite.spriteName = "Result_Txt_Lose.png";
        }

        // A stored rank of 0 takes this branch, showing the new rank with no change label.
        if (GData.mPvpData.rank == 0)
        {
            // 최초 클매 플레이
            mRankLabel.text = (GConst.COLOR_AY[3]) + mRank + GFunction.GetCommStr(9);
            mRankPlusLabel.text = string.Empty;
        }
        else
        {
            // A smaller rank value counts as a rise: old 10 and new 7 shows the new rank and "+3";
            // a larger value shows the drop with a minus sign.
            if (mRank < GData.mPvpData.rank)
            {
                mRankLabel.text = (GConst.COLOR_AY[3]) + mRank + GFunction.GetCommStr(9);
                mRankPlusLabel.text = (GConst.COLOR_AY[3])
                                      + "+" + (GData.mPvpData.rank - mRank) + GFunction.GetCommStr(80023);
            }
            else if (mRank == GData.mPvpData.rank)
            {
                // 등락 없음
                mRankLabel.text = mRank + GFunction.GetCommStr(80011);
                mRankPlusLabel.text = "";
            }
            else
            {
                mRankLabel.text = (GConst.COLOR_AY[1]) + mRank + GFunction.GetCommStr(80009);
                mRankPlusLabel.text = (GConst.COLOR_AY[1])
                                      + "-" + (mRank - GData.mPvpData.rank) + GFunction.GetCommStr(80023);
            }
        }

        // Rank and point labels start invisible and are faded in by tweenRankLabel and
        // tweenPointLabel at the end of the chain.
        mRankLabel.alpha = 0f;
        mRankPlusLabel.alpha = 0f;
        
        // Points compare the other way from rank, higher being better: old 1150 and new 1200 goes
        // to the else branch and shows "+50", while a lower new point shows the difference with a
        // minus.
        if (mPoint < GData.mPvpData.point)
        {
            mPointLabel.text = (GConst.COLOR_AY[1]) + mPoint + GFunction.GetCommStr(80009);
            mPointPlusLabel.text = (GConst.COLOR_AY[1])
                                   + "-" + (GData.mPvpData.point - mPoint) + GFunction.GetCommStr(80023);
        }
        else if (mPoint == GData.mPvpData.point)
        {
            // 등락 없음
            mPointLabel.text = mPoint + GFunction.GetCommStr(80011);
            mPointPlusLabel.text = "";
        }
        else
        {
            mPointLabel.text = (GConst.COLOR_AY[3]) + mPoint + GFunction.GetCommStr(9);
            mPointPlusLabel.text = (GConst.COLOR_AY[3])
                                   + "+" + (mPoint - GData.mPvpData.point) + GFunction.GetCommStr(80023);
        }

        mPointLabel.alpha = 0f;
        mPointPlusLabel.alpha = 0f;

        // My portrait uses the leader of the attack team named by atkTeamIdx: leaderIdx picks a
        // slot in charIdx, whose character index is then looked up.
        byte leaderIdx = GData.BattleTeam[GData.mPvpData.atkTeamIdx].leaderIdx;
        int leaderCharIdx = GData.BattleTeam[GData.mPvpData.atkTeamIdx].charIdx[leaderIdx];
        var myChar = GFunction.FindCharacterByIndex(leaderCharIdx);
        var myCharKind = myChar.BattleData();

        mMyNameLabel.text = GData.mRoleData.roleName;
        GTextureSys.SetCharHeadTexEX(mMyPicTexture, (ushort)myCharKind.charID);
        mMyRareSprite.spriteName = GFunction.GetRarityFrame((int)myCharKind.rareVal, true);
        // Lose markers are opposite: mine shows on a loss, the enemy's on a win.
        mMyLoseObj.SetActive(!mIsWin);

        var enemyCharKind = GFunction.GetBattleCharData(mEnemyPic);

        mEnemyNameLabel.text = mEnemyName;
        GTextureSys.SetCharHeadTexEX(mEnemyPicTexture, (ushort)enemyCharKind.charID);
        mEnemyRareSprite.spriteName = GFunction.GetRarityFrame((int)enemyCharKind.rareVal, true);
        mEnemyLoseObj.SetActive(mIsWin);

        // 승패
        mWinLoseLeftLabel.text = GFunction.GetCommStr(mIsWin ? 80009 : 80010);
        mWinLoseMidLabel.text = GFunction.GetCommStr(mIsWin ? 80017 : 80018);
        // Targets are kept in fields so the tweens that run later in the chain can read them and
        // sum them for the total row; right labels stay empty until their tween runs.
        mWinLosePoint = mIsWin ? WIN_POINT : LOSE_POINT;
        mWinLoseRightLabel.text = string.Empty;

        mModeLeftLabel.text = GFunction.GetCommStr(mIsWin ? 80011 : 80012);
        mModeMidLabel.text = GFunction.GetCommStr(80018 + mMode);
        mModeRightLabel.text = string.Empty;
        
        // mMode 1 to 3 choose the mode amount; any other value leaves mModePoint as it was
        // assigned on an earlier show.
        switch (mMode)
        {
            case 1: mModePoint = mIsWin ? 0 : LOSE_EASY; break;
            case 2: mModePoint = mIsWin ? WIN_NORMAL : LOSE_NORMAL; break;
            case 3: mModePoint = mIsWin ? WIN_HARD : LOSE_HARD; break;
            default: break;
        }

        // 보너스
        if (mIsWin)
        {
            // 승리
            mBonus1LeftLabel.text = GFunction.GetCommStr(80013);
            mBonus1MidLabel.text = mLife.ToString();
            mBonus1RightLabel.text = string.Empty;

            // Example: 3 lives left gives 3 * 12 = 36.
            mBonus1Point = mLife * WIN_LIFE_ONE;

            // 승리
            mBonus2LeftLabel.text = GFunction.GetCommStr(80014);

            mBonus2MidLabel.text = string.Format(GFunction.GetCommStr(80022), mTurn);
            mBonus2RightLabel.text = string.Empty;
            
            // Turns past the first 4 are counted in started blocks of 4 and each block costs 12,
            // never below 0. Example: 10 turns gives ceil(6 / 4) = 2 blocks, 60 - 24 = 36; 4 or
            // fewer turns gives 60; 25 turns gives 6 blocks and is clamped to 0.
            mBonus2Point = Mathf.Max(0, WIN_TURN_BASE_POINT - Mathf.Max(0, Mathf.CeilToInt((mTurn - WIN_TURN_BASE_TURN) / (float)WIN_TURN_BASE_TURN)) * WIN_TURN_MINUS);
        }
        else
        {
            // 패배
            mBonus1LeftLabel.text = GFunction.GetCommStr(80015);
            mBonus1MidLabel.text = string.Format(GFunction.GetCommStr(80022), mTurn);
            mBonus1RightLabel.text = string.Empty;

            // Same shape with the loss constants: 10 turns gives ceil(6 / 4) = 2 blocks, 30 - 2 *
            // 6 = 18; from 25 turns on the value is 0.
            mBonus1Point = Mathf.Max(0, LOSE_TURN_BASE_POINT - Mathf.Max(0, Mathf.CeilToInt((mTurn - LOSE_TURN_BASE_TURN) / (float)LOSE_TURN_BASE_TURN)) * LOSE_TURN_BONUS);
            
            // 패배
            mBonus2LeftLabel.text = GFunction.GetCommStr(80016);

            // On a loss the second bonus row has no mid text; its right label later receives the
            // loss total from tweenBonus2Label.
            mBonus2MidLabel.text = string.Empty;
            mBonus2RightLabel.text = string.Empty;
        }

        mLineObj.SetActive(mIsWin);

        // On a win the third row takes label 80016, the one the second row uses on a loss, and
        // shows the win total.
        mBonus3LeftLabel.text = mIsWin ? GFunction.GetCommStr(80016) : string.Empty;
        mBonus3RightLabel.text = string.Empty;

        tweenWinLoseLabel();
    }
    
    
    // 모든 출력물 누적 꺼내자
    private void clickScreen(UnityEngine.GameObject obj)
    {
        // Taps are ignored until finishTween clears mTweenPhase at the end of the chain.
        if (mTweenPhase)
        {
            return;
        }
        // Point rewards come first: while mPointStart has not dropped below mPointEnd, each tap
        // shows the entry at mPointStart. With none pending, start -1 and end 0 skip this branch.
        if (mPointStart >= mPointEnd)
        {
            showPointReward(mPointStart);
        }
        else if (mPlayTimeStart < mPlayTimeEnd)
        {
            // Once mPlayTimeStart is below mPlayTimeEnd, including the -1 versus 0 case with none
            // pending, the tap leaves the screen.
            returnClassPage();
        }
        else
        {
            // A play-time reward is pending: show the entry at mPlayTimeStart, which
            // showPlayTimeReward then decrements.
            showPlayTimeReward(mPlayTimeStart);
        }
    }

    // 액션
    private void tweenWinLoseLabel()
    {
        // Set before the first tween so clickScreen ignores taps until finishTween runs.
        mTweenPhase = true;

        const float winTime = TWEEN_TIME;
            
        // Each row's right label counts from 0 up to its target with the sign chosen from mIsWin,
        // and the completion callback starts the next row: win/lose, mode, bonus 1, bonus 2, bonus
        // 3 on a win, then the rank and point fades.
        DOTweentUtil.LabelNumRun(
            mWinLoseRightLabel,
            0, mWinLosePoint, winTime, tweenModeLabel, 0,
            TWEEN_EASE, mIsWin ? "+" : "-",
            string.Empty);
    }

    private void tweenModeLabel()
    {
        const float winTime = TWEEN_TIME;
        
        DOTweentUtil.LabelNumRun(
            mModeRightLabel,
            0, mModePoint, winTime, tweenBonus1Label, 0,
            TWEEN_EASE, mIsWin ? "+" : "-",
            string.Empty);
    }

    private void tweenBonus1Label()
    {
        const float winTime = TWEEN_TIME;
        
        DOTweentUtil.LabelNumRun(
            mBonus1RightLabel,
            0, mBonus1Point, winTime, tweenBonus2Label, 0,
            TWEEN_EASE, mIsWin ? "+" : "-",
            string.Empty);
    }

    private void tweenBonus2Label()
    {
        // The chain forks here: a win animates the turn bonus and then the total in row 3; a loss
        // puts the total of result, mode and turn amounts in row 2 and goes straight to the rank
        // fade.
        if (mIsWin)
        {
            const float winTime = TWEEN_TIME;
            
            DOTweentUtil.LabelNumRun(
                mBonus2RightLabel,
                0, mBonus2Point, winTime, tweenBonus3Label, 0,
                TWEEN_EASE, "+",
                string.Empty);
        }
        else
        {
            DOTweentUtil.LabelNumRun(
                mBonus2RightLabel,
                0, mWinLosePoint + mModePoint + mBonus1Point, TWEEN_TIME, tweenRankLabel, 0,
                TWEEN_EASE, "-",
                string.Empty);
        }
    }

    private void tweenBonus3Label()
    {
        const float winTime = TWEEN_TIME;
            
        // Example total: a normal-mode win with 3 lives in 10 turns gives 60 + 20 + 36 + 36 = 152.
        DOTweentUtil.LabelNumRun(
            mBonus3RightLabel,
            0, mWinLosePoint + mModePoint + mBonus1Point + mBonus2Point, winTime, tweenRankLabel, 0,
            TWEEN_EASE, "+",
            string.Empty);
    }
        
    private void tweenRankLabel()
    {
        const float rankTime = TWEEN_TIME;
            
        // Both rank labels fade in together; only the second fade carries the callback to
        // tweenPointLabel.
        DOTweentUtil.FadeAlpha(
            mRankLabel,
            1f, rankTime, 0f,
            TWEEN_EASE, null);
            
        DOTweentUtil.FadeAlpha(
            mRankPlusLabel,
            1f, rankTime, 0f,
            TWEEN_EASE, tweenPointLabel);
    }

    private void tweenPointLabel()
    {
        const float pointTime = TWEEN_TIME;
            
        DOTweentUtil.FadeAlpha(
            mPointLabel,
            1f, pointTime, 0f,
            TWEEN_EASE, null);
            
        // This last fade's callback is finishTween, which re-enables taps.
        DOTweentUtil.FadeAlpha(
            mPointPlusLabel,
            1f, pointTime, 0f,
            TWEEN_EASE, finishTween);
    }
    
    // 보상이 있는지 체크를 해줌
    private void checkReward()
    {
        // clickScreen shows an entry while start is at or above end, so start -1 and end 0 mean no
        // reward in that list.
        int pointRewardIdx;
        int playTimeRewardIdx;

        mPointStart = -1;
        mPointEnd = 0;

        // Scans from pointReward entries below the last index down to 0: start is the first index
        // whose threshold exceeds the stored point, and end is one above the first index, from
        // start on, whose threshold exceeds mPoint. Example: thresholds 300, 200, 100 at indices 0
        // to 2, pointReward 0, stored 150, new 250: index 1 sets start, index 0 sets end to 1, so
        // index 1 is pending.
        for (pointRewardIdx = GData.mClassRewardPoint.Count - 1 - GData.mPvpData.pointReward; pointRewardIdx >= 0; pointRewardIdx--)
        {
            if (mPointStart == -1)
            {
                var cr = GData.mClassRewardPoint[pointRewardIdx];

                if (cr.parms > GData.mPvpData.point)
                {
                    mPointStart = pointRewardIdx;
                }
            }

            // Checked in the same pass as start, so if the start entry's threshold also exceeds
            // mPoint, end becomes start + 1 and nothing is pending.
            if (mPointStart != -1)
            {
                var cr = GData.mClassRewardPoint[pointRewardIdx];

                if (cr.parms > mPoint)
                {
                    // If no entry exceeds mPoint, the loop ends without this and end stays 0, so
                    // every index from start down to 0 is pending.
                    mPointEnd = pointRewardIdx + 1;
                    break;
                }
            }
        }

        mPlayTimeStart = -1;
        mPlayTimeEnd = 0;

        // Same scan for play time, except the end test compares with playVal + 1. Example:
        // thresholds 20, 10, 5 at indices 0 to 2, playTimeReward 0, playVal 9: index 1 sets start
        // (10 > 9), index 0 sets end to 1 (20 > 10), so index 1 is pending.
        for (playTimeRewardIdx = GData.mClassRewardPlayTime.Count - 1 - GData.mPvpData.playTimeReward; playTimeRewardIdx >= 0; playTimeRewardIdx--)
        {
            if (mPlayTimeStart == -1)
            {
                var cr = GData.mClassRewardPlayTime[playTimeRewardIdx];

                if (cr.parms > GData.mPvpData.playVal)
                {
                    mPlayTimeStart = playTimeRewardIdx;
                }
            }

            if (mPlayTimeStart != -1)
            {
                var cr = GData.mClassRewardPlayTime[playTimeRewardIdx];

                if (cr.parms > GData.mPvpData.playVal + 1)
                {
                    mPlayTimeEnd = playTimeRewardIdx + 1;
                    break;
                }
            }
        }
    }

    
    // 포인트 보상 출력
    private void showPointReward(int rewardIdx)
    {
        // The panel stays active for later rewards; each call overwrites its title and card.
        mRewardObj.SetActive(true);
        
        var cr = GData.mClassRewardPoint[rewardIdx];
        
        mRewardTitleLabel.text = string.Format(GFunction.GetCommStr(80030), cr.parms);
        GFunction.SetReward(mRewardCardObj, cr.commItem, false, false, false, false, false);

        // Moves to the next lower index, so the following tap shows the next reward or moves on
        // once start drops below mPointEnd.
        mPointStart--;
    }


    // 플레이타임 보상 출력
    private void showPlayTimeReward(int rewardIdx)
    {
        mRewardObj.SetActive(true);

        var cr = GData.mClassRewardPlayTime[rewardIdx];

        mRewardTitleLabel.text = string.Format(GFunction.GetCommStr(80031), cr.parms);
        GFunction.SetReward(mRewardCardObj, cr.commItem, false, false, false, false, false);

        mPlayTimeStart--;
    }


    private void finishTween() {
        mTweenPhase = false;
    }

    /// <summary>
    /// True from the start of the result tweens until finishTween; clickScreen returns early while
    /// set.
    /// </summary>
    private bool mTweenPhase = false;

    /// <summary>
    /// Targets for each row's number tween, set in showPvpClassFinish and summed for the total row.
    /// </summary>
    private int mWinLosePoint;
    private int mModePoint;
    private int mBonus1Point;
    private int mBonus2Point;

    /// <summary>
    /// Pending reward index ranges from checkReward; each start counts down toward its end as
    /// rewards are shown.
    /// </summary>
    private int mPointStart;
    private int mPointEnd;
    
    private int mPlayTimeStart;
    private int mPlayTimeEnd;
    
    /// <summary>
    /// Stores the win flag, remaining life and turn count for the bonus rows without showing the
    /// screen, so it is called before setPvpClassFinish.
    /// </summary>
    public static void setPvpClassWin(bool isWin, int life, int turn)
    {
        // 라이프, 턴, 승리여부 계산용
        mIsWin = isWin;
        mLife = life;
        mTurn = turn;
    }
    
    public static void setPvpClassFinish(int rank, int point, int mode, string enemyName, ushort enemyPic)
    {
        mRank = rank;
        mPoint = point;

        {
            // Inverts the mode number: passing 3 stores 1, passing 1 stores 3.
            mMode = 4 - mode;

            mEnemyName = enemyName;

            mEnemyPic = enemyPic;

            MonoSingleton<UI_Battle>.DestroyInst();

            // Showing comes last so all statics above are set when showPvpClassFinish reads them.
            MonoSingleton<UI_PvpFinish>.Inst.Show(true);
        }
    }

    // 일반 플레이 화면으로 돌아감!
    public static void returnClassPage(params int[] unused)
    {
        // Returns early while GFunction.IsWaitServer reports a pending request.
        if (GFunction.IsWaitServer())
        {
            return;
        }

        // Requests class info, then passes AskClassRank to WaitServerResponse.
        GFunction.AskClassInfo();
    
        GData.mSODSocket.WaitServerResponse(GFunction.AskClassRank);
    }
}
