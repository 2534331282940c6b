/*
 * Runs the guild window's scrolling member list, the member-row click actions and the contribution
 * pop-up. SetList loads applicants or members into mGuildMemberList and fills at most seven row
 * objects. ListOnDragEvent recycles those rows as the panel scrolls, and PreSetMemberObj binds or
 * hides each row. Row clicks lead either to a team view, fetched from the server when not cached,
 * or to a rank-change confirmation whose target rank B_Master and B_SubMaster choose first. The
 * contribution buttons read and rewrite the amount kept as text in mContributionValueL. Each step
 * is clamped to the player's coins, a global maximum and the chosen facility's need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
    /// <summary>
    /// 當到達邊界時重新設定內容
    /// </summary>
    /// <param name="aObj"></param>
    /// <param name="mPos"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ListOnDragEvent(GameObject aObj, Vector2 mPos)
    {
        float mDragPos = mPos.y;
        int mSetIdx;
        Vector2 mClipOffset = mListPanel.clipOffset;
        float mCheckValue = mClipOffset.y;
        // Seven rows or fewer fit without recycling, so dragging changes nothing.
        if (mGuildMemberList.Count <= 7)
        {
            return;
        }
        // A positive drag moves toward later entries; mGuildMemberIdx is the data index shown in
        // the first row.
        if (mDragPos > 0f)
        {
            if (mGuildMemberCount <= mGuildMemberIdx)
            {
                return;
            }
            // The scrolled distance divided by (first index + 1) is compared with one row spacing.
            // For example, at index 0 the top row is recycled once clipOffset.y reaches
            // -BOX_SPACING, and at index 1 once it reaches -2 × BOX_SPACING, so one row moves per
            // row scrolled.
            if (!(-(mCheckValue / (mGuildMemberIdx + 1)) >= mMoveSpacing))
            {
                return;
            }
            //將最上面的物件移到最下面
            mTempObj = mGuildMemberObjList[0];
            mGuildMemberObjList.RemoveAt(0);
            // The recycled row is placed one spacing below the current last row before being
            // appended, so the seven rows stay contiguous.
            TransformUtil.SetLocalPositionY(mTempObj.guildMemberObj.transform, mGuildMemberObjList[mGuildMemberObjList.Count - 1].guildMemberObj.transform.localPosition.y - BOX_SPACING);
            mGuildMemberObjList.Insert(mGuildMemberObjList.Count, mTempObj);
            mGuildMemberIdx++;
            // The appended row becomes the seventh visible slot, index first + 6; an index past
            // the list end makes PreSetMemberObj hide it.
            mSetIdx = mGuildMemberIdx + 7 - 1;
            PreSetMemberObj(mTempObj, mSetIdx);
        }
        else if (0 < mGuildMemberIdx)
        {
            // Scrolling back reverses this: once the distance falls to one spacing per (first
            // index + 1) or less, the bottom row moves to the top.
            if (!(-(mCheckValue / (mGuildMemberIdx + 1)) <= mMoveSpacing))
            {
                return;
            }
            //將最下面的物件移到最上面
            mTempObj = mGuildMemberObjList[mGuildMemberObjList.Count - 1];
            mGuildMemberObjList.RemoveAt(mGuildMemberObjList.Count - 1);
            TransformUtil.SetLocalPositionY(mTempObj.guildMemberObj.transform, mGuildMemberObjList[0].guildMemberObj.transform.localPosition.y + BOX_SPACING);
            mGuildMemberObjList.Insert(0, mTempObj);
            mGuildMemberIdx--;
            // The row now at the top shows the new first index.
            PreSetMemberObj(mTempObj, mGuildMemberIdx);
        }
    }

    /// <summary>
    /// Fills the member rows for the page shown: applicants on APPLYLIST, members otherwise. At most
    /// seven rows exist; ListOnDragEvent recycles them while scrolling.
    /// </summary>
    private void SetList()
    {
        mGuildMemberList.Clear();
        if (mShowPage == EGuildPage.APPLYLIST)
        {
            // The list is rebuilt from the cached dictionaries' values on every call, so it
            // follows the dictionaries' enumeration order.
            mGuildMemberList.AddRange(GData.mGuildApplyMemberDataList.Values);
        }
        else
        {
            mGuildMemberList.AddRange(GData.mGuildMemberDataList.Values);
        }
        mGuildMemberCount = mGuildMemberList.Count;
        // Scroll state is reset together with the panel offset and position below, which keeps
        // ListOnDragEvent's distance check starting from zero.
        mGuildMemberIdx = 0;
        mMoveSpacing = BOX_SPACING;
        mGuildMemberListCountL.text = mGuildMemberCount + GUILD_MEMBER_STR + GData.mSelfGuildData.guildMemberMaxCount;
        mListPanel.clipOffset = Vector2.zero;
        mListPanel.transform.localPosition = Vector3.zero;
        // Existing rows are reused; only the rows missing up to min(count, 7) are created. With 3
        // members and 7 existing rows, none are created and rows 3–6 are hidden by
        // PreSetMemberObj.
        for (int i = mGuildMemberObjList.Count; i < Math.Min(mGuildMemberCount, 7); i++)
        {
            UI_GuildMember memberObj = new UI_GuildMember(CreateObject(mGuildmemberSample, mListPanel.gameObject, i, BOX_SPACING));
            UIEventListener.Get(memberObj.guildMemberObj).onClick = B_GuildBox;
            mGuildMemberObjList.Add(memberObj);
        }
        for (int i = 0; i < mGuildMemberObjList.Count; i++)
        {
            // Every row is moved back to its slot, undoing any order or positions left by earlier
            // recycling.
            TransformUtil.SetLocalPositionY(mGuildMemberObjList[i].guildMemberObj.transform, -(BOX_SPACING * i));
            PreSetMemberObj(mGuildMemberObjList[i], i);
        }
        // The bottom marker sits one spacing per member below the origin, below the last member's
        // slot.
        TransformUtil.SetLocalPositionY(mBottomObj.transform, -(BOX_SPACING * mGuildMemberCount));
    }

    /// <summary>
    /// Shows member idx in a row; rows past the list are hidden. On the job list the master and the
    /// player are masked, since their rank cannot be set there.
    /// </summary>
    private void PreSetMemberObj(UI_GuildMember memberObj, int idx)
    {
        // Covers both an empty list and recycled rows whose index has run past the end.
        if (idx >= mGuildMemberList.Count)
        {
            GameObjectUtil.SetGobjActive(memberObj.guildMemberObj, false);
            return;
        }
        TGuildMemberData memberData = mGuildMemberList[idx];
        memberObj.SetMemberData(memberData, mShowPage);
        // The mask is shown only on the job-setting page; B_GuildBox ignores clicks on masked
        // rows.
        memberObj.ShowMemberMask(mShowPage == EGuildPage.SETJOB_LIST && (GFunction.IsMe(memberData.playerId) || memberData.guildRank == (byte)eGUILDRANK.MASTER));
        GameObjectUtil.SetGobjActive(memberObj.guildMemberObj, true);
    }

    /// <summary>
    /// The row is named by its index (B_GuildBox and B_OpenContribution read it) and placed idx
    /// spacings below the list origin.
    /// </summary>
    private GameObject CreateObject(GameObject sampleObj, GameObject parentObj, int idx, float spacing)
    {
        GameObject newObj = UnityEngine.Object.Instantiate<GameObject>(sampleObj);
        TransformUtil.SetParent(newObj, parentObj);
        // The name is the creation index only; rows keep this name after ListOnDragEvent reorders
        // them.
        newObj.name = idx.ToString();
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = new Vector3(0f, -(spacing * idx), 0f);
        GameObjectUtil.SetGobjActive(newObj, true);
        return newObj;
    }

    private TGuildMemberData GetGuildMaster()
    {
        // Returns the first member with the master rank in dictionary order.
        foreach (TGuildMemberData memberData in GData.mGuildMemberDataList.Values)
        {
            if (memberData.guildRank == (byte)eGUILDRANK.MASTER)
            {
                return memberData;
            }
        }
        // With no master found, a new record built with the true argument is returned instead of
        // null.
        return new TGuildMemberData(true);
    }

    /// <summary>
    /// Shows the cached team of a member or applicant, asking the server first when it is not
    /// cached. Applicants can be refused or approved; the master can kick a member, and anyone can
    /// send a member a friend request.
    /// </summary>
    private void OpenTeamInfo(uint playerId)
    {
        bool isApply = mShowPage == EGuildPage.APPLYLIST;
        // Applicant and member team data are cached in separate dictionaries keyed by player id.
        Dictionary<uint, List<TTeamInfoData>> teamDic = isApply ? mGuildApplyMemberTeamData : mGuildMemberTeamData;
        if (!teamDic.ContainsKey(playerId))
        {
            // On a cache miss only the request is sent; nothing is shown on this call.
            SendServerTeamData(playerId);
            return;
        }
        TGuildMemberData memberData = isApply ? GFunction.GetGuildApplyMemberData(playerId) : GFunction.GetGuildMemberData(playerId);
        UI_TeamInfo.mBtnClickEvent leftEvt = null;
        UI_TeamInfo.mBtnClickEvent rightEvt = null;
        // Applicants get a refuse button (left) and an approve button (right).
        if (isApply)
        {
            leftEvt = new UI_TeamInfo.mBtnClickEvent(RefuseApplyMemberEvt(playerId));
            rightEvt = new UI_TeamInfo.mBtnClickEvent(ApplyMemberEvt(playerId));
        }
        else if (!GFunction.IsMe(playerId))
        {
            if (mSelfRank == (byte)eGUILDRANK.MASTER)
            {
                leftEvt = new UI_TeamInfo.mBtnClickEvent(KickMemberEvt(playerId, memberData));
            }
            rightEvt = new UI_TeamInfo.mBtnClickEvent(AddFriendEvt(playerId));
        }
        // The friend and leader indexes are narrowed to bytes for the team view.
        MonoSingleton<UI_TeamInfo>.Inst.SetData((byte)mFrinedIdx, (byte)mLeaderIdx, teamDic[playerId]);
        MonoSingleton<UI_TeamInfo>.Inst.ShowPlayerTeamInfo(memberData.playerName, true, string.Empty, leftEvt, true, string.Empty, rightEvt);
    }

    /// <summary>
    /// 利用表單點選的個別物件做對應
    /// </summary>
    private void B_GuildBox(GameObject aObj)
    {
        //對話框設定
        int mBoxInx = 0;
        string mMsg;
        // A non-numeric row name skips the mask check, and the click goes on.
        if (int.TryParse(aObj.name, out mBoxInx) && mGuildMemberObjList[mBoxInx].memberMask.activeSelf)
        {
            return;
        }
        //取得成員資料
        TGuildMemberData mMemberData = FindGuildMemberForList(aObj);
        // The clicked player is recorded before branching, so later handlers can read it on every
        // page.
        mChoosePlayerId = mMemberData.playerId;
        // Your own row always opens the team view, even on the job-setting page.
        if (GFunction.IsMe(mMemberData.playerId))
        {
            OpenTeamInfo(mMemberData.playerId);
            return;
        }
        switch (mShowPage)
        {
            case EGuildPage.APPLYLIST:
                // Same cache test as OpenTeamInfo, so a miss sends the team request here directly.
                if (mGuildApplyMemberTeamData.ContainsKey(mMemberData.playerId))
                {
                    OpenTeamInfo(mMemberData.playerId);
                }
                else
                {
                    SendServerTeamData(mMemberData.playerId);
                }
                break;
            case EGuildPage.MEMBERLIST:
                if (mGuildMemberTeamData.ContainsKey(mMemberData.playerId))
                {
                    OpenTeamInfo(mMemberData.playerId);
                }
                else
                {
                    SendServerTeamData(mMemberData.playerId);
                }
                break;
            case EGuildPage.SETJOB_LIST:
                {
                    mMsg = string.Empty;
                    //紀錄要設定的職位
                    byte mRank = 0;
                    // For the vice-master setting, an ordinary member (rank 0) is promoted, and a
                    // vice-master is demoted to 0. Any other rank leaves mRank at 0 and the
                    // message empty.
                    if (mSetRank == (byte)eGUILDRANK.VICE_MASTER)
                    {
                        //判別若是成員要往上升則對話框不同
                        if (mMemberData.guildRank == 0)
                        {
                            mRank = mSetRank;
                            mMsg = string.Format(GFunction.GetCommStr(50134), mMemberData.playerName);
                        }
                        else if (mMemberData.guildRank == (byte)eGUILDRANK.VICE_MASTER)
                        {
                            mRank = 0;
                            mMsg = string.Format(GFunction.GetCommStr(50132), mMemberData.playerName);
                        }
                    }
                    else if (mSetRank == (byte)eGUILDRANK.MASTER)
                    {
                        mRank = mSetRank;
                        mMsg = string.Format(GFunction.GetCommStr(50133), mMemberData.playerName);
                    }
                    // The lambda captures mRank and the member record; the job is sent only on
                    // confirm, and then the member list is shown again.
                    MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(mMsg, (y) =>
                    {
                        //按確定發送設定給Server
                        SendServerSetJob(mMemberData.playerId, mRank);
                        //返回成員清單
                        ShowUI(EGuildPage.MEMBERLIST);
                    }, null, isClose: true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 我要當團長的按鈕
    /// </summary>
    private void B_Master()
    {
        //設定要設定的職位與目前頁面的狀態
        mSetRank = (byte)eGUILDRANK.MASTER;
        // mSetRank has to be set before this call, since B_GuildBox reads it when a row is picked.
        ShowUI(UI_Guild.EGuildPage.SETJOB_LIST);
    }

    /// <summary>
    /// 我要當副團長的按鈕
    /// </summary>
    private void B_SubMaster()
    {
        //設定要設定的職位與目前頁面的狀態
        mSetRank = (byte)eGUILDRANK.VICE_MASTER;
        ShowUI(UI_Guild.EGuildPage.SETJOB_LIST);
    }

    /// <summary>
    /// 貢獻按鈕，按下後呼叫貢獻視窗
    /// </summary>
    /// <param name="aObj"></param>
    private void B_OpenContribution(GameObject aObj)
    {
        string mIdx;
        int mFacilityIdx;
        // The button's parent row is named by its facility index; a non-numeric name opens
        // nothing.
        mIdx = aObj.transform.parent.gameObject.name;
        mFacilityIdx = 0;
        if (!int.TryParse(mIdx, out mFacilityIdx))
        {
            return;
        }
        //紀錄目前貢獻的項目
        mChooseFacilityIdx = mFacilityIdx;
        //顯示目前貢獻上限
        SetContribution();
        //開啟關閉貢獻小視窗
        OpenOrCloseContribution(true);
    }

    /// <summary>
    /// 貢獻小視窗右邊OK按鈕
    /// </summary>
    private void B_ContributionOK()
    {
        int mValue = 0;
        // The amount is kept only as label text and parsed back here.
        if (!int.TryParse(mContributionValueL.text, out mValue))
        {
            return;
        }
        // The coin check runs before the zero test, so even a zero amount goes through it.
        if (!GFunction.IsCoinEnough((uint)mValue, null, null, EProductType.All, string.Empty))
        {
            return;
        }
        // Zero closes the pop-up without sending anything.
        if (mValue <= 0)
        {
            OpenOrCloseContribution(false);
            return;
        }
        //發送訊息給Server
        SendServerContribution((byte)mChooseFacilityIdx, mValue);
    }

    /// <summary>
    /// 貢獻小視窗左邊Canel按鈕
    /// </summary>
    private void B_ContributionCanel()
    {
        OpenOrCloseContribution(false);
    }

    /// <summary>
    /// 貢獻小視窗+號與-號
    /// </summary>
    /// <param name="aObj"></param>
    private void B_ContributionValue(GameObject aObj)
    {
        int mValue = 0;
        uint mMyMoneyCount = 0;
        int mCheckValue = 0;

        // An unparsable label leaves the value unchanged.
        if (!int.TryParse(mContributionValueL.text, out mValue))
        {
            return;
        }
        //檢查目前是增加還是減少
        if (aObj.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15366))//增加
        {
            if (GFunction.IsCoinEnough(1000u, null, null, EProductType.All, string.Empty))
            {
                mValue += GUILD_CONTRIBUTION_MONEY;
                // Reaching or passing the player's coins sets the amount to the coins rounded down
                // to a multiple of 1000. For example, 12,345 coins gives 12 and then 12,000.
                if (mValue >= GData.mRoleData.gameCoin)
                {
                    //取得目前帳戶有多少GC，以1000為單位
                    mMyMoneyCount = GData.mRoleData.gameCoin;
                    mMyMoneyCount /= 1000u;
                    mMyMoneyCount *= 1000u;
                    mValue = (int)mMyMoneyCount;
                }
                //不能高於最上限
                else if (mValue > GUILD_MAX_CONTRIBUTION_MONEY)
                {
                    mValue = GUILD_MAX_CONTRIBUTION_MONEY;
                }
                else
                {
                    mCheckValue = 0;
                    // The cap is the selected facility's need. An unknown facility index leaves
                    // the cap at 0, which clamps any positive amount to 0.
                    switch (mChooseFacilityIdx)
                    {
                        case (int)eGUILDFACILITY.GVG_OUT:
                            mCheckValue = GData.mSelfGuildData.guildBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.ATTACK:
                            mCheckValue = GData.mSelfGuildData.guildAtkBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.DEFENSE:
                            mCheckValue = GData.mSelfGuildData.guildDefBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.ENERGY:
                            mCheckValue = GData.mSelfGuildData.guildEnergyBaseNeedValue;
                            break;
                        default:
                            break;
                    }
                    //判別是否超過設施需要的量
                    if (mValue > mCheckValue)
                    {
                        mValue = mCheckValue;
                    }
                }
            }
        }
        else if (aObj.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16134))//減少
        {
            // Decreasing by one step never goes below 0.
            mValue -= GUILD_CONTRIBUTION_MONEY;
            if (mValue < 0)
            {
                mValue = 0;
            }
        }
        //設定目前的貢獻值
        mContributionValueL.text = mValue.ToString();
    }

    /// <summary>
    /// 設定貢獻值長按
    /// </summary>
    private void Long_ContributionValue(GameObject aObj, int aCount)
    {
        int mValue = 0;
        uint mMyMoneyCount = 0;
        int mCheckValue = 0;
        //剛開始長按時重設累加量
        if (aCount <= 1)
        {
            mNowAddValue = GUILD_CONTRIBUTION_MONEY;
            mRecordAddCount = 0;
        }
        if (!int.TryParse(mContributionValueL.text, out mValue))
        {
            return;
        }
        //mRecordAddCount紀錄已加速次數，mNowAddValue紀錄目前加入的量
        if (mRecordAddCount < ADD_COUNT && aCount > (ADD_ONCE_COUNT * (mRecordAddCount + 1)))
        {
            mRecordAddCount++;
            mNowAddValue *= (mRecordAddCount * 2);
        }

        //檢查目前是增加還是減少
        if (aObj.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(15366))//增加
        {
            if (GFunction.IsCoinEnough(1000u, null, null, EProductType.All, string.Empty))
            {
                mValue += mNowAddValue;
                if (mValue >= GData.mRoleData.gameCoin)
                {
                    //取得目前帳戶有多少GC，以1000為單位
                    mMyMoneyCount = GData.mRoleData.gameCoin;
                    mMyMoneyCount /= 1000u;
                    mMyMoneyCount *= 1000u;
                    mValue = (int)mMyMoneyCount;
                    // Every clamp below, whether to coins, the global maximum, the facility need
                    // or zero, also resets the step and speed-up count. After hitting a limit the
                    // hold starts again from the base step.
                    mNowAddValue = GUILD_CONTRIBUTION_MONEY;
                    mRecordAddCount = 0;
                }
                //不能高於最上限
                else if (mValue > GUILD_MAX_CONTRIBUTION_MONEY)
                {
                    mValue = GUILD_MAX_CONTRIBUTION_MONEY;
                    mNowAddValue = GUILD_CONTRIBUTION_MONEY;
                    mRecordAddCount = 0;
                }
                else
                {
                    mCheckValue = 0;
                    switch (mChooseFacilityIdx)
                    {
                        case (int)eGUILDFACILITY.GVG_OUT:
                            mCheckValue = GData.mSelfGuildData.guildBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.ATTACK:
                            mCheckValue = GData.mSelfGuildData.guildAtkBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.DEFENSE:
                            mCheckValue = GData.mSelfGuildData.guildDefBaseNeedValue;
                            break;
                        case (int)eGUILDFACILITY.ENERGY:
                            mCheckValue = GData.mSelfGuildData.guildEnergyBaseNeedValue;
                            break;
                        default:
                            break;
                    }
                    //判別是否超過設施需要的量
                    if (mValue > mCheckValue)
                    {
                        mValue = mCheckValue;
                        mNowAddValue = GUILD_CONTRIBUTION_MONEY;
                        mRecordAddCount = 0;
                    }
                }
            }
        }
        else if (aObj.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(16134))//減少
        {
            mValue -= mNowAddValue;
            if (mValue < 0)
            {
                mValue = 0;
                mNowAddValue = GUILD_CONTRIBUTION_MONEY;
                mRecordAddCount = 0;
            }
        }
        //設定目前的貢獻值
        mContributionValueL.text = mValue.ToString();
    }
}
