/*
 * Runs the stage's follow-up steps and resource checks: callback chains for teleporting the
 * player, the block-preview flash and pause turns, plus move costs, resource changes and a cheat
 * counter. Animation steps pass control on through completion callbacks, Invoke by name or
 * DelayDoProc. Move costs start in mRoleStageData.resMoveCostAy, are cut by team skills and then
 * by active buffs, and never drop below 1. CheckedAddRes stores a shifted snapshot in mOldResAy
 * that ChkCheat later compares against, raising mErrorCount unless mIsAddRes is set.
 */
using UnityEngine;
using X4vckRISblwYfhcLu1;

public partial class GStageAdvMgr
{
    void BreakObsEnd()
    {
        // Returns the current event NPC to idle, then resumes processing after half a second.
        mEvtNpcList[mNowNpcIdx].mCharCtrl.Play(ESkillAnimation.Idle);
        DelayDoProc(0.5f);
    }

    void PlayCharTransmission(int aId, int tX, int tY)
    {
        // Only id 0 teleports; any other id returns without a callback, so nothing in this chain
        // runs.
        if(aId != 0)
        {
            return;
        }

        mPlayer.SetTransmissionPos(tX, tY);

        // The rest of the teleport runs only after the fade-out ends: PlayerTransHideEnd, then
        // PlayerTransMoveViewEnd, then StartPlayerTurn.
        mPlayer.FadeVisible(false, PlayerTransHideEnd);
    }

