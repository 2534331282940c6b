using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Static entry points that write a new value into the shared GData state and then refresh the
/// panels that need it. A panel is refreshed only when it both exists and is visible, so a closed
/// panel is expected to read GData on its own when it next opens.
/// </summary>
public class GUIUpdate
{
    #region 角色 UI刷新
    /// <summary>
    /// When UI_MainTop is visible this method does not write nowAct itself; it hands the change to
    /// the panel's AP calls. The field is written directly only when that panel is absent or
    /// hidden.
    /// </summary>
    public static void UpdateNowAct(ushort newVal)
    {
        // Both operands widen to int, so a drop gives a negative diff instead of wrapping. For
        // example, nowAct 50 and newVal 45 give diff -5, which leads to minusAP(5).
        int diff = newVal - GData.mRoleData.nowAct;
        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            // Reaching the maximum is checked first, so plusAP() with no amount is chosen even
            // when diff is negative or zero. If diff is 0 and the value is below the maximum, none
            // of the three calls runs.
            if (newVal == GData.mRoleData.maxAct)
            {
                MonoSingleton<UI_MainTop>.Inst.plusAP();
            }
            else if (diff < 0)
            {
                MonoSingleton<UI_MainTop>.Inst.minusAP(Mathf.Abs(diff));
            }
            else if (diff > 0)
            {
                MonoSingleton<UI_MainTop>.Inst.plusAP(diff);
            }
        }
        else
        {
            GData.mRoleData.nowAct = newVal;
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateAP();
        }
    }
    /// <summary>
    /// The new maximum is stored before the refresh, so updatePlayerInfo reads the new value.
    /// </summary>
    public static void UpdateMaxAct(ushort newVal)
    {
        GData.mRoleData.maxAct = newVal;

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }
    }
    public static void UpdateRoleExp(uint newVal)
    {
        GData.mRoleData.roleExp = newVal;

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }
    }
    public static void UpdateRoleLV(ushort newVal)
    {
        // The old level must be saved before the next line overwrites it. Otherwise
        // PLAYER_LAST_LEVEL would equal the new level and the gap between the two levels would be
        // lost.
        UI_BattleFinish.PLAYER_LAST_LEVEL = GData.mRoleData.roleLV; 
        GData.mRoleData.roleLV = newVal;

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }
    }
    /// <summary>
    /// With force set to true, the value goes straight into gameCoin even while the rotary table is
    /// spinning.
    /// </summary>
    public static void UpdateCoin(uint newVal, bool force = false)
    {
        if (force)
        {
            GData.mRoleData.gameCoin = newVal;
        }
        else
        {
            // While a rotary process is running, the new coin total is only cached on that panel
            // and the method returns early. gameCoin and the other panels keep the old value until
            // another call passes it in.
            if (UISingleton<UI_RotaryTable>.ExistAndVisible)
            {
                if (MonoSingleton<UI_RotaryTable>.Inst.IsInRotaryProcess)
                {
                    MonoSingleton<UI_RotaryTable>.Inst.SaveCoinCache(newVal);
                    return;
                }
            }

            GData.mRoleData.gameCoin = newVal;
        }

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }
    }
    /// <summary>
    /// This follows the same path as UpdateCoin for realMoney, using the crystal cache. It also
    /// refreshes the rotary table's crystal count, which is only reached when no rotary process
    /// blocked the update or when force was set.
    /// </summary>
    public static void UpdateGem(uint newVal, bool force = false)
    {
        if (force)
        {
            GData.mRoleData.realMoney = newVal;
        }
        else
        {
            if (UISingleton<UI_RotaryTable>.ExistAndVisible)
            {
                if (MonoSingleton<UI_RotaryTable>.Inst.IsInRotaryProcess)
                {
                    MonoSingleton<UI_RotaryTable>.Inst.SaveCrystalCache(newVal);
                    return;
                }
            }

            GData.mRoleData.realMoney = newVal;
        }

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateUI();
        }

        if (UISingleton<UI_RotaryTable>.ExistAndVisible)
        {
            MonoSingleton<UI_RotaryTable>.Inst.UpdateCrystalCount();
        }
    }
    public static void UpdateRecTime(ushort newVal)
    {
        // The incoming value is a relative count of seconds and is turned into an absolute time.
        // If GetRealTimeTotalSecs returns 1000 and newVal is 300, actRecTime becomes 1300.
        GData.mRoleData.actRecTime = GFunction.GetRealTimeTotalSecs() + newVal;

        if (UISingleton<UI_MainTop>.ExistAndVisible)
        {
            MonoSingleton<UI_MainTop>.Inst.updatePlayerInfo();
        }

        if (UISingleton<UI_Explore>.ExistAndVisible)
        {
            MonoSingleton<UI_Explore>.Inst.UpdateAP();
        }
    }
    public static void UpdateFriendPoint(uint newVal)
    {
        GData.mRoleData.FriendPoint = newVal;
    }
    /// <summary>
    /// kind selects Medal1, Medal2 or Medal3 for the values 1, 2 and 3. Any other kind is ignored
    /// with no change.
    /// </summary>
    public static void UpdateHeraldic(byte kind, uint newVal)
    {
        switch (kind)
        {
            case 1:
                GData.mRoleData.Medal1 = newVal;
                break;
            case 2:
                GData.mRoleData.Medal2 = newVal;
                break;
            case 3:
                GData.mRoleData.Medal3 = newVal;
                break;
        }
    }
	public static void UpdateSearchPoint(uint newVal)
    {
        GData.mRoleData.searchPoint = newVal;
    }
    public static void UpdateNormalRecruitTicket(ushort newVal)
    {
        GData.mRoleData.NormalOrderTicket = newVal;
        if (UISingleton<UI_Gashapon>.ExistAndVisible)
        {
            MonoSingleton<UI_Gashapon>.Inst.RefreshGacha();
        }
    }
    public static void UpdateRareRecruitTicket(ushort newVal)
    {
        GData.mRoleData.RareOrderTicket = newVal;
        if (UISingleton<UI_Gashapon>.ExistAndVisible)
        {
            MonoSingleton<UI_Gashapon>.Inst.RefreshGacha();
        }
    }
    /// <summary>
    /// The count is stored first, so both the friend panel and the bottom menu hint read the new
    /// value.
    /// </summary>
    public static void UpdateUnreadFriendInvite(byte newVal)
    {
        GData.mUnreadFriendInviteCount = newVal;

        if (UISingleton<UI_Friend>.ExistAndVisible)
        {
            MonoSingleton<UI_Friend>.Inst.UpdateUnreadInviteCount();
        }

        if (UISingleton<UI_MainBottom>.ExistAndVisible)
        {
            MonoSingleton<UI_MainBottom>.Inst.updateMenuHint();
        }
    }
    #endregion

    #region 邮件 UI刷新
    /// <summary>
    /// No data is stored here. The method only tells the three mail-related views to recompute
    /// their hints.
    /// </summary>
    public static void UpdateUnreadMail()
    {
        if (UISingleton<UI_Home>.ExistAndVisible)
        {
            MonoSingleton<UI_Home>.Inst.UpdateHint();
        }

        if (UISingleton<UI_Mail>.ExistAndVisible)
        {
            MonoSingleton<UI_Mail>.Inst.UpdateTabHint();
        }

        if (UISingleton<UI_MainBottom>.ExistAndVisible)
        {
            MonoSingleton<UI_MainBottom>.Inst.updateMenuHint();
        }
    }
    #endregion

    #region PVP UI刷新
    /// <summary>
    /// The else-if chain refreshes at most one panel, in the order UI_Home, then UI_QuestEntrance,
    /// then UI_PvpClassEnterance. The bottom menu hint is checked separately from that chain.
    /// </summary>
    public static void UpdatePvpClassAP(ushort val)
    {
        GData.mPvpData.classAP = val;

        if (UISingleton<UI_Home>.ExistAndVisible)
        {
            MonoSingleton<UI_Home>.Inst.UpdateClass();
        }
        else if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.UpdateClassAPLabel();
        }
        else if (UISingleton<UI_PvpClassEnterance>.ExistAndVisible)
        {
            MonoSingleton<UI_PvpClassEnterance>.Inst.UpdateClassAPLabel();
        }

        if (UISingleton<UI_MainBottom>.ExistAndVisible)
        {
            MonoSingleton<UI_MainBottom>.Inst.updateQuestHint();
        }
    }
    /// <summary>
    /// Unlike UpdatePvpClassAP, this method does not refresh the bottom menu quest hint.
    /// </summary>
    public static void UpdatePvpClassAPMax(ushort val)
    {
        GData.mPvpData.classMaxAP = val;

        if (UISingleton<UI_Home>.ExistAndVisible)
        {
            MonoSingleton<UI_Home>.Inst.UpdateClass();
        }
        else if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.UpdateClassAPLabel();
        }
        else if (UISingleton<UI_PvpClassEnterance>.ExistAndVisible)
        {
            MonoSingleton<UI_PvpClassEnterance>.Inst.UpdateClassAPLabel();
        }
    }
    /// <summary>
    /// UI_Fight takes priority. The quest entrance bar is refreshed only when the fight panel is
    /// not visible.
    /// </summary>
    public static void UpdatePvpRobAP(ushort val)
    {
        GData.mPvpData.robAP = val;

        if (UISingleton<UI_Fight>.ExistAndVisible)
        {
            MonoSingleton<UI_Fight>.Inst.updateRobberyEnergy();
        }
        else if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.UpdateRobberyAPBar();
        }
        if (UISingleton<UI_MainBottom>.ExistAndVisible)
        {
            MonoSingleton<UI_MainBottom>.Inst.updateQuestHint();
        }
    }
    public static void UpdatePvpRobAPMax(ushort val)
    {
        GData.mPvpData.robMaxAP = val;

        if (UISingleton<UI_Fight>.ExistAndVisible)
        {
            MonoSingleton<UI_Fight>.Inst.updateRobberyEnergy();
        }
        else if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.UpdateRobberyAPBar();
        }
    }
    public static void UpdatePvpRobResTime(ushort time)
    {
        // The relative seconds become an absolute time, in the same way as UpdateRecTime.
        GData.mPvpData.robAPRecTime = GFunction.GetRealTimeTotalSecs() + time;

        if (UISingleton<UI_Fight>.ExistAndVisible)
        {
            MonoSingleton<UI_Fight>.Inst.updateRobberyEnergy();
        }
        else if (UISingleton<UI_QuestEntrance>.ExistAndVisible)
        {
            MonoSingleton<UI_QuestEntrance>.Inst.UpdateRobberyTimeLabel();
        }
    }
    #endregion
    
    #region 抽蛋存储相关
    public static void UpdateGachaTicket(ushort gachaID, ushort ticketNum)
    {
        // Only the ticket field changes. The other fields of the record returned by GetGachaSave
        // are written back as they were.
        TGachaSave temp = GFunction.GetGachaSave(gachaID);
        temp.GachaID = gachaID;
        temp.Ticket = ticketNum;
        // An id that is not yet a key in mGachaSaveDic gets no new entry. The dictionary is only
        // updated for gacha ids that are already present.
        if (GData.mGachaSaveDic.ContainsKey(temp.GachaID))
        {
            GData.mGachaSaveDic[temp.GachaID] = temp;
        }
        if (UISingleton<UI_Gashapon>.ExistAndVisible)
        {
            MonoSingleton<UI_Gashapon>.Inst.RefreshGacha();
        }
    }
    /// <summary>
    /// This sets the ticket counts and step for one gacha id, using the same lookup and write-back
    /// rule as UpdateGachaTicket.
    /// </summary>
    public static void UpdateGachaSave(ushort gachaID, ushort normalTicket, ushort rareTicket,byte gachaStep)
    {
        TGachaSave temp = GFunction.GetGachaSave(gachaID);
        temp.GachaID = gachaID;
        temp.NormalOrderTicket = normalTicket;
        temp.RareOrderTicket = rareTicket;
        temp.Step = gachaStep;

        if (GData.mGachaSaveDic.ContainsKey(temp.GachaID))
        {
            GData.mGachaSaveDic[temp.GachaID] = temp;
        }

        if (UISingleton<UI_Gashapon>.ExistAndVisible)
        {
            MonoSingleton<UI_Gashapon>.Inst.RefreshGacha();
        }
    }
    #endregion

    #region 体力存储相关
    public static void UpdateApWater(byte kind, uint num)
    {
        // kind 1 updates apWater10 and kind 2 updates apWaterMax. Any other kind changes nothing,
        // but the window below is still refreshed.
        if (1 == kind)
        {
            GData.mRoleData.apWater10 = num;
        }
        else if (2 == kind)
        {
            GData.mRoleData.apWaterMax = num;
        }
        if (UISingleton<UI_ApAdd>.ExistAndVisible)
        {
            MonoSingleton<UI_ApAdd>.Inst.updateWindow();
        }
    }
    #endregion

    #region 轮回数存储相关
    /// <summary>
    /// Only kind 1 is handled; every other kind is ignored.
    /// </summary>
    public static void UpdateRebornWater(byte kind, uint num)
    {
        if (1 == kind)
        {
            GData.mRoleData.rebornWater = num;
        }
    }
    #endregion

    /// <summary>
    /// After a re-login, a visible team change panel is reopened so it rebuilds from the current
    /// data.
    /// </summary>
    public static void ReLoginUpdate()
    {
        if (UISingleton<UI_TeamChange>.ExistAndVisible)
        {
            MonoSingleton<UI_TeamChange>.Inst.ReOpen();
        }
    }

    /// <summary>
    /// 礼装刷新
    /// </summary>
    public static void ResetItem(int itemID)
    {
        // Only item ids from 20000 to 24999 inclusive count. For example, 19999 and 25000 are
        // ignored, while 20000 and 24999 set the flag.
        if (itemID >= 20000 && itemID <= 24999)
        {
            // This checks IsExist rather than ExistAndVisible, so the flag is also set on a hidden
            // panel and acted on later.
            if (MonoSingleton<UI_ItemGear>.IsExist)
            {
                MonoSingleton<UI_ItemGear>.Inst.SetResetFlag();
            }
        }
    }

    /// <summary>
    /// This uses the same id range and existence rule as ResetItem, but sets the refresh flag
    /// instead of the reset flag.
    /// </summary>
    public static void RefreshItem(int itemID) 
    {
        if (itemID >= 20000 && itemID <= 24999)
        {
            if (MonoSingleton<UI_ItemGear>.IsExist)
            {
                MonoSingleton<UI_ItemGear>.Inst.SetRefreshFlag();
            }
        }
    }

    #region GvG
    /// <summary>
    /// The guild defence AP is stored, and the defence panel redraws it only when that panel is
    /// visible.
    /// </summary>
    public static void UpdateDefenceAP(ushort val)
    {
        GData.mGuildBattleData.defenceAP = val;

        if (UISingleton<UI_Defence>.ExistAndVisible)
        {
            MonoSingleton<UI_Defence>.Inst.updateDefenceAP();
        }
    }
    #endregion

    #region 任务
    /// <summary>
    /// The completed-mission check runs only while the mission panel is visible, and before
    /// Refresh, so the list is drawn from an up-to-date queue.
    /// </summary>
    public static void UpdateMission()
    {
        if (UISingleton<UI_Mission>.ExistAndVisible)
        {
            //刷新可领取队列
            GMissionMgr.ChkHasMissionDone();

            MonoSingleton<UI_Mission>.Inst.Refresh();
        }
    }

    #endregion
}
