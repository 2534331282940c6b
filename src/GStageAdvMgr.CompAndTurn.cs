/*
 * Tracks the stage's event components and runs the turn flow on the adventure map. Moving
 * characters sit in mEvtNpcList, and other components sit in mEvtCompDic keyed by a position
 * string. After loading, the walked tiles are flipped and the camera pans to the current main
 * event. It then plays that event's effect, sets the block image and returns to the player,
 * starting either the player or the zombie turn. Many steps end in DelayDoProcEvt, so the event
 * sequence continues even when the target component is missing. Timed steps are chained by Invoke
 * with method-name strings, so renaming those methods silently breaks the chain.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 关卡事件流程逻辑
/// </summary>
public partial class GStageAdvMgr : MonoBehaviour
{
    /// <summary>
    /// For Npc only the first list entry is returned; an empty list falls through to the dictionary
    /// scan. Otherwise the first dictionary value of that type is returned, or null.
    /// </summary>
    Com_StageEvtComp GetCompByType(EStageEvtCmpType compType)
    {
        if (compType == EStageEvtCmpType.Npc)
            if (mEvtNpcList.Count > 0)
                return mEvtNpcList[0];

        foreach (Com_StageEvtComp compAns in mEvtCompDic.Values)
            if (compAns.CompType == compType)
                return compAns;

        return null;
    }
    /// <summary>
    /// NPCs are checked before the position dictionary, so an NPC standing on a tile that also
    /// holds a fixed component is the one returned.
    /// </summary>
    Com_StageEvtComp GetCompByPos(int posX, int posY)
    {
        for (int i = 0; i < mEvtNpcList.Count; i++)
            if (mEvtNpcList[i].IsSamePos(posX, posY))
                return mEvtNpcList[i];

        string posKey = GFunction.GetKeyStr(posX, posY);
        if (mEvtCompDic.ContainsKey(posKey))
            return mEvtCompDic[posKey];

        return null;
    }

    /// <summary>
    /// Returns false and leaves resPos unchanged when no component has the ID.
    /// </summary>
    bool GetCompPosByID(int aID, ref TPoint resPos)
    {
        Com_StageEvtComp compAns = GetCompByID(aID);

        if (compAns != null)
        {
            resPos.SetPos(compAns.NowPos);
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// When nothing matches, resPos keeps whatever value the caller passed in.
    /// </summary>
    void GetCompPosByType(EStageEvtCmpType compType, ref TPoint resPos)
    {
        Com_StageEvtComp compAns = GetCompByType(compType);
        if (compAns != null)
            resPos.SetPos(compAns.NowPos);
    }

    /// <summary>
    /// For Npc the result is the list size alone; dictionary entries of type Npc are not counted.
    /// </summary>
    int GetCompNumByType(EStageEvtCmpType compType)
    {
        if (compType == EStageEvtCmpType.Npc)
            return mEvtNpcList.Count;

        int numAns = 0;
        foreach (Com_StageEvtComp compAns in mEvtCompDic.Values)
            if (compAns.CompType == compType)
                numAns++;

        return numAns;
    }

    void EnableCompByID(int aID, bool isEnable)
    {
        Com_StageEvtComp comp = GetCompByID(aID);
        if (comp == null)
            return;

        comp.Enable = isEnable;
    }
    /// <summary>
    /// An unknown ID or an out-of-range state index is ignored without error.
    /// </summary>
    void EnableCompStateByID(int aID, int stateIdx, bool isEnable)
    {
        Com_StageEvtComp comp = GetCompByID(aID);
        if (comp == null || !GFunction.ChkIdxInAyRange(stateIdx, comp.StateAy))
            return;

        comp.StateAy[stateIdx].Enable = isEnable;
    }

    void ShowCompByID(int aID, bool isShow, TweenCallback callBack)
    {
        Com_StageEvtComp comp = GetCompByID(aID);
        if (comp == null)
            return;

        comp.FadeVisible(isShow, callBack);
    }

    /// <summary>
    /// A missing NPC still advances the event flow. Otherwise the dictionary entry at its current
    /// position is removed so position lookups stop finding it. The NPC is then disabled and faded
    /// out, with DelayDoProcEvt as the fade callback.
    /// </summary>
    void NpcTakeRewardBox(int aID)
    {
        Com_StageEvtComp compNpc = GetCompByID(aID, true);
        if (compNpc == null)
        {
            DelayDoProcEvt();
            return;
        }

        string evtNpcPosKey = GFunction.GetKeyStr((int)compNpc.NowPos.pX, (int)compNpc.NowPos.pY);
        if (mEvtCompDic.ContainsKey(evtNpcPosKey))
            mEvtCompDic.Remove(evtNpcPosKey);

        compNpc.Enable = false;
        compNpc.FadeVisible(false, DelayDoProcEvt);
    }

    /// <summary>
    /// When mNowNpcIdx is out of range nothing happens, and DelayDoProcEvt is not called from here.
    /// </summary>
    void MoveViewToNextNpc()
    {
        if (GFunction.ChkIdxInBetterList(mNowNpcIdx, mEvtNpcList))
        {
            mStageMap.SetPlayerCtrl(mEvtNpcList[mNowNpcIdx].mCharCtrl);
            mStageMap.MoveViewPos((int)mEvtNpcList[mNowNpcIdx].NowPos.pX, (int)mEvtNpcList[mNowNpcIdx].NowPos.pY, DelayDoProcEvt);
        }
    }

    /// <summary>
    /// Sorting runs only while the static flag is set, and the flag is cleared afterwards even for
    /// an empty list. Usable NPCs come first, then those not in battle, then ascending Speed.
    /// Example: two usable NPCs, A not in battle with speed 5 and B in battle with speed 2, give 0
    /// - 1 = -1, so A precedes B.
    /// </summary>
    void SortEvtNpcList()      //for排序
    {
        if (mEvtNpcList.Count > 0 && Com_StageEvtChar.mIsNeedResort)
        {
            mEvtNpcList.Sort(delegate(Com_StageEvtChar r1, Com_StageEvtChar r2)
            {
                if (r1.IsEvtUsable != r2.IsEvtUsable)
                    return (r2.IsEvtUsable ? 1 : 0) - (r1.IsEvtUsable ? 1 : 0);

                if (r1.mIsInBattle != r2.mIsInBattle)
                    return (r1.mIsInBattle ? 1 : 0) - (r2.mIsInBattle ? 1 : 0);

                return r1.Speed - r2.Speed;
            });
        }

        Com_StageEvtChar.mIsNeedResort = false;
    }

    /// <summary>
    /// The fog flip waits effTime seconds so the load effect can finish first.
    /// </summary>
    void LoadAdvEnd(float effTime)
    {
        Invoke("FlipAllFogBlock", effTime);
    }

    void FlipAllFogBlock()
    {
        // The tiles walked so far are turned over, then the view goes to the next main event.
        foreach (TPoint walkedPos in mWalkedListDic.Values)
            mStageMap.FlipBlock((int)walkedPos.pX, (int)walkedPos.pY);

        ViewNextMainEvt();
    }

    /// <summary>
    /// Returns the camera pan time to the current main event plus half a second, for example 0.8
    /// becomes 1.3. It returns 1 second when the index is out of range.
    /// </summary>
    float GetNexMainEvtTime()
    {
        if (GFunction.ChkIdxInAyRange(mNowMainEvtIdx, GStageMgr.mStageStepData.mainEvtCompAy))
            return mStageMap.GetAdjViewPosTime((int)GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posX, (int)GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posY) + 0.5f;
        else
            return 1.0f;
    }

    /// <summary>
    /// An out-of-range index stops the chain here, so no effect is played and no turn starts.
    /// </summary>
    void ViewNextMainEvt()
    {
        if (GFunction.ChkIdxInAyRange(mNowMainEvtIdx, GStageMgr.mStageStepData.mainEvtCompAy))
            mStageMap.MoveViewPos(GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posX, GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posY, OnViewNextMainEvtEnd);
    }
    /// <summary>
    /// Relies on mNowMainEvtIdx still being valid, as it was checked in ViewNextMainEvt.
    /// </summary>
    void OnViewNextMainEvtEnd()
    {
        mStageMap.PlayEft((int)GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posX, (int)GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posY, GetNextMainEvtKind(), 0, NextMainEvtCallBack);
    }

    /// <summary>
    /// Every main event before the last is Middle and the last is Goal; with a length of 3, indexes
    /// 0 and 1 are Middle and index 2 is Goal.
    /// </summary>
    EStageEvtKind GetNextMainEvtKind()
    {
        if (mNowMainEvtIdx < GStageMgr.mStageStepData.mainEvtCompAy.Length - 1)
            return EStageEvtKind.Middle;
        else
            return EStageEvtKind.Goal;
    }

    /// <summary>
    /// The block image appears 1 second before the effect ends and the camera returns 0.2 seconds
    /// after it; with effTime 2.0 these happen at 1.0 s and 2.2 s.
    /// </summary>
    void NextMainEvtCallBack(float effTime)
    {
        Invoke("ShowNextMainEvt", effTime - 1.0f);
        Invoke("BackToCharPos", effTime + 0.2f);
    }

    void ShowNextMainEvt()
    {
        mStageMap.SetBlockEvtImg(GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posX, GStageMgr.mStageStepData.mainEvtCompAy[mNowMainEvtIdx].posY, GetNextMainEvtKind());
    }

    /// <summary>
    /// Index 1 starts with the player's turn, and any other index starts with the zombie turn.
    /// </summary>
    void BackToCharPos()
    {
        if (mNowMainEvtIdx == 1)
            mStageMap.MoveViewPos((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, StartPlayerTurn);
        else
            mStageMap.MoveViewPos((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, StartZombieTurn);
    }

    /// <summary>
    /// mNowTurn 1 marks the zombie turn; GlobalCompAction runs before the NPC IsMoved flags are
    /// cleared.
    /// </summary>
    void StartZombieTurn()
    {
        mNowTurn = 1;
        mNowNpcIdx = -1;

        GlobalCompAction();

        for (int i = 0; i < mEvtNpcList.Count; i++)
            mEvtNpcList[i].IsMoved = false;
    }

    /// <summary>
    /// A positive pause count spends the turn on a forced move: buffs tick, the move cost is
    /// deducted and shown, and the UI stays locked with no path range. Novice checks stop at the
    /// first CheckNovice that returns true.
    /// </summary>
    void StartPlayerTurn()
    {
        mNowTurn = 0;
        mStageMap.SetPlayerCtrl(mPlayer.mCharCtrl);
        mPlayer.IsMoved = false;

        int pauseMoveNum = ChkPauseMove();
        if (pauseMoveNum > 0)
        {
            UpdateBuffTurn();
            ChkCheat();
            DelMoveCost();
            mStageMap.PlayDelRes((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, GetMoveCost(0), GetMoveCost(1));
            PlayPlayerPauseMove(pauseMoveNum);
            return;
        }

        MonoSingleton<UI_Explore>.Inst.UnLock();
        PlayerShowPathRange(true);

        if (!GData.mIsNovice)
            return;

        if (UI_NoviceTeaching.CheckNovice(205, 522))
            return;
        if (UI_NoviceTeaching.CheckNovice(205, 525))
            return;
        if (UI_NoviceTeaching.CheckNovice(205, 205040))
            return;
        UI_NoviceTeaching.CheckNovice(205, 205050);
    }

    /// <summary>
    /// The bonus range is recomputed only when showing, so hiding keeps the last value.
    /// </summary>
    void PlayerShowPathRange(bool isVisible)
    {
        if (isVisible)
            mPlayer.BonusMoveRange = ChkBonusMoveRange();

        mStageMap.ShowPathRange(mPlayer.GetPathRange(0), isVisible);
    }

    /// <summary>
    /// The tile is flipped as soon as the walk starts, not in the callback.
    /// </summary>
    void PlayerWalkTo(int posX, int posY, Action callBack)
    {
        mPlayer.WalkTo(posX, posY, callBack);
        FlipBlock(posX, posY);
    }

    /// <summary>
    /// The flip flag is true only for tiles not yet walked. Recording the tile before flipping
    /// would always pass false.
    /// </summary>
    void FlipBlock(int posX, int posY)
    {
        mStageMap.FlipBlock(posX, posY, !ChkWalkedPos(posX, posY));
        AddWalkedPos(posX, posY);
    }

    /// <summary>
    /// Plays an arrow effect and a sound, waits 0.1 s for the pushback with a Hit animation, then
    /// waits 0.2 s for idle and a new player turn.
    /// </summary>
    void PlayerGoLastPos()
    {
        TPoint playPos = mPlayer.NowPos;
        mStageMap.PlayEft((int)playPos.pX, (int)playPos.pY, "EvtMarker_Arrow_4Way");
        MonoSingleton<AudioSys>.Inst.PlaySound(165);

        Invoke("PlayerGoLastPosNext1", 0.1f);
    }
    void PlayerGoLastPosNext1()
    {
        mPlayer.GoLastPos();
        mPlayer.mCharCtrl.Play(ESkillAnimation.Hit);
        Invoke("PlayerGoLastPosNext2", 0.2f);
    }
    void PlayerGoLastPosNext2()
    {
        mPlayer.PlayIdleAni();

        StartPlayerTurn();
    }

    /// <summary>
    /// Hidden NPCs are skipped so they do not animate.
    /// </summary>
    void PlayAllCharIdle()
    {
        mPlayer.PlayIdleAni();

        for (int i = 0; i < mEvtNpcList.Count; i++)
        {
            if (!mEvtNpcList[i].Visible)
                continue;

            mEvtNpcList[i].PlayIdleAni();
        }
    }
    void HideAllChar()
    {
        for (int i = 0; i < mEvtNpcList.Count; i++)
        {
            if (!mEvtNpcList[i].Visible)
                continue;

            mEvtNpcList[i].Visible = false;
        }
    }

    /// <summary>
    /// A missing ID or a component that is not a character continues the event flow at once.
    /// </summary>
    void PlayAni(int aID, ESkillAnimation aniType)
    {
        Com_StageEvtComp compAns = GetCompByID(aID);

        if (compAns == null)
        {
            DelayDoProcEvt();
            return;
        }

        if (compAns is Com_StageEvtChar)
        {
            Com_StageEvtChar thisChar = (compAns as Com_StageEvtChar);
            thisChar.mCharCtrl.Play(aniType);
            // The wait uses the action time of the character just played.
            Invoke("DelayDoProcEvt", thisChar.mCharCtrl.ActionTime);
        }
        else
            DelayDoProcEvt();
    }


}
