/*
 * Sets up each mode of the bag panel. Each Do_ method records the bag state and sort page for its
 * purpose, opens the matching top tabs, and then fills the list. The list comes either from the
 * settings saved for that sort page (OpenBagOnLast_New) or from a filter built on the spot
 * (OpenBagChooseFilter_New or OpenBagChooseFilter). Most paths end in BagCreat, which builds the
 * boxes, filters and sorts the cards, and refreshes the counts. mBagSortPage must be set before
 * OpenBagOnLast_New runs, because that method reads its saved data by page.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Bag2 : UISingleton<UI_Bag2>
{
    //WAO選擇面板(牽扯儲存 並跳轉到戰鬥角色不能狀態 加以保護)
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_NomalBag_WAO(E_BagKind bagKind = E_BagKind.EquipmentBag_Atk)
    {
        // The number of tabs depends on the kind: Atk opens three, Def two, and Character or Other
        // one. A kind outside these opens no tab but still reaches OpenNomalBag.
        switch (bagKind)
        {
            case E_BagKind.CharacterBag:
                TopPageS_OpenMultiple(ConstTopPage.CharacterBag);
                break;
            case E_BagKind.EquipmentBag_Def:
                TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Def, ConstTopPage.EquipmentBag_Atk);
                break;
            case E_BagKind.EquipmentBag_Atk:
                TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk, ConstTopPage.EquipmentBag_Def, ConstTopPage.OtherItemBag);
                break;
            case E_BagKind.OtherItemBag:
                TopPageS_OpenMultiple(ConstTopPage.OtherItemBag);
                break;
            default:
                break;
        }

        // Sets the state to Normal and picks the per-kind sort page, so the bag reopens with
        // whatever filter and sort were last saved for that page.
        OpenNomalBag(bagKind);
    }

    //SelectArmorBag//戰鬥角色
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SelectArmorBag()
    {
        // Any armor picked earlier is dropped by replacing the saved record with a fresh
        // TArmorData(true) before the choose list opens.
        Get_SaveArmorData = new TArmorData(true);
        mBagState = E_BagState.WAO_BattleChoose;
        mBagSortPage = ESortPage.Bag_Armor_Designation;
        TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Def);
        // Builds a one-group filter with sort kind 1 whose only value is the port armor kind, so
        // the list shows just that armor kind.
        TSortFilterDataSave TempDataSave = new TSortFilterDataSave(1);
        TempDataSave.SortKind = 1;
        TempDataSave.FilterData[0].Add((ushort)mPort_ArmorKind);
        // Passing true makes the sort kind and SortHS of TempDataSave replace the current ones,
        // not only the filter.
        OpenBagChooseFilter_New(E_BagKind.EquipmentBag_Def, mBagSortPage, TempDataSave, true);
    }

    //SelectArmorWeapon//戰鬥角色
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SelectWeaponBag()
    {
        Get_SaveWeaponData = new TWeaponData(true);
        TBattleCharData tempBC = mPort_Character.BattleData();
        // Integer division keeps the tens digit. For example, a wpType that converts to 23 gives
        // weaponKind 2, which then becomes the only filter value.
        byte weaponKind = (byte)((byte)tempBC.wpType / 10);
        mBagState = E_BagState.WAO_BattleChoose;
        mBagSortPage = ESortPage.Bag_Weapon_Designation;
        TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk);
        TSortFilterDataSave TempDataSave = new TSortFilterDataSave(1);
        TempDataSave.SortKind = 1;
        TempDataSave.FilterData[0].Add((ushort)weaponKind);
        OpenBagChooseFilter_New(E_BagKind.EquipmentBag_Atk, mBagSortPage, TempDataSave, true);
    }

    // 戰鬥角色 Item 選擇WAO
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SelectBattleItemBag()
    {
        mBagState = E_BagState.WAO_BattleChoose;
        mBagSortPage = ESortPage.Bag_Other_Designation;
        TopPageS_OpenMultiple(ConstTopPage.OtherItemBag);
        TSortFilterDataSave TempDataSave = new TSortFilterDataSave(1);
        TempDataSave.SortKind = 1;
        // The filter value here is the fixed 1, not taken from the character.
        TempDataSave.FilterData[0].Add(1);
        OpenBagChooseFilter_New(E_BagKind.OtherItemBag, mBagSortPage, TempDataSave, true);
    }

    //急速
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SpeedWearBag()
    {
        mBagState = E_BagState.SpeedWear;
        mBagSortPage = ESortPage.Bag_Weapon_Designation;
        // Both weapon and armor tabs are opened, but the list below is built for the Atk bag
        // filtered by the character's weapon kind.
        TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk, ConstTopPage.EquipmentBag_Def);

        TBattleCharData tempBC = mPort_Character.BattleData();
        byte weaponKind = (byte)((byte)tempBC.wpType / 10);
        TSortFilterDataSave TempDataSave = new TSortFilterDataSave(1);
        TempDataSave.SortKind = 1;
        TempDataSave.FilterData[0].Add((ushort)weaponKind);

        OpenBagChooseFilter_New(E_BagKind.EquipmentBag_Atk, mBagSortPage, TempDataSave, true);
        // The speed-wear info panel opens only after BagCreat has filled the list.
        Info_SpeedWear_Open();
    }

    //Strengthen Open
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_Strengthen_Character1()
    {
        mBagSortPage = ESortPage.Bag_Character_Strengthen1;
        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);
        // mBagState is not changed here, so it keeps the value left by the previous mode.
        OpenBagOnLast_New(E_BagKind.CharacterBag);
    }
    //Select Open
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_Strengthen_Character2()
    {
        mBagSortPage = ESortPage.Bag_Character_Strengthen2;
        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);

        OpenBagOnLast_New(E_BagKind.CharacterBag);
        // The select-count panel opens after the list is built, as in the speed-wear mode.
        Info_SelectCount_Open();
    }

    //Evolution
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_Evolution()
    {
        mBagSortPage = ESortPage.Bag_Character_Evolution;

        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);

        mBagState = E_BagState.Evolution;

        mBagKind = E_BagKind.CharacterBag;

        OpenBagOnLast_New(E_BagKind.CharacterBag);
    }

    //Sell Character Open
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SellCharacter()
    {
        mBagSortPage = ESortPage.Bag_Character_Designation;

        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);

        // Earlier selections are cleared so a sale starts with nothing chosen.
        mSelectIndex.Clear();

        mBagState = E_BagState.Sell;

        mBagKind = E_BagKind.CharacterBag;

        // The filter comes from FilterCardOne(SellMaxCount). Sort kind 0 is applied unless it
        // happens to equal SellMaxCount.
        OpenBagChooseFilter(E_BagKind.CharacterBag, FilterCardOne(SellMaxCount), 0);
    }

    //Sell WAO Open
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_SellWAO()
    {
        mBagSortPage = ESortPage.Bag_Weapon_Designation_Filter;

        // Both selection lists are cleared and the state set, but this mode only opens tabs and
        // does not build the list itself.
        mSelectIndex.Clear();

        mSelectIndex_Count.Clear();

        mBagState = E_BagState.Sell;

        mBagKind = E_BagKind.EquipmentBag_Atk;

        TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk, ConstTopPage.EquipmentBag_Def, ConstTopPage.OtherItemBag);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_EqSelectWA()        // WAO 選擇背包開啟
    {
        // Only the Atk kind takes the weapon branch. Any other current kind, including
        // CharacterBag, gets the armor sort page with Def as the first tab.
        if (mBagKind == E_BagKind.EquipmentBag_Atk)
        {
            mBagSortPage = ESortPage.Bag_Weapon_Designation_Filter;
            TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk, ConstTopPage.EquipmentBag_Def);
        }
        else
        {
            mBagSortPage = ESortPage.Bag_Armor_Designation_Filter;
            TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Def, ConstTopPage.EquipmentBag_Atk);
        }
    }

    //WeaponRecast Open
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_WpRecastA()
    {
        mBagSortPage = ESortPage.Bag_Weapon_Designation_Filter;
        TopPageS_OpenMultiple(ConstTopPage.EquipmentBag_Atk);

        // Uses whatever mBagKind is current and a fresh TSortFilterDataSave(1) with no values
        // added, so no kind restriction is applied here.
        OpenBagChooseFilter_New(mBagKind, mBagSortPage, new TSortFilterDataSave(1), true);
    }

    //傷藥
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_Infirmary()
    {
        // The saved character record is reset before the list opens for picking.
        Get_SaveCharData = new TCharacterData(true);
        mBagState = E_BagState.Infirmary;

        mBagSortPage = ESortPage.Bag_Character_Infirmary;
        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);
        OpenBagOnLast_New(E_BagKind.CharacterBag);
    }

    //戰鬥角色士氣
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Do_Morale()
    {
        Get_SaveCharData = new TCharacterData(true);
        mBagState = E_BagState.Morale;

        // The tab opens before the sort page is set. This order is harmless because the page is
        // read only inside OpenBagOnLast_New.
        TopPageS_OpenMultiple(ConstTopPage.CharacterBag);
        mBagSortPage = ESortPage.Bag_Character_Nomal;
        OpenBagOnLast_New(E_BagKind.CharacterBag);
    }

    //開啟上次顯示的背包
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenBagOnLast(E_BagKind BagKind)
    {
        // The older opening path uses the static filter and sort per kind. Only CharacterBag fills
        // mCardFilter_new, from the Bag_Character_Nomal saved data. Any unlisted kind falls back
        // to the character filter and a browse height of 0.
        mCheckSavePage = true;
        mBagKind = BagKind;

        switch (BagKind)
        {
            case E_BagKind.OtherItemBag:
                mCardFilter = Static_OtherFilter;
                mCardSort = Static_OtherSort;
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Other);
                break;
            case E_BagKind.CharacterBag:
                mCardFilter_new = UI_FilterSortCommon.GetSortData(ESortPage.Bag_Character_Nomal).FilterData;
                mCardSort = Static_CharacterSort;
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Character);
                break;
            case E_BagKind.EquipmentBag_Atk:
                mCardFilter = Static_EquipWeaponFilter;
                mCardSort = Static_EuiptWeaponSort;
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Weapon);
                break;
            case E_BagKind.EquipmentBag_Def:
                mCardFilter = Static_EquipDefFilter;
                mCardSort = Static_EuiptDefSort;
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Armor);
                break;
            default:
                mCardFilter = Static_ChararcterFilter;
                mCardSort = Static_CharacterSort;
                Box_SetBrowseHeigh(0);
                break;
        }

        OpenBag(BagKind);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenBagOnLast_New(E_BagKind BagKind)
    {
        mBagKind = BagKind;

        // Filter, sort kind and SortHS all come from the page in mBagSortPage. For example,
        // Do_Evolution sets Bag_Character_Evolution first, so the evolution view reopens with that
        // page's saved settings.
        TSortFilterDataSave TempSortDate = UI_FilterSortCommon.GetSortData(mBagSortPage);
        mCardFilter_new = TempSortDate.FilterData;
        mCardSort = TempSortDate.SortKind;
        mCardSort_HS = TempSortDate.SortHS;

        // The browse height follows the bag kind, and an unlisted kind gets 0.
        switch (BagKind)
        {
            case E_BagKind.OtherItemBag:
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Other);
                break;
            case E_BagKind.CharacterBag:
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Character);
                break;
            case E_BagKind.EquipmentBag_Atk:
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Weapon);
                break;
            case E_BagKind.EquipmentBag_Def:
                Box_SetBrowseHeigh(Static_PanelMoveSeat_Armor);
                break;
            default:
                Box_SetBrowseHeigh(0);
                break;
        }

        OpenBag_New(BagKind);
    }


    //BagCreat
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BagCreat()
    {
        // The order matters: boxes exist before filtering, and sorting runs on the already
        // filtered cards.
        Box_CreatPrefabBox();

        FilterCard_New(mCardFilter_new);

        CardSort(mCardSort, mCardSort_HS);

        // Seats and box contents are recomputed only after the start and end objects are reset to
        // -1, so they are not based on the previous list.
        Box_SetStartAndEndObject(-1, -1);    //特殊 要重置一下資料

        Box_SeatUpdateAll();

        Box_UpdateDataAllBox();

        UI_MemberCountTextUpdate();
    }

    //給特定資料過濾器
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenBagChooseFilter(E_BagKind BagKind, List<ushort> FilterChoose, ushort SortKind = 99)
    {
        mBagKind = BagKind;

        mCardFilter = FilterChoose;

        // With the default 99, or any value equal to SellMaxCount, the current mCardSort is kept.
        if (SortKind != SellMaxCount)
        {
            mCardSort = SortKind;
        }

        Box_SetBrowseHeigh(0);
        UI_SortKindTextUpdate();
        BagCreat();
    }

    //給特定資料過濾器
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenBagChooseFilter_New(E_BagKind BagKind, ESortPage SortPageKind, TSortFilterDataSave data, bool SetSortKind = false)
    {
        mBagKind = BagKind;

        mCardFilter_new = data.FilterData;

        // Without true, only the filter is replaced and the current sort kind and SortHS stay as
        // they were.
        if (SetSortKind == true)
        {
            mCardSort = data.SortKind;
            mCardSort_HS = data.SortHS;
        }

        // Chosen-filter views always use browse height 0, unlike the per-kind heights used when
        // opening from saved settings.
        Box_SetBrowseHeigh(0);
        UI_SortKindTextUpdate();
        BagCreat();
    }

    //一般用途 ex 武器 裝飾 道具
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenNomalBag(E_BagKind BagKind)
    {
        mBagState = E_BagState.Normal;

        switch (BagKind)
        {
            case (E_BagKind.CharacterBag):
                mBagSortPage = ESortPage.Bag_Character_Nomal;
                break;
            case (E_BagKind.EquipmentBag_Atk):
                mBagSortPage = ESortPage.Bag_Weapon_Nomal;
                break;
            case (E_BagKind.EquipmentBag_Def):
                mBagSortPage = ESortPage.Bag_Armor_Nomal;
                break;
            case (E_BagKind.OtherItemBag):
                mBagSortPage = ESortPage.Bag_Other_Nomal;
                break;
            // An unlisted kind leaves mBagSortPage unchanged, so OpenBagOnLast_New loads the
            // settings of whatever page was set before.
            default:
                break;
        }

        OpenBagOnLast_New(BagKind);
    }
}
