/*
 * Backs the character info screen: it handles clicks on story buttons, enables or disables the
 * equipment buttons, and holds the static entry points that load which characters the screen
 * shows. The static SetData overloads fill the shared mDataList, set mCurrentIdx, and set the
 * isVirtualData, isShowStory and mIsMultiple flags. The click handlers then read the current
 * entry, find the clicked button's position in mStoryBtnAy, and look up the unlock entries for
 * that character's npc. When mIsMeet is true, button positions are one ahead of unlock entry
 * positions. The equipment setters edit the current entry in place and raise mIsEquipmentChanged,
 * which ResetPageState clears.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    #region Event

    /// <summary>
    /// Shows message 60042 with the clicked entry's stage name and the city of the entry before it.
    /// For example, with mIsMeet true and idx 3, the stage comes from unlockInfo[2] and the city
    /// from unlockInfo[1]; with mIsMeet false and idx 3, they come from unlockInfo[3] and
    /// unlockInfo[2].
    /// </summary>
    private void OnClickPreStageNotClearBtn(GameObject obj)
    {
        // Returns when the list is empty or mCurrentIdx no longer points into it, such as after
        // SetData was given an empty array.
        if(mCurrentIdx >= mDataList.Count)
        {
            return;
        }

        // Stays -1 when the clicked object is not one of the story buttons.
        int idx = -1;
        for (int i = 0; i < mStoryBtnAy.Length; ++i)
        {
            if (obj == mStoryBtnAy[i].gameObject)
            {
                idx = i;
                break;
            }
        }

        if (idx == -1)
        {
            return;
        }

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData battleData = charData.BattleData();
        TCardCollectInfo cardInfo = GFunction.GetCardCollectInfo((ushort)battleData.npcID);
        // An npcId of 0 is treated as no collection info for this character.
        if (cardInfo.npcId == 0)
        {
            return;
        }

        if (mIsMeet == true)
        {
            // With the one-entry offset, buttons 0 and 1 would need unlockInfo[-1] or an earlier
            // entry that does not exist, so they show nothing.
            if (idx == 0 || idx == 1)
            {
                return;
            }

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60042), GFunction.GetStageName(System.Convert.ToInt32(cardInfo.unlockInfo[idx - 1].stageId)), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(System.Convert.ToInt32(cardInfo.unlockInfo[idx - 2].stageId)))));
        }
        else
        {
            // Button 0 has no earlier entry, because idx - 1 would be -1.
            if (idx == 0)
            {
                return;
            }

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60042), GFunction.GetStageName(System.Convert.ToInt32(cardInfo.unlockInfo[idx].stageId)), GFunction.GetCityNameStr(GFunction.GetCityIdForStageId(System.Convert.ToInt32(cardInfo.unlockInfo[idx - 1].stageId)))));
        }
    }

    /// <summary>
    /// Opens the game page for the map of the clicked entry's stage, then starts that map's scene
    /// in story mode.
    /// </summary>
    private void OnClickRedirectBtn(GameObject obj)
    {
        if(mCurrentIdx >= mDataList.Count)
        {
            return;
        }

        int idx = -1;
        for (int i = 0; i < mStoryBtnAy.Length; ++i)
        {
            if (obj == mStoryBtnAy[i].gameObject)
            {
                idx = i;
                break;
            }
        }

        if (idx == -1)
        {
            return;
        }

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData battleData = charData.BattleData();
        TCardCollectInfo cardInfo = GFunction.GetCardCollectInfo((ushort)battleData.npcID);
        if (cardInfo.npcId == 0)
        {
            return;
        }

        if(mIsMeet == true)
        {
            // In meet mode, button 0 has no matching unlock entry.
            if (idx == 0)
            {
                return;
            }

            byte mapId = GFunction.GetMapID(System.Convert.ToInt32(cardInfo.unlockInfo[idx - 1].stageId));
            // The page callback calls enableInput(true), sets eWinMode to STORY, and sets
            // UI_Stage's story index from the map id before starting the scene. Both scene
            // callbacks destroy UI_Map_M and call enableInput(false).
            UI_MainBottom.Inst.openLvAPage(EPage.GAME, () =>
            {
                GFunction.enableInput(true);
                eWinMode = MM.STORY;
                MonoSingleton<UI_Stage>.Inst.storyIdx =
                    GFunction.GetStoryIdxFromKey2(mapId);
                MonoSingleton<Main>.Inst.sceneStart(
                    GFunction.GetMapName(mapId),
                    mapId,
                    () => { UI_Map_M.DestroyInst(); GFunction.enableInput(false); },
                    () => { UI_Map_M.DestroyInst(); GFunction.enableInput(false); return; },
                    GFunction.GetStoryIdxFromKey2(mapId),
                    true);
                GFunction.enableInput(true);
            }, () => { UI_Map_M.DestroyInst(); }, GFunction.GetMapName(mapId), true, 1);
        }
        else
        {
            byte mapId = GFunction.GetMapID(System.Convert.ToInt32(cardInfo.unlockInfo[idx].stageId));
            UI_MainBottom.Inst.openLvAPage(EPage.GAME, () =>
            {
                GFunction.enableInput(true);
                eWinMode = MM.STORY;
                MonoSingleton<UI_Stage>.Inst.storyIdx =
                    GFunction.GetStoryIdxFromKey2(mapId);
                MonoSingleton<Main>.Inst.sceneStart(
                    GFunction.GetMapName(mapId),
                    mapId,
                    () => { UI_Map_M.DestroyInst(); GFunction.enableInput(false); },
                    () => { UI_Map_M.DestroyInst(); GFunction.enableInput(false); return; },
                    GFunction.GetStoryIdxFromKey2(mapId),
                    true);
                GFunction.enableInput(true);
            }, () => { UI_Map_M.DestroyInst(); }, GFunction.GetMapName(mapId), true, 1);
        }
    }

    /// <summary>
    /// Message 60028 is shown before any check, so it appears even when a later guard returns. If
    /// the button and its unlock entry resolve, a second message follows with the required level
    /// and bond name.
    /// </summary>
    private void OnClickLvNoEnough(GameObject obj)
    {
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(60028);

        if(mCurrentIdx >= mDataList.Count)
        {
            return;
        }

        int idx = -1;
        for (int i = 0; i < mStoryBtnAy.Length; ++i)
        {
            if (obj == mStoryBtnAy[i].gameObject)
            {
                idx = i;
                break;
            }
        }

        if (idx == -1)
        {
            return;
        }

        TCharacterData charData = mDataList[mCurrentIdx];
        TBattleCharData battleData = charData.BattleData();
        TCardCollectInfo cardInfo = GFunction.GetCardCollectInfo((ushort)battleData.npcID);
        if(cardInfo.npcId == 0)
        {
            return;
        }

        if (mIsMeet == true)
        {
            if (idx == 0)
            {
                return;
            }

            // kizunaNeed is first turned into a level by GetKizunaLevel, and that level is then
            // used to look up the name.
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60099), cardInfo.unlockInfo[idx - 1].lvNeed, GFunction.GetKizunaName(GFunction.GetKizunaLevel(cardInfo.unlockInfo[idx - 1].kizunaNeed))));
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60099), cardInfo.unlockInfo[idx].lvNeed, GFunction.GetKizunaName(GFunction.GetKizunaLevel(cardInfo.unlockInfo[idx].kizunaNeed))));
        }
    }

    /// <summary>
    /// A bond shortfall gets the same messages as a level shortfall.
    /// </summary>
    private void OnClickKizunaNoEnough(GameObject obj)
    {
        OnClickLvNoEnough(obj);
    }

    /// <summary>
    /// A shortfall in both level and bond is also routed to the level handler.
    /// </summary>
    private void OnClickBothNoEnough(GameObject obj)
    {
        OnClickLvNoEnough(obj);
    }

    #endregion

    #region Functions

    /// <summary>
    /// The six slot buttons are toggled through enabled. The three action buttons use isEnabled and
    /// also get their button mask updated.
    /// </summary>
    private void SetEquipBtnState(bool isEnabled)
    {
        mEquipWeaponBtn.enabled = isEnabled;
        mEquipHeadBtn.enabled = isEnabled;
        mEquipBodyBtn.enabled = isEnabled;
        mEquipPantsBtn.enabled = isEnabled;
        mEquipHandBtn.enabled = isEnabled;
        mEquipAccBtn.enabled = isEnabled;
        mEquipOneKeyOnBtn.isEnabled = isEnabled;
        mEquipOneKeyOffBtn.isEnabled = isEnabled;
        mEquipQuickBtn.isEnabled = isEnabled;
        GFunction.UI_SetButtonMask(mEquipOneKeyOnBtn.gameObject, isEnabled);
        GFunction.UI_SetButtonMask(mEquipOneKeyOffBtn.gameObject, isEnabled);
        GFunction.UI_SetButtonMask(mEquipQuickBtn.gameObject, isEnabled);
    }

    #endregion
    #region Static Functions

    /// <summary>
    /// Shows a single real character. A copy is stored, and isLock is taken from it.
    /// </summary>
    public static void SetData(TCharacterData iData)
    {
        mDataList.Clear();
        mDataList.Add(iData.Copy());
        mCurrentIdx = 0;
        isLock = iData.Lock;
        isVirtualData = false;
        isShowStory = false;
        mIsMultiple = false;
    }

    /// <summary>
    /// mCurrentIdx is set before the empty check, so an empty array leaves the list empty and keeps
    /// the flags from the previous call. idx must lie within dataAy, or mDataList[mCurrentIdx]
    /// throws.
    /// </summary>
    public static void SetData(TCharacterData[] dataAy, int idx)
    {
        mDataList.Clear();
        mCurrentIdx = idx;

        if(dataAy.Length == 0)
        {
            return;
        }

        for(int i = 0; i < dataAy.Length; ++i)
        {
            mDataList.Add(dataAy[i].Copy());
        }

        TCharacterData curData = mDataList[mCurrentIdx];
        isLock = curData.Lock;
        isVirtualData = false;
        isShowStory = false;
        mIsMultiple = true;
    }

    /// <summary>
    /// Shows a virtual character built from the card id, level and rank, with 0 passed as the third
    /// argument. The given equipment is stored as clones. isLock is not changed here, so it keeps
    /// whatever value it had before.
    /// </summary>
    public static void SetData(ushort cardId, byte level, byte rank, TWeaponData weapon, TArmorData head, TArmorData body,
        TArmorData pants, TArmorData hand, TArmorData acc, string name = "")
    {
        mDataList.Clear();
        mDataList.Add(GFunction.GenerateVirtualCharacterData(cardId, level, 0, rank));
        mCurrentIdx = 0;
        mVirtualDataName = name;
        mWeaponData = weapon.Clone();
        mHeadData = head.Clone();
        mBodyData = body.Clone();
        mPantsData = pants.Clone();
        mHandData = hand.Clone();
        mAccData = acc.Clone();
        isVirtualData = true;
        isShowStory = false;
        mIsMultiple = false;
    }

    /// <summary>
    /// Same virtual setup, but with new equipment objects built with true, an empty name, and
    /// isShowStory set.
    /// </summary>
    public static void SetDataWithStory(ushort cardId, byte level, byte rank)
    {
        mDataList.Clear();
        mDataList.Add(GFunction.GenerateVirtualCharacterData(cardId, level, 0, rank));
        mCurrentIdx = 0;
        mVirtualDataName = string.Empty;
        mWeaponData = new TWeaponData(true);
        mHeadData = new TArmorData(true);
        mBodyData = new TArmorData(true);
        mPantsData = new TArmorData(true);
        mHandData = new TArmorData(true);
        mAccData = new TArmorData(true);
        isVirtualData = true;
        isShowStory = true;
        mIsMultiple = false;
    }

    /// <summary>
    /// Replaces each entry with a copy of the character found by its Index. Order and count stay
    /// the same while the contents are refreshed.
    /// </summary>
    private void RefreshDataList()
    {

        List<TCharacterData> temp = new List<TCharacterData>();
        for (int i = 0; i < mDataList.Count; ++i)
        {
            TCharacterData cData = mDataList[i];
            TCharacterData newData = GFunction.FindCharacterByIndex((int)cData.Index);
            temp.Add(newData.Copy());
        }

        mDataList.Clear();
        mDataList = temp;
    }

    /// <summary>
    /// Acts as a toggle. Passing the slot's current index clears that slot to -1; any other index
    /// is assigned. For example, if slot 2 holds 5, (2, 5) sets it to -1 and (2, 7) sets it to 7.
    /// Both cases mark the equipment as changed. An out-of-range mCurrentIdx returns without
    /// marking anything.
    /// </summary>
    public void UpdateDataEquipmentIndex(int equipmentPos, int index)
    {
        if(mCurrentIdx < mDataList.Count)
        {
            TCharacterData charData = mDataList[mCurrentIdx];
            if(charData.EquipmentIndex[equipmentPos] == index)
            {
                mDataList[mCurrentIdx].EquipmentIndex[equipmentPos] = -1;
            }
            else
            {
                TCharacterData data = mDataList[mCurrentIdx];
                data.EquipmentIndex[equipmentPos] = index;
            }
        }
        else
        {
            return;
        }

        mIsEquipmentChanged = true;
    }

    /// <summary>
    /// Unlike UpdateDataEquipmentIndex, this never clears a slot. Passing the same index does
    /// nothing and leaves mIsEquipmentChanged as it was.
    /// </summary>
    public void SetDataEquipmentIndex(int equipmentPos, int index)
    {
        if (mCurrentIdx < mDataList.Count)
        {
            TCharacterData charData = mDataList[mCurrentIdx];
            if (charData.EquipmentIndex[equipmentPos] == index)
            {
                return;
            }
        }
        else
        {
            return;
        }

        TCharacterData data = mDataList[mCurrentIdx];
        data.EquipmentIndex[equipmentPos] = index;
        mIsEquipmentChanged = true;
    }

    /// <summary>
    /// Sets the page back to File and clears the equipment changed flag.
    /// </summary>
    public static void ResetPageState()
    {
        mLastPage = EInfoPage.File;
        mIsEquipmentChanged = false;
    }

    #endregion

    #region private Methods
    void OnGUI()
    {
    }
    #endregion
}
