/*
 * Drives the PvP class entrance screen, which shows the player's own class stats, a leaderboard, a
 * chat badge and buttons that open related pages. OnLoadComplete caches the labels and stores the
 * first leaderboard row as a template in mPlayerRankObj, which OpenRankBoard then needs at index
 * 0. Each OnShow refills everything from GData: the stats through SetPvPClassInfo, the rows
 * through OpenRankBoard and SetPlayerInfo, and the badge through UpdateMsgNum. Clicking a row
 * either shows the local team or sends AskAtkTeamInfo, and getAtkTeamInfo reads the reply packet
 * into UI_TeamInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_PvpClassEnterance : UISingleton<UI_PvpClassEnterance>
{
    /// <summary>
    /// Vertical spacing in local units between cloned leaderboard rows. For example, row 2 is
    /// placed 340 units below the template.
    /// </summary>
    const int PLAYER_RANK_OBJ_HIGH = 170;

    UILabel mWinLabel;
    UILabel mLoseLabel;

    UILabel mTimeLabel;
    UILabel mRankLabel;
    UILabel mTitleLabel;

    UILabel mLevelLabel;
    UILabel mPointLabel;

    UILabel mAPLabel;

    GameObject mLeaderBoardObj;
    UIScrollBar mLeaderBoardBar;
    /// <summary>
    /// Index 0 is the template row from the prefab, and later entries are clones. The list keeps
    /// all rows ever created so that they can be reused on each refill.
    /// </summary>
    List<GameObject> mPlayerRankObj = new List<GameObject>();

    UILabel mMsgNumLabel;
    GameObject mChatMsgObj;
    GameObject mChatHintObj;

	/// <summary>
	/// Destroys every row in the list, including the template at index 0. After the list is
	/// cleared, OpenRankBoard would fail on its index-0 access, so this runs only on destroy.
	/// </summary>
	void Release()
    {
        for (int i = 0; i < mPlayerRankObj.Count; i++)
        {
            Destroy(mPlayerRankObj[i]);
        }
        mPlayerRankObj.Clear();
    }

    /// <summary>
    /// The board is hidden while rows are rebuilt and shown again at the end, with the scroll bar
    /// reset to the top. New clones go under the template's parent at the template's x and z. A
    /// reused row keeps the position it got when it was created.
    /// </summary>
    void OpenRankBoard()
    {
        GameObjectUtil.SetGobjActive(mLeaderBoardObj, false);

        Vector3 oriPos = mPlayerRankObj[0].transform.localPosition;

        Transform playerRankObjParent = mPlayerRankObj[0].transform.parent;

        GameObject playerRankObj;
        for (int i = 0; i < GData.mPlayerRankList.Count; i++)
        {
            // Rows are only ever added, never removed. If the ranking shrinks, rows beyond the new
            // count are hidden after this loop.
            if (mPlayerRankObj.Count < (i + 1))
            {
                // Each clone copies the template's current state, including its active flag. Rank
                // is passed as the one-based position, so list entry 0 is shown as rank 1.
                playerRankObj = Instantiate(mPlayerRankObj[0]);
                playerRankObj.transform.parent = playerRankObjParent;
                playerRankObj.transform.localScale = Vector3.one;
                playerRankObj.transform.localPosition = new Vector3(oriPos.x, oriPos.y - PLAYER_RANK_OBJ_HIGH * i, oriPos.z);
                mPlayerRankObj.Add(playerRankObj);
            }
            else
            {
                playerRankObj = mPlayerRankObj[i];
                playerRankObj.SetActive(true);
            }

            SetPlayerInfo(playerRankObj, GData.mPlayerRankList[i].playerID, GData.mPlayerRankList[i].cardID, GData.mPlayerRankList[i].name,
                GData.mPlayerRankList[i].point,(i + 1) , GData.mPlayerRankList[i].winVal, GData.mPlayerRankList[i].loseVal);
        }

        for (int i = GData.mPlayerRankList.Count; i < mPlayerRankObj.Count; i++)
        {
            mPlayerRankObj[i].SetActive(false);
        }

        // With an empty ranking the template row is hidden. The loop above turns it back on after
        // a later refill.
        if (GData.mPlayerRankList.Count < 1)
        {
            mPlayerRankObj[0].SetActive(false);
        }

        mLeaderBoardBar.value = 0;
        mLeaderBoardObj.SetActive(true);
    }

    /// <summary>
    /// Each child lookup is optional, so a row prefab that lacks a label or sprite is skipped
    /// rather than failing. Note that the level label is filled from the point argument, and a
    /// negative point leaves it blank.
    /// </summary>
    void SetPlayerInfo(GameObject playerObj, uint playerID, ushort cardID, string name, int point, int rank, ushort winVal, ushort loseVal)
    {
        UILabel nameLabel, levelLabel, winLabel, loseLabel, rankLabel;
        UISprite rankMedal;

        nameLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "lblName");
        levelLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "lblLevel");
        winLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "lblWin");
        loseLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "lblLose");
        rankLabel = ComponentUtil.GetChildComponentByName<UILabel>(playerObj, "lblRank");
        rankMedal = ComponentUtil.GetChildComponentByName<UISprite>(playerObj, "spRankMedal");
        GameObject cardObj = GameObjectUtil.FindChildGameObjectByName(playerObj, "PlayerRank_CardPos");

        if (nameLabel != null)
            nameLabel.text = name;

        if (levelLabel != null)
        {
            if (point < 0)
                levelLabel.text = string.Empty;
            else
                levelLabel.text = GFunction.GetCommStr(80004) + ":" + point.ToString();
        }

        if (winLabel != null)
            winLabel.text = GFunction.GetCommStr(80005) + ":" + winVal.ToString();

        if (loseLabel != null)
            loseLabel.text = GFunction.GetCommStr(80006) + ":" + loseVal.ToString();

        if (rankLabel != null)
        {
            // Ranks 1 to 3 show only the medal sprite, ranks 4 and 5 show both the number and the
            // medal, and rank 6 or higher shows only the number. For example, rank 7 gives text
            // "7" with the medal hidden.
            if (rank >= 4)
                rankLabel.text = rank.ToString();
            else
                rankLabel.text = string.Empty;
        }

        if (rankMedal != null)
        {
            if (rank > 0)
            {
                if (rank <= 5)
                {
                    rankMedal.gameObject.SetActive(true);
                    rankMedal.spriteName = GFunction.GetRankSpriteName(rank);
                }
                else
                {
                    rankMedal.gameObject.SetActive(false);
                }
            }
            else
            {
                rankMedal.gameObject.SetActive(false);
            }
        }

        if (cardObj != null)
            SetCardInfo(cardObj, cardID);

        // onClick is assigned with =, not +=. A reused row therefore replaces its old handler, and
        // the lambda captures the playerID of the current entry.
        if (playerObj.GetComponent<BoxCollider>() != null)
        {
            UIEventListener.Get(playerObj).onClick = (go) => { sendToAskAtkTeamInfo(playerID); };
        }
    }

    /// <summary>
    /// Reads the card's battle data by ID, then sets the rarity frame, the profession icon and the
    /// head texture under HeadMask. Each of these is set only if its child exists.
    /// </summary>
    void SetCardInfo(GameObject cardObj,ushort cardID)
    {
        TBattleCharData charData ;
        charData = GFunction.GetBattleCharData(cardID);

        UISprite back, profession;
        UITexture iconTex;

        back = ComponentUtil.GetChildComponentByName<UISprite>(cardObj, "spBackFrame");
        if (back != null)
        {
            back.spriteName = GFunction.GetRarityFrame((int)charData.rareVal, true);
        }

        profession = ComponentUtil.GetChildComponentByName<UISprite>(cardObj, "spProfession");
        if (profession != null)
        {
            profession.spriteName = GFunction.GetProfessionPic((byte)charData.occuType);
        }

        iconTex = ComponentUtil.GetChildComponentByName<UITexture>(cardObj, "HeadMask/texIcon");
        if (iconTex != null)
        {
            GTextureSys.SetCharHeadTexEX(iconTex, cardID);
        }
    }


    void ConfirmBuyClassAp()
    {
        // The purchase prompt is built and the buy request sent only inside the callback passed to
        // CheckAskProduct. The price is formatted into common string 80024.
        GFunction.CheckAskProduct(EProductType.PvPAP, () =>
        {
            string szPayDesc = string.Format(GFunction.GetCommStr(80024), GFunction.GetStoreSave(EProductType.PvPAP).Price);
            GFunction.BuyStoreProduct(EProductType.PvPAP, szPayDesc);
        });
    }

    /// <summary>
    /// Opening the settings page first clears UI_BattleSetting's static data. The two lambdas
    /// passed to openLvAPage run on open and on close of that page.
    /// </summary>
    void B_Setting()
    {
        if (GData.mIsInFirstTime)
        {
            UI_NoviceTeaching.CheckFirstTimeTeach(EFunDescType.EnteranceChallenge, EGuideId.Battle_521);
        }
        UI_BattleSetting.ClearStaticData();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.BATTLE_SETTING, () =>
        {
            MonoSingleton<UI_BattleSetting>.Inst.OpenRankBattleSetting();
        }, () =>
        {
            MonoSingleton<UI_BattleSetting>.Inst.CloseBattleSetting();
        });
    }

    void B_Reward()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CLASSWORLD_REWARDMENU, () =>
        {
            MonoSingleton<UI_PvpClass>.Inst.openPvpClass(EClassPage.RewardMenu);
        }, () =>
        {
            MonoSingleton<UI_PvpClass>.DestroyInst();
        });
    }

    void B_Report()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CLASSWORLD_REPOR, () =>
        {
            MonoSingleton<UI_PvpReport>.Inst.OpenPvpReport(1);
        }, () =>
        {
            UISingleton<UI_PvpReport>.CloseAndDestroy();
        });
    }

    /// <summary>
    /// Checks run in order: the class-open flag must equal 1, then action points decide the branch.
    /// With points left, team life and then infirmary state are checked, and each failure shows its
    /// own message. With zero points, the flow goes to the purchase prompt.
    /// </summary>
    void B_Fight()
    {
        if (GData.mIsPvPClassOpen != 1)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80036));
            return;
        }
        else if (GData.mPvpData.classAP > 0)
        {
            if (GFunction.ChkBattleTeamLife(GData.mPvpData.atkTeamIdx, false))
            {
                if (GFunction.ChkBattleTeamInfirmary(GData.mPvpData.atkTeamIdx, false))

                {
                    // Returns without acting when GFunction.IsWaitServer reports true, so a click
                    // during a pending request does nothing.
                    if (GFunction.IsWaitServer())
                    {
                        return;
                    }

                    MonoSingleton<UI_PvpClass>.Inst.clickOpenChallenge();
                    return;
                }
                else
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80032));
            }
            else
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(80023));
        }
        else
        {
            if (GFunction.IsWaitServer())
            {
                return;
            }

            ConfirmBuyClassAp();
        }
    }

    void ClickChatBtn()
    {
        MonoSingleton<UI_MainBottom>.Inst.openLvBPage(EPage.CHAT, () =>
        {
            MonoSingleton<UI_Chat>.Inst.Show(true);
            // The badge is refreshed on open and on close, because UpdateMsgNum hides the count
            // while chat is visible.
            UpdateMsgNum();
        }, () =>
        {
            UISingleton<UI_Chat>.CloseAndDestroy();
            UpdateMsgNum();
        } );
    }

    void ClickHelp()
    {
        MonoSingleton<UI_Help>.Inst.OpenHelp(EHelpType.BATTLE, EHelpShowData.RANK);
    }

	protected override void OnLoadComplete()
	{
        mTimeLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Time");
        mRankLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_CurrenceRank");
        mTitleLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Title");


        mLevelLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Level");
        mPointLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Point");

        mAPLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_HoldClassAP");

        mWinLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Win_Quantity");
        mLoseLabel = ComponentUtil.GetChildComponentByName<UILabel>(gameObject, "Label_Lose_Quantity");

        mLeaderBoardObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "LeaderBoard");
        mLeaderBoardBar = ComponentUtil.GetChildComponentByName<UIScrollBar>(gameObject, "VSBar");

        // This adds the template row that OpenRankBoard reads at index 0. The lookup searches
        // under mLeaderBoardObj, not the whole panel.
        mPlayerRankObj.Add(GameObjectUtil.FindChildGameObjectByName(mLeaderBoardObj,"ENT_Rank_Obj"));

        AddBtnEvent(ResName + "SpriteAnimation/sideBtn6", "B_Report");
        AddBtnEvent(ResName + "SpriteAnimation/sideBtn0", "B_Setting");
        AddBtnEvent(ResName + "Challenge/Frame", "B_Fight");
        AddBtnEvent(ResName + "Reward/Bg_Reward", "B_Reward");
        AddBtnEvent(ResName + "Chat/Btn_Shape_Face_01", "ClickChatBtn");

        mChatHintObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "HintObj");
        AddClickEvent(mChatHintObj, this, "ClickChatBtn", string.Empty);

        mChatMsgObj = GameObjectUtil.FindChildGameObjectByName(mChatHintObj, "CountBox");
        // Assumes HintObj, CountBox and MsgNum all exist, since these lookups are chained without
        // null checks.
        mMsgNumLabel = GameObjectUtil.FindChildGameObjectByName(mChatMsgObj, "MsgNum").GetComponent<UILabel>();

        // The hint starts hidden, and UpdateMsgNum decides later whether it appears.
        mChatHintObj.SetActive(false);
    }

	protected override void OnShow(bool isShow)
	{
        // The stats and board are rebuilt on every show, so they reflect the current GData at that
        // moment. Nothing happens on hide.
        if (isShow)
        {
            SetPvPClassInfo();
            OpenRankBoard();
            UpdateMsgNum();
            UI_NoviceTeaching.CheckFirstTimeTeachCompletion(EFunDescType.EnteranceChallenge);
            UI_NoviceTeaching.CheckFirstTimeTeach(EFunDescType.EnteranceChallenge, EGuideId.Exercise_1510);
        }
    }

	protected override void OnDestroy()
	{
        Release();

        base.OnDestroy();
	}

	public void UpdateClassAPLabel()
    {
        // Uses Unity's bool conversion, which is also false for a destroyed label.
        if (mAPLabel)
        {
            mAPLabel.text = GFunction.GetClassAPString();
        }
    }

    public void SetPvPClassInfo()
    {
        UpdateClassAPLabel();

        mLevelLabel.text = GFunction.GetCommStr(80001) + ":" + GData.mPvpData.classVal.ToString();

        mTitleLabel.text = GFunction.GetCommStr(15065);

        // When either date string is missing, a class-info request is sent and the time label
        // keeps its previous text.
        if (string.IsNullOrEmpty(GData.mClassOpenDate) || string.IsNullOrEmpty(GData.mClassCloseDate))
        {
            GFunction.AskClassInfo();
        }
        else
        {
            mTimeLabel.text = GData.mClassOpenDate + "~" + GData.mClassCloseDate;
        }

        mRankLabel.text = GFunction.GetCommStr(80003) + ":" + GData.mPvpData.rank.ToString();

        mPointLabel.text = GFunction.GetCommStr(80004) + ":" + GData.mPvpData.point.ToString();

        mWinLabel.text = GFunction.GetCommStr(80005) + ":" + GData.mPvpData.winVal.ToString();
        // Losses are derived as plays minus wins. For example, playVal 10 and winVal 7 show 3.
        mLoseLabel.text = GFunction.GetCommStr(80006) + ":" + (GData.mPvpData.playVal - GData.mPvpData.winVal).ToString();
    }

    public void UpdateMsgNum()
    {
        // Novice players get no chat hint at all. Otherwise the hint is shown, and only the count
        // box inside it varies.
        if (GData.mIsNovice)
        {
            GameObjectUtil.SetGobjActive(mChatHintObj, false);

            return;
        }

        GameObjectUtil.SetGobjActive(mChatHintObj, true);

        if (UISingleton<UI_Chat>.ExistAndVisible)
        {
            GameObjectUtil.SetGobjActive(mChatMsgObj, false);

            return;
        }

        int msgNum = GFunction.GetMsgNum();

        // Counts above 50 are capped in the display. For example, 73 shows as "50+". A count of 0
        // hides the count box.
        if (msgNum > 50)
        {
            mMsgNumLabel.text = 50.ToString() + "+";
        }
        else
        {
            mMsgNumLabel.text = msgNum.ToString();
        }
        GameObjectUtil.SetGobjActive(mChatMsgObj, (msgNum != 0));
    }

    void sendToAskAtkTeamInfo(uint playerID)
    {
        if (GFunction.IsWaitServer())
        {
            return;
        }

        // Clicking one's own row builds the team view from local GData using the attack team
        // index, with no network request.
        if (playerID == GData.mPlayerLoginInfo.playerID)
        {
            byte teamIdx = GData.mPvpData.atkTeamIdx;

            List<TTeamInfoData> teamList = GFunction.GetTeamInfoList(teamIdx);

            MonoSingleton<UI_TeamInfo>.Inst.SetData(GData.BattleTeam[(int)teamIdx].friendIdx, GData.BattleTeam[(int)teamIdx].leaderIdx, teamList);

            MonoSingleton<UI_TeamInfo>.Inst.ShowPlayerTeamInfo(GData.mRoleData.roleName);
            return;
        }

        // The request carries only the target playerID. The same packet, with its main and sub
        // command, is handed to StartWaitServer.
        PacketData pData = new PacketData();

        pData.Push(playerID);

        pData.SendMsg((byte)Entrance.Pvp, (byte)PvpClassSubCmd.AskAtkTeamInfo);

        GData.mSODSocket.StartWaitServer((byte)Entrance.Pvp, (byte)PvpClassSubCmd.AskAtkTeamInfo, pData);
    }

    /// <summary>
    /// Read order must match the reply layout: a uint player ID, then a leader byte and a friend
    /// byte, then the team data parsed by GetTeamInfoList. The two bytes arrive one-based and are
    /// turned into zero-based indices. A received 0 wraps to 255 through the byte cast.
    /// </summary>
    public void getAtkTeamInfo( PacketData pData)
    {
        uint playerID = pData.Get<uint>();
        byte playerLeaderID = (byte)(pData.Get<byte>()-1);
        byte playerFriendID = (byte)(pData.Get<byte>()-1);
        List<TTeamInfoData> teamList = GFunction.GetTeamInfoList(playerFriendID ,pData);
        // The name comes from the cached ranking list. If the player is no longer in it, the team
        // is shown with an empty name.
        int rankIndex = GData.mPlayerRankList.FindIndex((x) => { return x.playerID == playerID; });
        string userName;
        if(rankIndex >= 0)
        {
            var rankData = GData.mPlayerRankList[rankIndex];
            userName = rankData.name;
        }
        else
        {
            userName = string.Empty;
        }

        MonoSingleton<UI_TeamInfo>.Inst.SetData(playerFriendID, playerLeaderID, teamList);

        MonoSingleton<UI_TeamInfo>.Inst.ShowPlayerTeamInfo(userName);
    }

}

/// <summary> Novice teaching chapter of the class entrance (UI_NoviceTeaching lesson 215). </summary>
public static class EFunDescType
{
    public const int EnteranceChallenge = 215;
}

/// <summary> Novice teaching steps checked on the class entrance. </summary>
public static class EGuideId
{
    public const int Battle_521 = 521;
    public const int Exercise_1510 = 1510;
}

/// <summary> Main kind of the attack team request; its reply is SODProtocol.NetMsg_015_027. </summary>
public enum Entrance : byte
{
    /// <summary>
    /// Used as the main command byte in both SendMsg and StartWaitServer.
    /// </summary>
    Pvp = 15
}

/// <summary> Sub kinds of the class entrance requests. </summary>
public enum PvpClassSubCmd : byte
{
    /// <summary>
    /// Used as the sub command byte together with Entrance.Pvp for the team request.
    /// </summary>
    AskAtkTeamInfo = 27
}
