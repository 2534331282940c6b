/*
 * Handles claiming mail attachments and deleting mail for the mail screen. Before it claims one
 * package, it compares the item kind, or a lucky bag's contents, with the free room in the
 * character, weapon and equipment bags, and stops with a message if there is no room. Otherwise it
 * stores the claimed item in mPackageReceivingList, sends the package's idx and serialNum, and
 * waits for the server. OnSendGetSelectedPackageProtocolResult then reads that list and
 * GData.LuckyBagPrizeCache to choose which result screens to show, and refreshes the views.
 * Deletion sends the selected mails and stores how many were sent, so that CheckDeleteMailCount
 * can compare a later count with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Mail : UISingleton<UI_Mail>
{
    private void SendGetOnePackageProtocol(int index)
    {
        // index must be a valid position in mPackageList.
        PackageMail packageMail = this.mPackageList[index];
        byte itemKind = packageMail.commonData.itemKind;
        // Each case checks only the bag the item would go into. Kinds 6 and 7, and any kind not
        // listed, go straight to sending.
        switch (itemKind)
        {
            case 5:
                // Free room is max minus current count, and zero or less means the character bag
                // is full. For example, max 50 and count 50 gives 0, so the message shows and
                // nothing is sent.
                if (GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count <= 0)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60003), null, new int[0]);
                    return;
                }
                break;
            case 6:
            case 7:
                break;
            case 8:
            {
                // The lucky bag id is the item's first parameter, converted to ushort. The table
                // entry it selects describes what the bag may hold.
                TLuckyBagData tLuckyBagData = GFunction.GetLuckyBagData(Convert.ToUInt16(packageMail.commonData.itemPraAy[0]));
                // For type 0 it only matters whether a bag is needed at all, so one free slot
                // passes. For type 1 each content slot is counted, so the free room must cover
                // every item of that kind.
                if (tLuckyBagData.luckyBagType == 0)
                {
                    bool flag = false;
                    bool flag2 = false;
                    bool flag3 = false;
                    // All ten content slots are scanned, and kind 0 is skipped. Kind 14 is checked
                    // against the weapon bag, 15 against the equipment bag and 5 against the
                    // character bag.
                    for (int i = 0; i < 10; i++)
                    {
                        byte kind = tLuckyBagData.luckyBagContentAy[i].itemKind;
                        if (kind > 0)
                        {
                            if (kind == 14)
                            {
                                flag2 = true;
                            }
                            else if (kind == 15)
                            {
                                flag3 = true;
                            }
                            else if (kind == 5)
                            {
                                flag = true;
                            }
                        }
                    }
                    // The checks run in the order character, weapon, equipment, and only the first
                    // full bag is reported.
                    if (flag && GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count <= 0)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60003), null, new int[0]);
                        return;
                    }
                    if (flag2 && GData.PlayerWeaponBagCountMax - GData.PlayerWeaponBag.Count <= 0)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60004), null, new int[0]);
                        return;
                    }
                    if (flag3 && GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count <= 0)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60005), null, new int[0]);
                        return;
                    }
                }
                else if (tLuckyBagData.luckyBagType == 1)
                {
                    int num = 0;
                    int num2 = 0;
                    int num3 = 0;
                    for (int j = 0; j < 10; j++)
                    {
                        byte kind2 = tLuckyBagData.luckyBagContentAy[j].itemKind;
                        if (kind2 > 0)
                        {
                            if (kind2 == 14)
                            {
                                num2++;
                            }
                            else if (kind2 == 15)
                            {
                                num3++;
                            }
                            else if (kind2 == 5)
                            {
                                num++;
                            }
                        }
                    }
                    // A content count equal to the free room passes; only a count above it stops
                    // the claim.
                    if (num > GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60003), null, new int[0]);
                        return;
                    }
                    // Example: two kind-14 entries with one free weapon slot gives 2 > 1, so the
                    // weapon message shows and the claim stops.
                    if (num2 > GData.PlayerWeaponBagCountMax - GData.PlayerWeaponBag.Count)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60004), null, new int[0]);
                        return;
                    }
                    if (num3 > GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count)
                    {
                        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60005), null, new int[0]);
                        return;
                    }
                }
                break;
            }
            case 14:
                if (GData.PlayerWeaponBagCountMax - GData.PlayerWeaponBag.Count <= 0)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60004), null, new int[0]);
                    return;
                }
                break;
            case 15:
                if (GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count <= 0)
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60005), null, new int[0]);
                    return;
                }
                break;
        }
        // The receiving list is reset to hold only this item, so the result handler takes its
        // single-item path.
        this.mPackageReceivingList.Clear();
        this.mPackageReceivingList.Add(packageMail.commonData.Clone());
        PacketData packetData = new PacketData();
        // Packet layout is a count byte of 1, then idx as one byte and serialNum as a uint, the
        // same per-mail layout as the delete request. Convert.ToByte throws OverflowException if
        // idx is above 255.
        packetData.Push<byte>(Convert.ToByte(1), false);
        packetData.Push<byte>(Convert.ToByte(packageMail.idx), false);
        packetData.Push<uint>(Convert.ToUInt32(packageMail.serialNum), false);
        // The lucky bag cache is emptied before sending, so entries from an earlier open are gone
        // before the reply arrives.
        GData.ClearLuckyBagCache();
        // Message 12/3 is sent, the socket is told to wait for the matching reply with the same
        // packet, and a coroutine waits for the server response.
        packetData.SendMsg(12, 3, false);
        GData.mSODSocket.StartWaitServer(12, 3, packetData, null);
        CoroutineManager.StartCoroutineEx(this.WaitForServerResponse(null), false);
    }

    /// <summary>
    /// praAy is not read. The lucky bag screen shows whatever UI_LuckyBag.AddData has already
    /// added, and only when the mail skip setting is off.
    /// </summary>
    private void OnOpenLuckyBag(int[] praAy)
    {
        if (!UI_SystemSetting.MailSkipFlag)
        {
            MonoSingleton<UI_LuckyBag>.Inst.Show(true);
        }
    }

    private void OpenMeet(params int[] unUsed)
    {
        // The whole receiving list goes to the meet screen with no end callback. This is the path
        // when no claimed item has kind 8 or 19.
        MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.Mail, null, this.mPackageReceivingList);
    }

    private void CheckMeet(params int[] unUsed)
    {
        // Kind 8 entries are left out of the meet screen, and OnMeetEnd is passed so that the
        // lucky bag screen follows when the meet screen ends.
        List<TCommItemData> list = new List<TCommItemData>();
        for (int i = 0; i < this.mPackageReceivingList.Count; i++)
        {
            TCommItemData tCommItemData = this.mPackageReceivingList[i];
            if (tCommItemData.itemKind != 8)
            {
                list.Add(this.mPackageReceivingList[i]);
            }
        }
        MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.Mail, new Action(this.OnMeetEnd), list);
    }

    private void OnMeetEnd()
    {
        this.OnOpenLuckyBag(new int[0]);
    }

    /// <summary>
    /// res is not read. More than one received item leads to a count message and then a meet
    /// screen. Exactly one item picks a result screen by kind. An empty list goes straight to the
    /// refresh steps.
    /// </summary>
    public void OnSendGetSelectedPackageProtocolResult(int res)
    {
        if (this.mPackageReceivingList.Count > 1)
        {
            // flag records whether any claimed item has kind 8 or 19, the kinds whose prizes are
            // read from GData.LuckyBagPrizeCache.
            bool flag = false;
            // Old lucky bag data is cleared here even if no prizes are added afterwards.
            UI_LuckyBag.ResetData();
            for (int i = 0; i < this.mPackageReceivingList.Count; i++)
            {
                TCommItemData tCommItemData = this.mPackageReceivingList[i];
                if (tCommItemData.itemKind == 8 || tCommItemData.itemKind == 19)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                // For a cache entry of kind 1, the bag type decides the display: type 0 adds only
                // the first prize, and other types add the whole prize array with the bag's
                // picture id. Kind 2 adds its first prize, and other kinds are skipped.
                for (int k = 0; k < GData.LuckyBagPrizeCache.Count; k++)
                {
                    TLuckyBagOpenData luckyBagOpenData = GData.LuckyBagPrizeCache[k];
                    byte kind = luckyBagOpenData.kind;
                    if (kind == 1)
                    {
                        TLuckyBagData tLuckyBagData = GFunction.GetLuckyBagData(luckyBagOpenData.luckyBagId);
                        if (tLuckyBagData.luckyBagType == 0)
                        {
                            UI_LuckyBag.AddData(luckyBagOpenData.luckyBagPrizeAy[0]);
                        }
                        else
                        {
                            UI_LuckyBag.AddData(luckyBagOpenData.luckyBagPrizeAy, (int)tLuckyBagData.luckyBagPicId);
                        }
                    }
                    else if (kind == 2)
                    {
                        UI_LuckyBag.AddData(luckyBagOpenData.luckyBagPrizeAy[0]);
                    }
                }
                // The message shows the number of claimed items. Its button runs CheckMeet, which
                // opens the meet screen and then the lucky bag screen.
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60006), this.mPackageReceivingList.Count), new UI_MsgBox.MsgBoxEvt(this.CheckMeet), new int[0]);
            }
            else
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(60006), this.mPackageReceivingList.Count), new UI_MsgBox.MsgBoxEvt(this.OpenMeet), new int[0]);
            }
        }
        else if (this.mPackageReceivingList.Count == 1)
        {
            TCommItemData tCommItemData2 = this.mPackageReceivingList[0];
            switch (tCommItemData2.itemKind)
            {
                // These kinds get only a message built from the reward name plus a fixed string.
                // Kinds not listed in this switch show nothing.
                case 1:
                case 2:
                case 6:
                case 11:
                case 12:
                case 16:
                case 17:
                case 18:
                case 20:
                case 21:
                case 22:
                case 23:
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetRewardName(this.mPackageReceivingList[0], 0) + GFunction.GetCommStr(60007), null, new int[0]);
                    break;
                // Kinds 5, 14 and 15 appear in the lucky bag screen as the claimed item itself,
                // without reading the prize cache.
                case 5:
                case 14:
                case 15:
                    UI_LuckyBag.ResetData();
                    UI_LuckyBag.AddData(this.mPackageReceivingList[0]);
                    if (!UI_SystemSetting.MailSkipFlag)
                    {
                        MonoSingleton<UI_LuckyBag>.Inst.Show(true);
                    }
                    break;
                case 8:
                case 19:
                    // Only the first cache entry is used; with an empty cache nothing is shown.
                    if (GData.LuckyBagPrizeCache.Count > 0)
                    {
                        UI_LuckyBag.ResetData();
                        TLuckyBagOpenData luckyBagOpenData2 = GData.LuckyBagPrizeCache[0];
                        if (luckyBagOpenData2.kind == 1)
                        {
                            TLuckyBagData tLuckyBagData2 = GFunction.GetLuckyBagData(luckyBagOpenData2.luckyBagId);
                            if (tLuckyBagData2.luckyBagType == 0)
                            {
                                UI_LuckyBag.AddData(luckyBagOpenData2.luckyBagPrizeAy[0]);
                            }
                            else
                            {
                                UI_LuckyBag.AddData(luckyBagOpenData2.luckyBagPrizeAy, (int)tLuckyBagData2.luckyBagPicId);
                            }
                            if (!UI_SystemSetting.MailSkipFlag)
                            {
                                MonoSingleton<UI_LuckyBag>.Inst.Show(true);
                            }
                        }
                        else if (luckyBagOpenData2.kind == 2)
                        {
                            UI_LuckyBag.AddData(luckyBagOpenData2.luckyBagPrizeAy[0]);
                            if (!UI_SystemSetting.MailSkipFlag)
                            {
                                MonoSingleton<UI_LuckyBag>.Inst.Show(true);
                            }
                        }
                    }
                    break;
            }
        }
        // These refresh steps run on every path, including an empty receiving list, and the
        // package selection is reset last.
        this.UpdateTempData();
        this.ResetMailScroll();
        this.ResetPackageScroll();
        this.UpdateSharedInfo();
        this.ResetPackageSelection();
    }

    private void SendDeleteSeletedMailProtocol()
    {
        // The count is stored before sending so that CheckDeleteMailCount can compare it with a
        // count reported later.
        this.mMailDeletingCount = this.mMailSelectionList.Count;
        PacketData packetData = new PacketData();
        // Layout is a count byte followed by an idx byte and a serialNum uint per mail. Each
        // selection entry is an index into mMailList. Convert.ToByte throws OverflowException for
        // more than 255 selections before any entry is pushed.
        packetData.Push<byte>(Convert.ToByte(this.mMailSelectionList.Count), false);
        for (byte b = 0; b < this.mMailSelectionList.Count; b++)
        {
            packetData.Push<byte>(Convert.ToByte(this.mMailList[this.mMailSelectionList[(int)b]].idx), false);
            packetData.Push<uint>(Convert.ToUInt32(this.mMailList[this.mMailSelectionList[(int)b]].serialNum), false);
        }
        // Message 12/13 is sent and awaited in the same way as the claim request.
        packetData.SendMsg(12, 13, false);
        GData.mSODSocket.StartWaitServer(12, 13, packetData, null);
        CoroutineManager.StartCoroutineEx(this.WaitForServerResponse(null), false);
    }

    public bool CheckDeleteMailCount(int count)
    {
        // True only when count equals the number stored by the last delete request.
        return this.mMailDeletingCount == count;
    }
}