    void PlayerTransHideEnd()
    {
        // Moves the player to the target stored by SetTransmissionPos while hidden, then pans the
        // view there.
        mPlayer.GoTransmissionPos();

        mStageMap.MoveViewPos((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, PlayerTransMoveViewEnd);
    }

    void PlayerTransMoveViewEnd()
    {
        mPlayer.FadeVisible(true, StartPlayerTurn);

        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY,
            EStageEvtKind.Transmission, (byte)0, null);
        // The flip flag is true only when the player lands on a tile that has not been walked.
        mStageMap.FlipBlock((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, 
            !(ChkWalkedPos((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY)));
    }

    void PreviewBlock(int minRange, int maxRange)
    {
        // Hides the normal path-range display before the preview effect is drawn over the tiles
        // from GetPathRange.
        PlayerShowPathRange(false);

        mPreviewPath = mPlayer.GetPathRange(maxRange, true);
        mStageMap.PlayPreviewEft(mPreviewPath);
        // Schedules the next preview step by method name after 0.5 seconds; mPreviewPath must stay
        // set until the whole sequence ends.
        Invoke(DSFUSP.D75ygOBQH("i!o/e.u.r4fod2f'f,f{"), 0.5f);
    }

    void PreviewEftEnd()
    {
        foreach (string posKey in mPreviewPath.Keys)
        {
            // Only preview tiles that hold an event component are touched.
            if (mEvtCompDic.ContainsKey(posKey))
            {
                var replaceRwdBox = mEvtCompDic[posKey].BlkEvt;
                // Events of type 4 are shown whether or not they are visible; the reward-box check
                // below is skipped for them.
                if (replaceRwdBox.evtType == 4)
                {
                    mEvtCompDic[posKey].FadeAlpha(1, null);
                    continue;
                }
                if (mEvtCompDic[posKey].CompType == EStageEvtCmpType.RewardBox)
                {
                    // Reward boxes already visible are left alone, so only hidden ones flash in.
                    if (mEvtCompDic[posKey].Visible == false)
                    {
                        mEvtCompDic[posKey].FadeAlpha(1, null);
                    }
                }
            }
        }

        // Schedules a method by name after 0.5 seconds, the same name PreviewRwdBoxEnd schedules.
        Invoke(DSFUSP.D75ygOBQH("y!d$f.f&p.n*l+p,l.l.]pm"), 0.5f);
    }

    /// <summary>
    /// Reverses PreviewEftEnd: the same type-4 events and hidden reward boxes fade back to alpha 0.
    /// </summary>
    void PreviewRwdBoxEnd()
    {
        foreach (string posKey in mPreviewPath.Keys)
        {
            if (mEvtCompDic.ContainsKey(posKey))
            {
                var replaceRwdBox = mEvtCompDic[posKey].BlkEvt;
                if (replaceRwdBox.evtType == 4)
                {
                    mEvtCompDic[posKey].FadeAlpha(0, null);
                    continue;
                }
                if (mEvtCompDic[posKey].CompType == EStageEvtCmpType.RewardBox)
                {
                    if (mEvtCompDic[posKey].Visible == false)
                    {
                        mEvtCompDic[posKey].FadeAlpha(0, null);
                    }
                }
            }
        }

        Invoke(DSFUSP.D75ygOBQH("y!d$f.f&p.n*l+p,l.l.]pm"), 0.5f);
    }

    void PlayPlayerPauseMove(int leftTurn)
    {
        // Shake calls PauseMoveEnd with leftTurn when it finishes.
        mPlayer.mCharCtrl.Shake(PauseMoveEnd, leftTurn);

        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY,
            DSFUSP.D75ygOBQH("*\"/(|!l-z)f,k,u"));
    }

    void PauseMoveEnd(int leftTurn)
    {
        // With more than one paused turn left, the player stays paused; e.g. leftTurn 2 only
        // waits, leftTurn 1 restores idle and plays the end effect.
        if (leftTurn > 1)
        {
            DelayDoProc(1f);
            return;
        }

        mPlayer.SetIdleAni(ESkillAnimation.Idle);
        mPlayer.PlayIdleAni();

        mStageMap.PlayEft((int)mPlayer.NowPos.pX, (int)mPlayer.NowPos.pY, 
            DSFUSP.D75ygOBQH("\'!l,})\'"));

        DelayDoProc(1f);
    }

    int GetBuffMoveCost(int resKind)
    {
        int resCost;
        ushort buffID;
        ushort sumVal;

        sumVal = 0;

        // Buff 1001 lowers the food cost and 1002 the water cost, the same ids SetCharSkillVal
        // reads as skill effects.
        if (resKind == (int)EResKind.Food)
        {
            resCost = mRoleStageData.resMoveCostAy[(int)EResKind.Food];
            buffID = 1001;
        }
        else if (resKind == (int)EResKind.Water)
        {
            resCost = mRoleStageData.resMoveCostAy[(int)EResKind.Water];
            buffID = 1002;
        }
        else
        {
            // Any other resource kind costs nothing.
            return 0;
        }

        // sumVal is filled through ref with the total buff value; it stays 0 when no buff is
        // active.
        if((int)ChkHasEffBuff(buffID, ref sumVal) > 0)
        {
            resCost -= sumVal;
        }

        // A move always costs at least 1; e.g. cost 3 with a buff sum of 5 gives -2, returned as
        // 1.
        if (resCost <= 0)
        {
            return 1;
        }

        return resCost;
    }

    #region 캐릭터 능력 연산

    /// <summary>
    /// Applies every skill of the active battle team to the move costs; cuts from all members add
    /// up.
    /// </summary>
    void SetTeamSkillVal()
    {
        int team_i;
        ushort charIdx;
        TFriendInfo friend;
        TCharacterData charDat;

        // 1. 팀 능력 처리
        for (team_i = 0; team_i < GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx.Length; team_i++)
        {
            // The friend slot uses the card from BattleSys.friend instead of charIdx, and is
            // skipped when that card id is 0.
            if (team_i == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
            {
                // 2. 친구 능력 처리
                friend = BattleSys.friend;

                if (friend.cardID != 0)
                {
                    SetCharSkillVal((ushort)friend.cardID);
                }

                continue;
            }

            // 임시로 캐릭터 인덱스만 가져옴
            charIdx = (ushort)GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[team_i];

            // 임시로 캐릭터 데이터를 가져옴
            charDat = GFunction.FindCharacterByIndex(charIdx);

            // 스킬 적용
            SetCharSkillVal((ushort)charDat.CardID);
        }

        // 0 이하가 되면 1로 고침
        if (mRoleStageData.resMoveCostAy[(int)EResKind.Food] <= 0)
        {
            // Summed skill cuts can push a cost to zero or below; the floor here keeps every move
            // costing at least 1.
            mRoleStageData.resMoveCostAy[(int)EResKind.Food] = 1;
        }

        if (mRoleStageData.resMoveCostAy[(int)EResKind.Water] <= 0)
        {
            mRoleStageData.resMoveCostAy[(int)EResKind.Water] = 1;
        }
    }

    void SetCharSkillVal(ushort charID)
    {
        TSkill skillData;
        ushort[] skillAy;
        int skill_i;
        ushort kind;

        skillAy = GFunction.GetCharSkillList(charID);

        if (skillAy == null)
        {
            return;
        }

        for (skill_i = 0; skill_i < skillAy.Length; skill_i++)
        {
            // An id of 0 marks an empty skill slot.
            if (skillAy[skill_i] == 0)
            {
                continue;
            }

            skillData = GFunction.GetSkillData(skillAy[skill_i]);

            kind = (ushort)skillData.skillEffID;

            switch (kind)
            {
                case 1001:
                    {
                        // Lowers the stored cost by the skill's first parameter; no clamp here,
                        // SetTeamSkillVal clamps afterwards.
                        mRoleStageData.resMoveCostAy[(int)EResKind.Food] -= (ushort)skillData.skillPar[0];
                    }
                    break;
                case 1002:
                    {
                        mRoleStageData.resMoveCostAy[(int)EResKind.Water] -= (ushort)skillData.skillPar[0];
                    }
                    break;
                // 나머지는 캠프에서 미리 처리했으니, 여기서는 처리할 필요가 없음
                default:
                    {
                    }
                    break;
            }
        }
    }

    #endregion

	#region 검증 함수

    int GetMoveCost(int resKind)
    {
        // Out-of-range kinds cost 0 instead of throwing.
        if (GFunction.ChkIdxInAyRange(resKind, mRoleStageData.resMoveCostAy))
        {
            return GetBuffMoveCost(resKind);
        }

        return 0;
    }

    void DelMoveCost()
    {
        // Takes one move's cost of resource 0 and resource 1 together, with buffs applied.
        AddRes(-GetMoveCost(0), -GetMoveCost(1));
    }

    void BuyRes(params int[] praAy)
    {
        PacketData tmpSendData;
        tmpSendData = new PacketData();

        // The request body is always a ushort 1 and a uint 1; praAy is not read.
        tmpSendData.Push((ushort)1);
        tmpSendData.Push((uint)1);

        tmpSendData.SendMsg((byte) PACKET_KIND.REQ, (byte) ACTION_KIND.TSH_ITEM_BUY);
        // Waits for the server's answer to the same kind and action that was just sent.
        GData.mSODSocket.StartWaitServer((byte) PACKET_KIND.REQ, (byte) ACTION_KIND.TSH_ITEM_BUY, tmpSendData);
    }

    void ShowNoMoney(params int[] praAy)
    {
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10012, null);
    }

    bool ChkRes(bool isShowMsg, int resKind)
    {
        string tmpStr;

        if (!GFunction.ChkIdxInAyRange(resKind, mRoleStageData.resNowAy))
        {
            return false;
        }

        // Enough stock for one move passes without any message.
        if (mRoleStageData.resNowAy[resKind] >= GetMoveCost(resKind))
        {
            return true;
        }

        tmpStr = string.Format(GFunction.GetCommStr(10001), 1);

        if (isShowMsg)
        {
            // A player with at least 1 real money is offered the purchase through BuyRes;
            // otherwise confirming shows the no-money message. Both paths still return false, as
            // the purchase is only requested.
            if (GData.mRoleData.realMoney >= 1)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(tmpStr, BuyRes, null);
            }
            else
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(tmpStr, ShowNoMoney, null, false);
            }
        }

