/*
 * Handles server replies for purchases, store and exchange timers, payments, the roulette and the
 * store's helper list. Each handler reads fields from the PacketData in a fixed order, then
 * updates shared GData, mission progress or singleton UI. Most UI calls first check that the
 * window exists and is visible, so a late reply still updates data without touching a closed
 * window. The purchase reply branches on a product code to decide what changed and which product
 * list to request again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_014(PacketData aMsg)
    {
        byte result;
        ushort result2;
        byte result3;
        byte result4;
        int cardIndex;
        TCharacterData characterDataByIndex;
        TInfirmaryData infirmaryData;
        TBattleCharData tBattleCharData;

        // The status byte and product code are read before any branch. A nonzero status shows a
        // generic message and returns, skipping every update and the product request.
        result = aMsg.Get<byte>();
        result2 = aMsg.Get<ushort>();
        if (result != 0)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15026);
            return;
        }

        // Codes 2 to 5 add one to a bag-expansion counter, while 16 to 18 set one to 20. Codes 7,
        // 8, 10, 14 and 13 report BuyEnergy progress with sub-values 1, 3, 2, 4 and 5. Code 11
        // changes no local state and only reaches the product request and message below.
        switch (result2)
        {
            case 1:
                GStageAdvMgr.mInst.FullRes(0);
                GStageAdvMgr.mInst.FullRes(1);
                GStageAdvMgr.mInst.IsAddRes = true;
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(10013);
                break;
            case 2:
                GData.mPlayerCharBagBuyCount++;
                break;
            case 3:
                GData.mPlayerWeaponBagBuyCount++;
                break;
            case 4:
                GData.mPlayerArmorBagBuyCount++;
                break;
            case 5:
                GData.mPlayerItemBagBuyCount++;
                break;
            case 6:
                // Code 6 carries one extra byte that replaces the friend expansion count outright
                // rather than adding to it.
                GData.mRoleData.mFriendExpandCount = aMsg.Get<byte>();
                if (MonoSingleton<UI_Friend>.IsExist)
                    MonoSingleton<UI_Friend>.Inst.UpdateFriendCount();
                break;
            case 7:
                GMissionMgr.UpdateMissionCond(EMissionCond.BuyEnergy, 1u, 1u);
                break;
            case 8:
                GMissionMgr.UpdateMissionCond(EMissionCond.BuyEnergy, 3u, 1u);
                break;
            case 9:
                // Code 9 carries two bytes that GetCardIndex combines into the infirmary key. The
                // character's life is reset to its battle life value and saved before the
                // infirmary entry is removed. The infirmary UI is refreshed last, so it reads the
                // reduced list.
                result3 = aMsg.Get<byte>();
                result4 = aMsg.Get<byte>();
                cardIndex = GFunction.GetCardIndex(result3, result4);
                infirmaryData = GData.mInfirmaryDataList[cardIndex];
                characterDataByIndex = GFunction.FindCharacterByIndex(infirmaryData.charIdx);
                tBattleCharData = characterDataByIndex.BattleData();
                characterDataByIndex.life = (byte)tBattleCharData.lifeVal;
                GFunction.SetCharacterData(characterDataByIndex);
                GData.mInfirmaryDataList.Remove(cardIndex);
                MonoSingleton<UI_Infirmary>.Inst.ReviceServerData();
                break;
            case 10:
                GMissionMgr.UpdateMissionCond(EMissionCond.BuyEnergy, 2u, 1u);
                break;
            case 11:
                break;
            case 12:
                BattleSys.battleLoseContinue();
                break;
            case 13:
                MonoSingleton<UI_Home>.Inst.OnSendMoraleCountRestoreProtocolResult();
                GMissionMgr.UpdateMissionCond(EMissionCond.BuyEnergy, 5u, 1u);
                break;
            case 14:
                GMissionMgr.UpdateMissionCond(EMissionCond.BuyEnergy, 4u, 1u);
                break;
            case 15:
                UI_PlayerInfomation.changeNameSuccess();
                break;
            case 16:
                GData.mPlayerCharBagBuyCount = 20;
                break;
            case 17:
                GData.mPlayerWeaponBagBuyCount = 20;
                break;
            case 18:
                GData.mPlayerArmorBagBuyCount = 20;
                break;
            case 19:
                GData.mRoleData.mFriendExpandCount = 10;
                if (MonoSingleton<UI_Friend>.IsExist)
                    MonoSingleton<UI_Friend>.Inst.UpdateFriendCount();
                break;
        }

        // For example, code 6 requests product type 6 again, while code 17 falls inside 16 to 19
        // and requests EProductType.All.
        if (result2 < 16 || result2 > 19)
            GFunction.AskProduct((EProductType)result2);
        else
            GFunction.AskProduct(EProductType.All);

        // Codes 12, 13 and 15 already gave their feedback through battle, home or player-info
        // calls, so the shared success message is skipped for them.
        if (result2 == 12 || result2 == 13 || result2 == 15)
            return;

        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15029);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_016(PacketData aMsg)
    {
        // Unlike the purchase reply, success here is status 1. The following ushort is read and
        // dropped only to advance the read position.
        byte result = aMsg.Get<byte>();
        aMsg.Get<ushort>();
        if (result != 1)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15026);
        }
        else
        {
            byte itemCount = aMsg.Get<byte>();
            List<TCommItemData> tCommItemDatas = new List<TCommItemData>();
            for (int num = 0; num < itemCount; num++)
            {
                // Each entry is parsed into a new TCommItemData constructed with true before being
                // added.
                TCommItemData tCommItemData = new TCommItemData(true);
                tCommItemDatas.Add(aMsg.Get<TCommItemData>(tCommItemData));
            }

            string commStr = GFunction.GetCommStr(15029);
            // When the store is visible and flagged over its limit, a second colored string is
            // appended to the success text.
            if (UISingleton<UI_Store>.ExistAndVisible && MonoSingleton<UI_Store>.Inst.mIsOverLimit)
            {
                commStr = string.Concat(commStr, GConst.COLOR_AY[1], GFunction.GetCommStr(15058),
                    X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(9314));
            }

            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(commStr);
        }

        // The store's OnResult runs after both success and failure.
        if (UISingleton<UI_Store>.ExistAndVisible)
            MonoSingleton<UI_Store>.Inst.OnResult();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_017(PacketData aMsg)
    {
        // The layout is a count followed by that many pairs of a 16-bit id and a 32-bit time, each
        // pair passed to UpdateProductSecs. A count of 0 reads nothing more.
        ushort num = aMsg.Get<ushort>();
        for (int i = 0; i < num; i++)
        {
            ushort product_Secs = aMsg.Get<ushort>();
            uint product_SecTime = aMsg.Get<uint>();
            GFunction.UpdateProductSecs(product_Secs, product_SecTime);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_018(PacketData aMsg)
    {
        byte b = aMsg.Get<byte>();
        aMsg.Get<ushort>();
        if (UISingleton<UI_Store>.ExistAndVisible)
            MonoSingleton<UI_Store>.Inst.OnResult();

        // The reason byte offsets the message id, so b = 2 shows message 15037.
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15035 + b);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_019(PacketData aMsg)
    {
        ushort result = aMsg.Get<ushort>();
        for (int num = 0; num < result; num++)
        {
            // This uses the same pair layout as the product timers but feeds the exchange timers
            // instead.
            ushort exchangeSecs = aMsg.Get<ushort>();
            uint exchangeSecTime = aMsg.Get<uint>();
            GFunction.UpdateExchangeSecs(exchangeSecs, exchangeSecTime);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_020(PacketData aMsg)
    {
        // The flag is true only when the byte equals exactly 1. The array always has length seven,
        // and slots past count stay zero.
        GData.mOnDailyReturn = aMsg.Get<byte>() == 1;
        byte count = aMsg.Get<byte>();
        ushort[] array = new ushort[7];
        for (byte result = 0; result < count; result++)
        {
            array[result] = aMsg.Get<ushort>();
        }

        if (UISingleton<UI_Store>.ExistAndVisible)
            MonoSingleton<UI_Store>.Inst.RefreshCrystalList(array);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_021(PacketData aMsg)
    {
        // The leading uint is discarded. A following byte of 1 marks a first charge: the event is
        // sent and bit 5 of playerFlag2 is set.
        aMsg.Get<uint>();
        byte b = aMsg.Get<byte>();
        if (b == 1)
        {
            AppsFlyerUtil.SentFirstChargeEvent();
            GFunction.SetBit0_7(ref GData.mRoleData.playerFlag2, 5, 1);
        }

        if (UISingleton<UI_PayBag>.ExistAndVisible)
        {
            // The purchase is recorded before the pay-bag window is destroyed.
            GData.mIsBuyPayBag = true;
            UISingleton<UI_PayBag>.CloseAndDestroy();
        }

        if (UISingleton<UI_Home>.ExistAndVisible)
            MonoSingleton<UI_Home>.Inst.UpdatePayBagUI(GFunction.ChkIsPayBagStart());

        if (UISingleton<UI_Store>.ExistAndVisible)
            MonoSingleton<UI_Store>.Inst.AskBonus();

        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15029, CloseLvPay);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_022(PacketData aMsg)
    {
        ushort result = aMsg.Get<ushort>();
        byte result2 = aMsg.Get<byte>();
        uint result3 = aMsg.Get<uint>();
        // A second field of 0 sets index 4 of playerFlag2 through SetFlagAtIdx.
        if (result2 == 0)
            GData.mRoleData.playerFlag2 = GFunction.SetFlagAtIdx(GData.mRoleData.playerFlag2, 4, true);

        // The item list is a count followed by groupId and itemId byte pairs.
        byte result4 = aMsg.Get<byte>();
        List<TRotaryItemInfo> list = new List<TRotaryItemInfo>();
        for (int num = 0; num < result4; num++)
        {
            TRotaryItemInfo item = default(TRotaryItemInfo);
            item.groupId = aMsg.Get<byte>();
            item.itemId = aMsg.Get<byte>();
            list.Add(item);
        }

        // With the roulette window visible, results go straight to it. Otherwise the state is
        // stored through the static SetState before page Ch36_3 is opened with its show and
        // destroy callbacks.
        if (UISingleton<UI_RotaryTable>.ExistAndVisible)
        {
            MonoSingleton<UI_RotaryTable>.Inst.OnSendEnterRotaryProtocolResult(result, result2, result3, list);
            return;
        }

        UI_RotaryTable.SetState(result, result2, result3, list);
        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Ch36_3, ShowTurnTable, DestroyTurnTable, string.Empty, true, 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_023(PacketData aMsg)
    {
        byte b = aMsg.Get<byte>();
        // Status 0 is the only one carrying two more bytes and counting Roollet mission progress.
        // Statuses 1 and 2 pass zeros, and any other value does nothing.
        switch (b)
        {
            case 0:
            {
                byte result = aMsg.Get<byte>();
                byte result2 = aMsg.Get<byte>();
                if (UISingleton<UI_RotaryTable>.ExistAndVisible)
                    MonoSingleton<UI_RotaryTable>.Inst.OnSendRolletStartProtocolResult(b, result, result2);
                GMissionMgr.UpdateMissionCond(EMissionCond.Roollet, 0u, 1u);
                break;
            }
            case 1:
            case 2:
                if (UISingleton<UI_RotaryTable>.ExistAndVisible)
                    MonoSingleton<UI_RotaryTable>.Inst.OnSendRolletStartProtocolResult(b, 0, 0);
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_024(PacketData aMsg)
    {
        byte result = aMsg.Get<byte>();
        // Status 0 carries an item list. Statuses 1 and 2 pass null in place of the list, and
        // other values are ignored.
        switch (result)
        {
            case 0:
            {
                byte count = aMsg.Get<byte>();
                List<TRotaryItemInfo> list = new List<TRotaryItemInfo>();
                for (int num = 0; num < count; num++)
                {
                    TRotaryItemInfo item = default(TRotaryItemInfo);
                    item.groupId = aMsg.Get<byte>();
                    item.itemId = aMsg.Get<byte>();
                    list.Add(item);
                }

                if (UISingleton<UI_RotaryTable>.ExistAndVisible)
                    MonoSingleton<UI_RotaryTable>.Inst.OnSendChangeRotaryProtocolResult(result, list);
                break;
            }
            case 1:
            case 2:
                if (UISingleton<UI_RotaryTable>.ExistAndVisible)
                    MonoSingleton<UI_RotaryTable>.Inst.OnSendChangeRotaryProtocolResult(result, null);
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NetMsg_014_030(PacketData aMsg)
    {
        ushort num = aMsg.Get<ushort>();
        // The list is cleared first, so each reply replaces its contents instead of appending. A
        // count of 0 leaves it empty.
        GData.mL2DHelperInStoreList.Clear();
        for (int i = 0; i < num; i++)
        {
            GData.mL2DHelperInStoreList.Add(aMsg.Get<ushort>());
        }
    }
}
