/*
 * Builds and fills the rows of the friend list. GetFriendList sorts the data for the current page,
 * then either creates up to seven row objects with their click, drag and long-press handlers or
 * repositions the existing rows, and finally hands off to DoSetFriendBoxData.
 * DoPreSetFriendBoxData fills one row from mFriendDataList, and SetNpc adds a stage partner row.
 * On the SET_PARTNER page both compute mSetRangeValue through GetRangeValue, which returns 3 when
 * effect ID 60 turns up on the weapon, the character's skills or the team's leader or friend slot,
 * and otherwise returns the weapon's atkRange.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class UI_Friend : UISingleton<UI_Friend>
{
    /// <summary>
    /// Returns 0 when the friend has no leader card. The weapon is the friend's own wpID if set,
    /// otherwise the leader card's default weapon.
    /// </summary>
    private int GetRangeValue(TFriendData friendData)
    {
      // Fetched before the early return because the leader-skill checks below index into this
      // team's charIdx.
      TBattleTeam battleTeam = GData.BattleTeam[(int) GData.mRoleData.BattleTeamUse];
      if (friendData.friendLeaderId <= 0)
        return 0;
      TWeapon weaponData;
      if (friendData.wpID > 0)
      {
        weaponData = GFunction.GetWeaponData(friendData.wpID);
      }
      else
      {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(friendData.friendLeaderId);
        weaponData = GFunction.GetWeaponData((ushort) battleCharData.wpID);
      }
      // Any weapon effect with ID 60 short-circuits to 3 before any skill is inspected.
      TEquipEft[] equipEft = weaponData.equipEft;
      for (int index = 0; index < equipEft.Length; ++index)
      {
        if ((int) equipEft[index].skillEftID == 60)
          return 3;
      }
      // The friend's isOpenSkill mask decides which of the card's skills are checked.
      if (this.CheckCharSkill(friendData.friendLeaderId, (ushort) 60, (byte) friendData.isOpenSkill))
        return 3;
      // The current team's leader and friend slots are checked too, so the result depends on the
      // active team as well as on the friend.
      if (this.CheckLeaderSkill(battleTeam.charIdx[(int) battleTeam.leaderIdx], (ushort) 60))
        return 3;
      if (this.CheckLeaderSkill(battleTeam.charIdx[(int) battleTeam.friendIdx], (ushort) 60))
        return 3;
      // The cast through byte keeps the returned range within 0–255.
      return (int) (byte) weaponData.atkRange;
    }

    /// <summary>
    /// Same search as the TFriendData overload, for a bare card and weapon pair such as the stage
    /// NPC partner.
    /// </summary>
    private int GetRangeValue(ushort cardID, ushort wpID)
    {
      TBattleTeam battleTeam = GData.BattleTeam[(int) GData.mRoleData.BattleTeamUse];
      if (cardID <= 0)
        return 0;
      TWeapon weaponData;
      if (wpID > 0)
      {
        weaponData = GFunction.GetWeaponData(wpID);
      }
      else
      {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(cardID);
        weaponData = GFunction.GetWeaponData((ushort) battleCharData.wpID);
      }
      TEquipEft[] equipEft = weaponData.equipEft;
      for (int index = 0; index < equipEft.Length; ++index)
      {
        if ((int) equipEft[index].skillEftID == 60)
          return 3;
      }
      // Passes 0 as the open-skill mask instead of a friend's isOpenSkill.
      if (this.CheckCharSkill(cardID, (ushort) 60, (byte) 0))
        return 3;
      if (this.CheckLeaderSkill(battleTeam.charIdx[(int) battleTeam.leaderIdx], (ushort) 60))
        return 3;
      if (this.CheckLeaderSkill(battleTeam.charIdx[(int) battleTeam.friendIdx], (ushort) 60))
        return 3;
      return (int) (byte) weaponData.atkRange;
    }

    /// <summary>
    /// Walks the card's charSkill entries and returns true on the first skill effect equal to
    /// eftID, but only for skills whose bit is set in skillOpen.
    /// </summary>
    private bool CheckCharSkill(ushort cardId, ushort eftID, byte skillOpen = 0)
    {
      TBattleCharData battleCharData = GFunction.GetBattleCharData(cardId);
      TSkillUnlock[] charSkill = battleCharData.charSkill;
      // Skill index 0 is tested against bit 1, index 1 against bit 2, and so on.
      int bitIndex = 1;
      for (int index = 0; index < charSkill.Length; ++index)
      {
        if ((int) GFunction.GetBit0_7(skillOpen, bitIndex) == 1)
        {
          foreach (TEquipEft tequipEft in this.GetSkillEftList((ushort) charSkill[index].skillID))
          {
            if ((int) tequipEft.skillEftID == (int) eftID)
              return true;
          }
        }
        ++bitIndex;
      }
      return false;
    }

    /// <summary>
    /// Unlike CheckCharSkill this has no open-skill gate and scans the whole effect list rather
    /// than returning early.
    /// </summary>
    private bool CheckLeaderSkill(int charIdx, ushort eftID)
    {
      TCharacterData characterByIndex = GFunction.FindCharacterByIndex(charIdx);
      TSkillUnlock leaderSkill = characterByIndex.BattleData().leaderSkill;
      bool flag = false;
      foreach (TEquipEft leaderSkillEft in this.GetSkillEftList((ushort) leaderSkill.skillID))
      {
        if ((int) leaderSkillEft.skillEftID == (int) eftID)
          flag = true;
      }
      return flag;
    }

    /// <summary>
    /// Clones the template under parentObj and names it after idx. Rows stack downward, so idx 2
    /// sits at y = -2 * BOX_SPACING.
    /// </summary>
    private GameObject CreateObject(GameObject mObj, GameObject parentObj, int idx = 0)
    {
      GameObject gameObject = Object.Instantiate<GameObject>(mObj);
      TransformUtil.SetParent(gameObject, parentObj);
      gameObject.name = idx.ToString();
      gameObject.transform.localPosition = new Vector3(0.0f, -(BOX_SPACING * (float) idx), 0.0f);
      return gameObject;
    }

    private void GetFriendList(GameObject mfriendObj, GameObject mguestObj = null)
    {
      // The bottom marker is reset here and moved down again only when the list reaches seven
      // rows.
      TransformUtil.SetLocalPositionY(this.mBottomObj.transform, 0.0f);
      this.GetSort();
      this.mSortL.text = this.GetSortStr();
      // On the check page, each pending request is removed and then re-added, which moves it to
      // the end without leaving a duplicate.
      if (this.mPage == UI_Friend.EFriendPage.FRIEND_CHECK)
      {
        for (int index = 0; index < this.mFriendCount; ++index)
        {
          if (GData.mChkFriendDataList.Count > 0)
          {
            if (this.mFriendDataList.Contains(GData.mChkFriendDataList[index]))
              this.mFriendDataList.Remove(GData.mChkFriendDataList[index]);
            this.mFriendDataList.Add(GData.mChkFriendDataList[index]);
          }
        }
      }
      else if (this.mPage == UI_Friend.EFriendPage.FRIEND_LIST)
      {
        // FRIEND_LIST takes its count from mTempSortList, while SET_PARTNER takes it from
        // mFriendDataList. Both then clear the temporary list.
        this.GetSortData(GData.mFriendDataList);
        this.mFriendCount = this.mTempSortList.Count;
        this.mTempSortList.Clear();
      }
      else if (this.mPage == UI_Friend.EFriendPage.SET_PARTNER)
      {
        this.GetSortData(GData.mParnterDataList);
        this.mFriendCount = this.mFriendDataList.Count;
        this.mTempSortList.Clear();
      }
      // Example: 5 friends and 4 guests give 9, which is at least 7. The bottom marker then moves
      // to -9 * BOX_SPACING, only 7 rows are built, and 2 is left in mGuestAndFriendCount.
      this.mGuestAndFriendCount = this.mFriendCount + this.mGuestCount;
      int count;
      if (this.mGuestAndFriendCount >= 7)
      {
        TransformUtil.SetLocalPositionY(this.mBottomObj.transform, -((float) this.mGuestAndFriendCount * BOX_SPACING));
        count = 7;
        this.mGuestAndFriendCount -= 7;
      }
      else
      {
        count = this.mGuestAndFriendCount;
      }
      // Rows already exist, so they are only restacked at their index positions. No objects or
      // handlers are added, and DoSetFriendBoxData refills their contents.
      if (this.mFriendObjList.Count > 0)
      {
        for (int index = 0; index < this.mFriendObjList.Count; ++index)
          TransformUtil.SetLocalPositionY(this.mFriendObjList[index].friendObj.transform, -(BOX_SPACING * (float) index));
      }
      else
      {
        for (int index = 0; index < count; ++index)
        {
          GameObject mObj;
          // Indexes below mFriendCount use the friend template and later indexes use the guest
          // template. With no guests every row uses the friend template.
          if (this.mGuestCount <= 0 || index < this.mFriendCount)
            mObj = this.CreateObject(mfriendObj, this.mListObj, index);
          else
            mObj = this.CreateObject(mguestObj, this.mListObj, index);
          UI_Friend.FriendItem friendItem = new UI_Friend.FriendItem(this.mPage, mObj);
          this.mFriendObjList.Add(friendItem);
          // Request rows get agree and refuse buttons. Other pages make the whole box and the card
          // clickable and open character info on a long press.
          if (this.mPage == UI_Friend.EFriendPage.FRIEND_CHECK)
          {
            this.AddBtnEvent(friendItem.agreeBtn, "B_Agree", 0);
            this.AddBtnEvent(friendItem.refuseBtn, "B_Refuse", 0);
          }
          else
          {
            this.AddBtnEvent(friendItem.friendObj, "OnClick_CharacterBox", 0);
            this.AddBtnEvent(friendItem.friendCardObj, "OnClick_CharacterBox", 0);
            Com_LongClick g_EventLongClick = G_EventLongClick.Get(friendItem.friendCardObj);
            g_EventLongClick.onLongClick = new Com_LongClick.TouchFunction(this.GoToCharacterInfo);
          }
          // Every row forwards drags to ListOnDragEvent, so dragging on a row still scrolls the
          // list.
          UIEventListener.Get(friendItem.friendObj).onDrag = new UIEventListener.VectorDelegate(this.ListOnDragEvent);
        }
      }
      this.DoSetFriendBoxData(this.mFriendSortData.SortKind);
    }

    /// <summary>
    /// Builds one extra row for the stage's built-in partner from the friend template, using stage
    /// and AI data instead of a TFriendData entry.
    /// </summary>
    private void SetNpc()
    {
      GameObject mObj = this.CreateObject(this.mFriendSample, this.mListObj, 0);
      // Places the NPC row 40 units lower than a normal row 0.
      mObj.transform.localPosition = (Vector3) new Vector2(mObj.transform.localPosition.x, mObj.transform.localPosition.y - 40f);
      UI_Friend.FriendItem friendItem = new UI_Friend.FriendItem(this.mPage, mObj);
      byte partnerLv = 0;
      ushort num = 0;
      ushort leftCardIndex = 0;
      GFunction.GetStagePartner(UI_Friend.mStageId, ref num, ref partnerLv, ref leftCardIndex);
      string cardName = GFunction.GetCharName(num, false);
      int nStageState = 0;
      // The stage state is read only after the stage has been cleared at least once and stays 0
      // otherwise.
      if (GData.mStageDic[UI_Friend.mStageId].clearTimes > 0)
        nStageState = GFunction.GetStageState(UI_Friend.mStageId);
      Dictionary<byte, string> npcMessageStr = GFunction.GetNpcMessageStr(UI_Friend.mStageId);
      string friendMsg;
      // The message key is state + 1, so an uncleared stage looks up key 1. A missing key falls
      // back to the common string 50104.
      if (npcMessageStr.ContainsKey((byte) (nStageState + 1)))
        friendMsg = npcMessageStr[(byte) (nStageState + 1)];
      else
        friendMsg = GFunction.GetCommStr(50104);
      friendItem.SetFriendData(this.mPage, cardName, 0U, friendMsg, 0U, "Lv: " + partnerLv.ToString(), num, 1);
      friendItem.SetFriendIcon(num);
      friendItem.SetDepth(25);
      friendItem.SetCollider(true);
      friendItem.SetType(this.mPage, (byte) 1, true, false);
      friendItem.SwitchShowType(friendItem.friendObjShowType, this.mPage == UI_Friend.EFriendPage.FRIEND_LIST || this.mPage == UI_Friend.EFriendPage.SET_PARTNER);
      // The partner's weapon comes from the AI entry named by the stage partner data and feeds the
      // range check on the partner page.
      TAI aiData = GFunction.GetAIData(leftCardIndex);
      ushort equip = (ushort) aiData.wpEquip;
      if (this.mPage == UI_Friend.EFriendPage.SET_PARTNER)
      {
        this.mSetRangeValue = this.GetRangeValue(num, equip);
        friendItem.SetRange(this.mPage, this.ChkFriendRange(num, equip), this.mSetRangeValue);
      }
      // Added to mFriendObjList like any friend row, but it gets only the click handler, with no
      // long-press or drag handler.
      this.mFriendObjList.Add(friendItem);
      this.AddBtnEvent(mObj, "OnClick_CharacterBox", 0);
    }

    /// <summary>
    /// Always false in a connected battle. Otherwise true only when the stage defines a partner
    /// card ID above zero.
    /// </summary>
    private bool ChkStageHasParPartner()
    {
      ushort num = 0;
      byte book = 0;
      ushort ai = 0;
      if (UI_Friend.mIsConnectBattle)
        return false;
      GFunction.GetStagePartner(UI_Friend.mStageId, ref num, ref book, ref ai);
      return (int) num > 0;
    }

    /// <summary>
    /// Fills the row nextObj from mFriendDataList[objIdx]. The stat shown beside the icon follows
    /// the sort kind.
    /// </summary>
    private void DoPreSetFriendBoxData(UI_Friend.FriendItem nextObj, int objIdx, byte kind)
    {
      // The leader level is the default label and stays for any sort kind not listed below.
      string friendIcon = "Lv: " + this.mFriendDataList[objIdx].friendLeaderLv.ToString();
      switch ((UI_Friend.EFriendSortType) kind)
      {
        case UI_Friend.EFriendSortType.ATK:
          friendIcon = this.mFriendDataList[objIdx].friendLeaderAtk.ToString();
          break;
        case UI_Friend.EFriendSortType.DEF:
          friendIcon = this.mFriendDataList[objIdx].friendLeaderDef.ToString();
          break;
        case UI_Friend.EFriendSortType.HEAL:
          friendIcon = this.mFriendDataList[objIdx].friendLeaderHeaf.ToString();
          break;
        case UI_Friend.EFriendSortType.HP:
          friendIcon = this.mFriendDataList[objIdx].friendLeaderHp.ToString();
          break;
      }
      nextObj.SetFriendId(this.mFriendDataList[objIdx].friendId);
      nextObj.SetFriendData(this.mPage, this.mFriendDataList[objIdx].friendName, this.mFriendDataList[objIdx].friendLv, this.mFriendDataList[objIdx].friendMessage, this.mFriendDataList[objIdx].lastOnline, friendIcon, this.mFriendDataList[objIdx].friendLeaderId, this.mFriendDataList[objIdx].isOpenSkill);
      nextObj.SetFriendIcon(this.mFriendDataList[objIdx].friendLeaderId);
      nextObj.SetType(this.mPage, this.mFriendDataList[objIdx].friendType, false, (int) this.mFriendDataList[objIdx].isGetFriendPoint == 1);
      nextObj.SwitchShowType(nextObj.friendObjShowType, this.mPage == UI_Friend.EFriendPage.FRIEND_LIST || this.mPage == UI_Friend.EFriendPage.SET_PARTNER);
      // Range data is computed and shown only on the SET_PARTNER page.
      if (this.mPage != UI_Friend.EFriendPage.SET_PARTNER)
        return;
      this.mSetRangeValue = this.GetRangeValue(this.mFriendDataList[objIdx]);
      nextObj.SetRange(this.mPage, this.ChkFriendRange(this.mFriendDataList[objIdx]), this.mSetRangeValue);
    }
}