        return false;
    }

    void CheckedAddRes(int resFood, int resWater, bool isUpdate = true)
    {
        // A change of zero on both resources is counted as an error.
        if(resFood == 0 && resWater == 0)
        {
            mErrorCount++;
        }

        // Stores food plus CHECK_PLUS and water minus CHECK_PLUS, so ChkCheat can get back the
        // values from before the change.
        mOldResAy[0] = mRoleStageData.resNowAy[0] + CHECK_PLUS;
        mOldResAy[1] = mRoleStageData.resNowAy[1] - CHECK_PLUS;

        mRoleStageData.resNowAy[0] += resFood;
        mRoleStageData.resNowAy[1] += resWater;

        // Negative totals are clamped to 0 and each counts as an error.
        if(mRoleStageData.resNowAy[0] < 0)
        {
            mErrorCount++;
            mRoleStageData.resNowAy[0] = 0;
        }

        if(mRoleStageData.resNowAy[1] < 0)
        {
            mErrorCount++;
            mRoleStageData.resNowAy[1] = 0;
        }

        if (isUpdate)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }
    }

    void CheckedSetResNow(int resKind, int setVal)
    {
        // Out-of-range kinds are ignored silently.
        if(GFunction.ChkIdxInAyRange(resKind, mRoleStageData.resNowAy))
        {
            mRoleStageData.resNowAy[resKind] = setVal;
        }
    }

    void CheckedSetMoveCost(int resKind, int setVal)
    {
        if (GFunction.ChkIdxInAyRange(resKind, mRoleStageData.resMoveCostAy))
        {
            mRoleStageData.resMoveCostAy[resKind] = setVal;
        }
    }

    void ChkCheat()
    {
        // Skipped while both snapshot entries are zero.
        if(Mathf.Abs(mOldResAy[0]) + Mathf.Abs(mOldResAy[1]) > 0)
        {
            // Undoing the shift gives the values from before the last CheckedAddRes; e.g. food 10
            // spent down to 8 gives a snapshot of 10 + CHECK_PLUS, and food at 10 or more counts.
            // Reaching either max bonus also counts.
            if(mRoleStageData.resNowAy[0] >= mOldResAy[0] - CHECK_PLUS
                || mRoleStageData.resNowAy[1] >= mOldResAy[1] + CHECK_PLUS
                || mRoleStageData.resNowAy[0] >= GStageMgr.GetResMaxBonus(0)
                || mRoleStageData.resNowAy[1] >= GStageMgr.GetResMaxBonus(1))
            {
                // Only counts when no resource gain was marked through mIsAddRes.
                if (mIsAddRes == false)
                {
                    mErrorCount++;
                }
            }
        }

        // The gain mark covers a single check.
        mIsAddRes = false;
    }
	#endregion

    #region 기능처리 함수
    void UseItem()
    {
        TSpItem spItemData;

        // An id of 0 means no item is selected.
        if (mUseItemID == 0)
        {
            return;
        }

        spItemData = GFunction.GetSpItemData(mUseItemID);

        // An item id of 0 in the looked-up data means the item has no data, so no effect is run.
        if(spItemData.itemID == 0)
        {
            return;
        }

        ProcSpecialEff(spItemData.skillEffID, spItemData.skillPar);
    }
    #endregion
}

// The purchase message (14/14); product 1 fills both map resources (SODProtocol NetMsg_014_014).
enum PACKET_KIND : byte
{
    REQ = 14
}

/// <summary>
/// Paired with PACKET_KIND as the kind and action bytes that BuyRes sends and waits on.
/// </summary>
enum ACTION_KIND : byte
{
    TSH_ITEM_BUY = 14
}
