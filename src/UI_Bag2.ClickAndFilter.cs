/*
 * Routes presses on bag entries to the matching detail panel, and rebuilds the visible bag lists
 * from the player's full collections. The handler parses the passed GameObject's name as an
 * integer and uses it as a position in the current bag kind's filtered list (mCharacterBag,
 * mEquipWeaponBag, mEquipDefBag or mOtherBag). FilterCard and FilterCard_New clear that same list
 * and refill it from the matching GData collection, so every filter call changes which entry a
 * given position refers to. Tutorial and first-time checks come first: they either block the
 * handler entirely or force the weapon list down to one equipment ID. Both filters finish by
 * calling SpecialFix on the rebuilt list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
    // 5643_【庫存-倉庫】瀏覽卡牌倉庫時，點卡片會出現隨機訊息框
    void LongOnclick_Box(GameObject AA)
    {
        //新手教學中不處理
        if (GData.mIsNovice)
        {
            // During the novice flow the handler returns when any of these three tutorial steps
            // reports 1, so no detail panel opens while they run. Any other step falls through to
            // the first-time check below.
            if (UI_NoviceTeaching.CheckStep(203, -1) == 1
                || UI_NoviceTeaching.CheckStep(204, -1) == 1
                || UI_NoviceTeaching.CheckStep(205, -1) == 1)
            {
                return;
            }
        }
        // First-time mode blocks every detail view, whatever the novice check above decided.
        if (GData.mIsInFirstTime)
        {
            return;
        }

        // The name is converted with StringUtil.ToInt and used as an index into the filtered list
        // for the current bag kind. It must therefore match the order the last FilterCard or
        // FilterCard_New call produced. A bag kind not listed here makes the press do nothing.
        switch (mBagKind)
        {
            case E_BagKind.CharacterBag:
                switch (mBagState)
                {
                    // In these two states the compact character panel opens instead of the full
                    // detail view. Static_OpenCount_Character stores the card's Index, not its
                    // list position, and that Index is looked up again through
                    // GFunction.FindCharacterByIndex.
                    case E_BagState.Strengthen2:
                    case E_BagState.Sell:
                        Static_OpenCount_Character = (int)mCharacterBag[StringUtil.ToInt(AA.name)].Index;
                        // The page state is reset before SetData and Show, so each card opens the
                        // panel from its reset page.
                        UI_CharacterInfomationMini.ResetPageState();
                        UI_CharacterInfomationMini.SetData(GFunction.FindCharacterByIndex(Static_OpenCount_Character), null);
                        MonoSingleton<UI_CharacterInfomationMini>.Inst.Show(true);
                        break;
                    default:
                        // Every other character-bag state hands the list position, not the card
                        // Index, to OpenCharDetail.
                        OpenCharDetail(StringUtil.ToInt(AA.name));
                        break;
                }
                break;
            case E_BagKind.EquipmentBag_Atk:
                switch (mBagState)
                {
                    case E_BagState.Sell:
                        // Selling uses the two-argument overload with
                        // UnlockSelectionAndUpdateSellMoney1 as its callback. The armor branch
                        // below passes UnlockSelectionAndUpdateSellMoney2 in the same way.
                        Info_Details_Print(StringUtil.ToInt(AA.name), UnlockSelectionAndUpdateSellMoney1);
                        break;
                    case E_BagState.SpeedWear:
                        // In SpeedWear the weapon is compared only with slot 0 of
                        // Get_SaveCharData.EquipmentIndex. The armor branch scans the remaining
                        // slots.
                        TWeaponData Weapon = mEquipWeaponBag[StringUtil.ToInt(AA.name)];
                        //是否裝備在此角色身上
                        if ((int)Weapon.Index == (int)Get_SaveCharData.EquipmentIndex[0])
                        {
                            // A weapon worn by this character passes the character's Index as the
                            // second argument. Otherwise -99 is passed, the same value every
                            // non-equipped case in this method uses.
                            Info_Details_Print(StringUtil.ToInt(AA.name), (int)Get_SaveCharData.Index, null);
                        }
                        else
                        {
                            Info_Details_Print(StringUtil.ToInt(AA.name), -99, null);
                        }
                        break;
                    default:
                        Info_Details_Print(StringUtil.ToInt(AA.name), -99, null);
                        break;
                }
                break;
            case E_BagKind.EquipmentBag_Def:
                switch (mBagState)
                {
                    case E_BagState.Sell:
                        Info_Details_Print(StringUtil.ToInt(AA.name), UnlockSelectionAndUpdateSellMoney2);
                        break;
                    case E_BagState.SpeedWear:
                        {
                            //是否在裝備中
                            bool IsEquipped = false;
                            // Starting at 1 skips slot 0, which the weapon branch compares. For
                            // example, with EquipmentIndex {w, a, b}, an armor whose Index equals
                            // b matches at i = 2, prints once and ends the loop.
                            for (int i = 1; i < Get_SaveCharData.EquipmentIndex.Length; i++)
                            {
                                if ((int)Get_SaveCharData.EquipmentIndex[i] == (int)mEquipDefBag[StringUtil.ToInt(AA.name)].Index)
                                {
                                    Info_Details_Print(StringUtil.ToInt(AA.name), (int)Get_SaveCharData.Index, null);
                                    IsEquipped = true;
                                    break;
                                }
                            }
                            // Together with the break above, this flag makes each press print
                            // exactly once: either the matching print inside the loop, or this
                            // fallback with -99.
                            if (false == IsEquipped)
                            {
                                Info_Details_Print(StringUtil.ToInt(AA.name), -99, null);
                            }
                        }
                        break;
                    default:
                        Info_Details_Print(StringUtil.ToInt(AA.name), -99, null);
                        break;
                }
                break;
            case E_BagKind.OtherItemBag:
                // Other items have no state-specific handling and always open with -99.
                Info_Details_Print(StringUtil.ToInt(AA.name), -99, null);
                break;
        }
    }

    void Onclick_Set(GameObject AA)
    {
        // A null mSetEquipmentFunction makes this button a no-op. This handler only invokes the
        // delegate and never assigns it.
        if (mSetEquipmentFunction != null)
        {
            mSetEquipmentFunction();
        }
    }

    //新版增格子

    void OnClick_AddBagButton(GameObject AA)
    {
        EProductType mode;
        // The default branch gives the same product as CharacterBag, so any bag kind not listed
        // buys a character expansion. It also ensures mode is assigned before BuyProduct reads it.
        switch (mBagKind)
        {
            default:
                mode = EProductType.CharExpand;
                break;
            case E_BagKind.CharacterBag:
                mode = EProductType.CharExpand;
                break;
            case E_BagKind.EquipmentBag_Def:
                mode = EProductType.EquipExpand;
                break;
            case E_BagKind.EquipmentBag_Atk:
                mode = EProductType.WeaponExpand;
                break;
            case E_BagKind.OtherItemBag:
                mode = EProductType.ItemExpand;
                break;
        }

        // After a successful purchase the bag's counter is redrawn so the new slot count
        // shows. The second callback is null, so a cancelled or failed purchase does nothing more
        // here.
        UI_Store.BuyProduct(mode, () => {
            UI_MemberCountTextUpdate();
        },null);
        return;
    }

    /// <summary>
    /// 過濾條件.
    /// </summary>
    void FilterCard(List<ushort> FilterList)
    {
        // A list holding only SellMaxCount works as a show-everything marker: each bag is rebuilt
        // as a full copy of its GData collection. Any other list goes to the membership filter
        // below, including {SellMaxCount, 2}, which keeps only keys equal to SellMaxCount or 2. An
        // empty list also goes there and matches nothing, leaving the bag empty.
        if ((FilterList.Count == 1) && (FilterList[0] == SellMaxCount))
        {
            switch (mBagKind)
            {
                case E_BagKind.CharacterBag:
                    // Each rebuild clears before copying, so entries from a previous filter never
                    // carry over into the new list.
                    mCharacterBag.Clear();
                    foreach (var item in GData.PlayerCharacterBag)
                    {
                        mCharacterBag.Add(item);
                    }
                    break;
                case E_BagKind.EquipmentBag_Atk:
                    mEquipWeaponBag.Clear();
                    foreach (var item in GData.PlayerWeaponBag)
                    {
                        mEquipWeaponBag.Add(item);
                    }
                    //神之門特別處理
                    if (GData.mIsInFirstTime == true)
                    {
                        // In first-time mode, while step 210 or 211 is active, the full weapon
                        // copy just made is replaced. Only weapons whose EquipmentID is 31104
                        // remain. Both branches do the same thing, so which step matched makes no
                        // difference.
                        if (UI_NoviceTeaching.CheckFirstTimeTeachStep(210, -1) > 0)
                        {
                            mEquipWeaponBag.Clear();
                            foreach (var item in GData.PlayerWeaponBag)
                            {
                                if ((ushort)item.EquipmentID == 31104)
                                {
                                    mEquipWeaponBag.Add(item);
                                }
                            }
                        }
                        else if (UI_NoviceTeaching.CheckFirstTimeTeachStep(211, -1) > 0)
                        {
                            mEquipWeaponBag.Clear();
                            foreach (var item in GData.PlayerWeaponBag)
                            {
                                if ((ushort)item.EquipmentID == 31104)
                                {
                                    mEquipWeaponBag.Add(item);
                                }
                            }
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Def:
                    mEquipDefBag.Clear();
                    foreach (var item in GData.PlayerEquipmentBag)
                    {
                        mEquipDefBag.Add(item);
                    }
                    break;
                case E_BagKind.OtherItemBag:
                    mOtherBag.Clear();
                    foreach (var item in GData.PlayerItemBag)
                    {
                        mOtherBag.Add(item);
                    }
                    break;
            }
        }
        else
        {
            // Each kind tests a different key against FilterList: occuType for characters,
            // WeaponKind_L for weapons, armorKind for armor and KindItem for other items. The
            // casts bring each key to ushort so Contains can compare it with the list entries.
            switch (mBagKind)
            {
                case E_BagKind.CharacterBag:
                    mCharacterBag.Clear();
                    foreach (var itemCard in GData.PlayerCharacterBag)
                    {
                        // Example: FilterList {1, 3} keeps only cards whose occuType converts to 1
                        // or 3. Duplicate entries change nothing, since Contains only tests
                        // presence.
                        if (FilterList.Contains((ushort)((byte)itemCard.BattleData().occuType)))
                        {
                            mCharacterBag.Add(itemCard);
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Atk:
                    mEquipWeaponBag.Clear();
                    foreach (var itemCard in GData.PlayerWeaponBag)
                    {
                        if (FilterList.Contains((ushort)(itemCard.WeaponData.WeaponKind_L)))
                        {
                            mEquipWeaponBag.Add(itemCard);
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Def:
                    mEquipDefBag.Clear();
                    foreach (var itemCard in GData.PlayerEquipmentBag)
                    {
                        if (FilterList.Contains((ushort)((byte)itemCard.ArmorData.armorKind)))
                        {
                            mEquipDefBag.Add(itemCard);
                        }
                    }
                    break;
                case E_BagKind.OtherItemBag:
                    mOtherBag.Clear();
                    foreach (var itemCard in GData.PlayerItemBag)
                    {
                        if (FilterList.Contains(itemCard.KindItem))
                        {
                            mOtherBag.Add(itemCard);
                        }
                    }
                    break;
            }
        }
        //特殊處理2015/03/06
        SpecialFix();
    }

    /// <summary>
    /// 過濾條件.
    /// </summary>
    void FilterCard_New(List<List<ushort>> FilterList)
    {
      // FilterList holds criteria groups by position. Group 0 is the primary key set. For
      // characters, groups 1, 2 and 3 hold the birthplace, illustrator and voice selections. An
      // empty outer list shows everything, like the SellMaxCount marker in FilterCard.
      if (FilterList.Count == 0)
      {        
             switch (mBagKind)
            {
                case E_BagKind.CharacterBag:
                    mCharacterBag.Clear();
                    foreach (var item in GData.PlayerCharacterBag)
                    {
                        mCharacterBag.Add(item);
                    }
                    break;
                case E_BagKind.EquipmentBag_Atk:
                    mEquipWeaponBag.Clear();
                    foreach (var item in GData.PlayerWeaponBag)
                    {
                        mEquipWeaponBag.Add(item);
                    }
                    //神之門特別處理
                    if (GData.mIsInFirstTime == true && (UI_NoviceTeaching.CheckFirstTimeTeachStep(210, -1) > 0 || UI_NoviceTeaching.CheckFirstTimeTeachStep(211, -1) > 0))
                    {
                        // This is the same tutorial narrowing as in FilterCard, with both steps
                        // joined in one condition. In first-time mode, with step 210 or 211
                        // active, only weapons with EquipmentID 31104 are kept.
                        mEquipWeaponBag.Clear();
                        foreach (var item in GData.PlayerWeaponBag)
                        {
                            if ((ushort)item.EquipmentID == 31104)
                            {
                                mEquipWeaponBag.Add(item);
                            }
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Def:
                    mEquipDefBag.Clear();
                    foreach (var item in GData.PlayerEquipmentBag)
                    {
                        mEquipDefBag.Add(item);
                    }
                    break;
                case E_BagKind.OtherItemBag:
                    mOtherBag.Clear();
                    foreach (var item in GData.PlayerItemBag)
                    {
                        mOtherBag.Add(item);
                    }
                    break;
            }
        }
        else
        {
            switch (mBagKind)
            {
                case E_BagKind.CharacterBag:
                    mCharacterBag.Clear();          
                    // mCharacterBag is filled only when i is 0, and later groups only remove
                    // entries. Values within a group are therefore alternatives, while a card must
                    // pass every non-skipped group. Groups beyond index 3 are looped over but have
                    // no effect.
                    for(int i = 0;i < FilterList.Count;i++)
                    {
                        
                        if (i == 0)
                        {                          
                            // An empty group 0 starts from every character, and the later groups
                            // then trim that set.
                            if (FilterList[i].Count == 0)
                            {
                                foreach (var itemCard in GData.PlayerCharacterBag)
                                {
                                   mCharacterBag.Add(itemCard);                              
                                }
                            }
                            else
                            {
                               List<ushort> _AttributeList = new List<ushort>();
                               List<ushort> _RarityList = new List<ushort>();
                               List<ushort> _WeaponType = new List<ushort>();
                               // Group 0 values are split by range: 0 to 10 are attributes, 11 to
                               // 20 are rarities stored minus DetailsLenth, and anything above 20
                               // is a weapon type stored minus 20. Example: {3, 15, 23} gives
                               // attribute 3, rarity 15 minus DetailsLenth and weapon type 3.
                               for (int firstIndex = 0; firstIndex < FilterList[i].Count; firstIndex++)
                               {
                                 if (FilterList[i][firstIndex] <= 10)
                                 {
                                    _AttributeList.Add(FilterList[i][firstIndex]);
                                 }
                                 else if (FilterList[i][firstIndex] <= 20)
                                 {
                                    _RarityList.Add((ushort)(FilterList[i][firstIndex] - DetailsLenth));
                                 }                             
                                 else
                                 {
                                    _WeaponType.Add((ushort)((FilterList[i][firstIndex] - 20)));
                                 }
                               }

                              // A card must pass all three criteria, but an empty criterion list
                              // accepts every card, so {3} alone filters by attribute only. The
                              // weapon-type test divides wpType by DetailsLenth before looking it
                              // up.
                              foreach (var itemCard in GData.PlayerCharacterBag)
                              {
                                            //属性条件
                                            if (_AttributeList.Contains((ushort)((byte)itemCard.BattleData().occuType)) || _AttributeList.Count <= 0)
                                            {
                                                //稀有度条件
                                                if (_RarityList.Contains((ushort)((byte)itemCard.BattleData().rareVal)) || _RarityList.Count <= 0)
                                                {
                                                    if (_WeaponType.Contains((ushort)((byte)itemCard.BattleData().wpType / DetailsLenth)) || _WeaponType.Count <= 0)
                                                    {
                                                        mCharacterBag.Add(itemCard);
                                                    }
                                                }
                                            }
                              }    
                            }
                        }
                       
                        //出生地篩選
                        if (i == 1 && FilterList[i].Count != 0 && FilterList[i].Count != GData.mBirthPlaceList.Count)
                        {
                            // This pass is skipped when the birthplace group is empty or its count
                            // equals GData.mBirthPlaceList.Count, so selecting everything means no
                            // filtering. Cards whose collect info has npcId 0 always stay.
                            // Removals are gathered first and applied after the scan, so
                            // mCharacterBag is not shrunk while it is being indexed.
                            List<TCharacterData> listRemove = new List<TCharacterData>();
                            for (int j = 0; j < mCharacterBag.Count; j++)
                            {
                                TCardCollectInfo cardCollectInfo = GFunction.GetCardCollectInfo((ushort)mCharacterBag[j].BattleData().npcID);
                                if (cardCollectInfo.npcId != 0 && !FilterList[i].Contains(cardCollectInfo.birth))
                                {
                                    listRemove.Add(mCharacterBag[j]);
                                }
                            }
                            for (int j = 0; j < listRemove.Count; j++)
                            {
                                mCharacterBag.Remove(listRemove[j]);
                            }
                        }

                        //画师篩選
                        if (i == 2 && FilterList[i].Count != 0 && FilterList[i].Count != GData.mIllustratorList.Count)
                        {
                            List<TCharacterData> listRemove = new List<TCharacterData>();
                            List<string> illustratorList = new List<string>();

                            //取得需要的list
                            for (int j = 0; j < FilterList[i].Count; j++)
                            {
                                // Group 2 holds positions in GData.mIllustratorList, which are
                                // turned into names here. Each value must be a valid index into
                                // that list, or the List indexer throws.
                                illustratorList.Add(GData.mIllustratorList[FilterList[i][j]]);
                            }

                            //檢查篩選
                            for (int j = 0; j < mCharacterBag.Count; j++)
                            {
                                // A card is dropped when its illustName is not among the selected
                                // names. As with birthplace, an empty or full selection skips this
                                // pass.
                                if (!illustratorList.Contains((string)mCharacterBag[j].StringData().illustName))
                                {
                                    listRemove.Add(mCharacterBag[j]);
                                }

                            }
                            //移除不需要的
                            for (int j = 0; j < listRemove.Count; j++)
                            {
                                mCharacterBag.Remove(listRemove[j]);
                            }
                        }
                        //声优篩選
                        if (i == 3 && FilterList[i].Count != 0 && FilterList[i].Count != GData.mVocalList.Count)
                        {
                            List<TCharacterData> listRemove = new List<TCharacterData>();
                            List<string> vocalList = new List<string>();

                            //取得需要的list
                            for (int j = 0; j < FilterList[i].Count; j++)
                            {
                                // Voice filtering mirrors the illustrator pass: positions in
                                // GData.mVocalList become names, which are matched against each
                                // card's vocalName.
                                vocalList.Add(GData.mVocalList[FilterList[i][j]]);
                            }

                            //檢查篩選
                            for (int j = 0; j < mCharacterBag.Count; j++)
                            {
                                if (!vocalList.Contains((string)mCharacterBag[j].StringData().vocalName))
                                {
                                    listRemove.Add(mCharacterBag[j]);
                                }

                            }
                            //移除不需要的
                            for (int j = 0; j < listRemove.Count; j++)
                            {
                                mCharacterBag.Remove(listRemove[j]);
                            }
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Atk:
                    mEquipWeaponBag.Clear();
                    // For weapons, armor and other items only group 0 is read. Any further groups
                    // are looped over but ignored.
                    for (int i = 0; i < FilterList.Count; i++)
                    {
                        if (i == 0)
                        {
                            // An empty group 0 copies every weapon; otherwise a weapon's
                            // WeaponKind_L must appear in the group.
                            if (FilterList[i].Count == 0)
                            {
                                foreach (var itemCard in GData.PlayerWeaponBag)
                                {
                                    mEquipWeaponBag.Add(itemCard);
                                }
                            }
                            else
                            {
                                foreach (var itemCard in GData.PlayerWeaponBag)
                                {
                                        if(FilterList[i].Contains((ushort)(itemCard.WeaponData.WeaponKind_L)))
                                        {
                                            mEquipWeaponBag.Add(itemCard);
                                        }
                                }

                            }
                        }
                    }
                    

                    //神之門特別處理
                    if (GData.mIsInFirstTime == true)
                    {
                        // This runs after the filter, so during step 210 or 211 of first-time mode
                        // the chosen filter is overridden. Only weapons with EquipmentID 31104
                        // remain.
                        if (UI_NoviceTeaching.CheckFirstTimeTeachStep(210, -1) > 0)
                        {
                            mEquipWeaponBag.Clear();
                            foreach (var item in GData.PlayerWeaponBag)
                            {
                                if ((ushort)item.EquipmentID == 31104)
                                {
                                    mEquipWeaponBag.Add(item);
                                }
                            }
                        }
                        else if (UI_NoviceTeaching.CheckFirstTimeTeachStep(211, -1) > 0)
                        {
                            mEquipWeaponBag.Clear();
                            foreach (var item in GData.PlayerWeaponBag)
                            {
                                if ((ushort)item.EquipmentID == 31104)
                                {
                                    mEquipWeaponBag.Add(item);
                                }
                            }
                        }
                    }
                    break;
                case E_BagKind.EquipmentBag_Def:
                    mEquipDefBag.Clear();
                    for (int i = 0; i < FilterList.Count; i++)
                    {
                        if (i == 0)
                        {
                            if (FilterList[i].Count == 0)
                            {
                                foreach (var itemCard in GData.PlayerEquipmentBag)
                                {
                                    mEquipDefBag.Add(itemCard);
                                }
                            }
                            else
                            {
                                foreach (var itemCard in GData.PlayerEquipmentBag)
                                {
                                    // The armorKind value goes through byte to ushort, as in
                                    // FilterCard, so it matches the group's entries.
                                    if (FilterList[i].Contains((ushort)((byte)itemCard.ArmorData.armorKind)))
                                    {
                                        mEquipDefBag.Add(itemCard);
                                    }
                                }          
                            }
                        }
                    }
                         
                    break;
                case E_BagKind.OtherItemBag:
                    mOtherBag.Clear();
                    for (int i = 0; i < FilterList.Count; i++)
                    {
                        if (i == 0)
                        {
                            if (FilterList[i].Count == 0)
                            {
                                foreach (var itemCard in GData.PlayerItemBag)
                                {
                                    mOtherBag.Add(itemCard);
                                }
                            }
                            else
                            {
                                foreach (var itemCard in GData.PlayerItemBag)
                                {
                                    // KindItem is compared directly, with no cast, against the
                                    // group's ushort values.
                                    if (FilterList[i].Contains(itemCard.KindItem))
                                    {
                                        mOtherBag.Add(itemCard);
                                    }
                                }
                                
                            }
                        }
                    }
               
                    break;
            }
        }
        //特殊處理2015/03/06
        SpecialFix();
    }
}
