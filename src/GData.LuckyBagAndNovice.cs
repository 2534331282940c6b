/*
 * Four coroutines each load one text asset into a PacketData, clear the matching static GData
 * tables, and decode binary records into structs by reading fields strictly in asset order. After
 * parsing, each one drops its packet and calls UI_Downloading.GoNext so the download screen moves
 * on to its next step. The order of Get calls is the file format: reading one field too many or
 * too few shifts every later field. When an asset has Size 0, the tables are left empty but GoNext
 * still runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GData
{
    /// <summary>
    /// Lucky bag table: an int record count, then per record an id, a type and a picture id,
    /// followed by ten content slots.
    /// </summary>
    public static IEnumerator LoadLuckyBagData()
    {
        PacketData packet = new PacketData();
        // The yield suspends the coroutine until the asset has been loaded into the packet, so
        // reads after this line see the whole payload.
        yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102630));
        // The table is cleared before parsing, so a reload replaces old entries instead of merging
        // with them.
        GData.mLuckyBagDic.Clear();
        if (packet.Size > 0)
        {
            int count = packet.Get<int>(false);
            for (int i = 0; i < count; i++)
            {
                TLuckyBagData luckyBag = new TLuckyBagData(true);
                luckyBag.luckyBagId = packet.Get<ushort>(false);
                luckyBag.luckyBagType = packet.Get<ushort>(false);
                luckyBag.luckyBagPicId = packet.Get<ushort>(false);
                // Exactly ten slots are read for every bag, even unused ones, so the cursor lands
                // on the next record's id.
                for (int j = 0; j < 10; j++)
                {
                    luckyBag.luckyBagContentAy[j].itemKind = packet.Get<byte>(false);
                    luckyBag.luckyBagContentAy[j].itemRarity = packet.Get<byte>(false);
                    luckyBag.luckyBagContentAy[j].itemPraAy[0] = packet.Get<int>(false);
                    luckyBag.luckyBagContentAy[j].itemPraAy[1] = packet.Get<int>(false);
                }
                // On a duplicate id the first record wins; the later record has still been fully
                // read, so the stream stays aligned.
                if (!GData.mLuckyBagDic.ContainsKey(luckyBag.luckyBagId))
                {
                    GData.mLuckyBagDic.Add(luckyBag.luckyBagId, luckyBag);
                }
            }
        }
        // The packet is dropped and the loader advanced whether or not any records were present.
        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary>
    /// Maker table in two count-prefixed sections: equipment recipes split by id, then other
    /// recipes that carry an extra kind byte.
    /// </summary>
    public static IEnumerator LoadMakerData()
    {
        PacketData packet = new PacketData();
        yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102654));
        GData.mMaker_Weapon.Clear();
        GData.mMaker_Armor.Clear();
        GData.mMaker_Other.Clear();
        if (packet.Size > 0)
        {
            int count = packet.Get<int>(false);
            for (int i = 0; i < count; i++)
            {
                TMakerData maker = new TMakerData(true);
                maker.MakerId = packet.Get<ushort>(false);
                maker.MakerLevel = packet.Get<byte>(false);
                maker.Cost = packet.Get<int>(false);
                // The number of material pairs per recipe is the MaterialId array length set by
                // the constructor, and each id is followed directly by its count.
                for (int j = 0; j < maker.MaterialId.Length; j++)
                {
                    maker.MaterialId[j] = packet.Get<ushort>(false);
                    maker.MaterialCount[j] = packet.Get<ushort>(false);
                }
                // Ids from 50000 upward go to the armor list and lower ids to the weapon list, so
                // 50000 is armor and 49999 is a weapon.
                if (maker.MakerId >= 50000)
                {
                    GData.mMaker_Armor.Add(maker);
                }
                else
                {
                    GData.mMaker_Weapon.Add(maker);
                }
            }
            // The second count follows straight after the last equipment record; these recipes
            // read ItemKind after Cost and all go to mMaker_Other.
            count = packet.Get<int>(false);
            for (int k = 0; k < count; k++)
            {
                TMakerData otherMaker = new TMakerData(true);
                otherMaker.MakerId = packet.Get<ushort>(false);
                otherMaker.MakerLevel = packet.Get<byte>(false);
                otherMaker.Cost = packet.Get<int>(false);
                otherMaker.ItemKind = packet.Get<byte>(false);
                for (int m = 0; m < otherMaker.MaterialId.Length; m++)
                {
                    otherMaker.MaterialId[m] = packet.Get<ushort>(false);
                    otherMaker.MaterialCount[m] = packet.Get<ushort>(false);
                }
                GData.mMaker_Other.Add(otherMaker);
            }
        }
        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary>
    /// Tutorial table with no leading count: records are read until the packet index reaches its
    /// size.
    /// </summary>
    public static IEnumerator LoadNoviceTeachData()
    {
        PacketData packet = new PacketData();
        yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102706));
        GData.mNoviceTeachData.Clear();
        if (packet.Size > 0)
        {
            while (packet.Index < packet.Size)
            {
                TNoviceTeachData teachData = default(TNoviceTeachData);
                // This leading uint is read only to move the cursor past it; its value is not
                // kept.
                packet.Get<uint>(false);
                teachData.id = packet.Get<ushort>(false);
                // The step count sizes the array directly, and a zero count gives the entry an
                // empty step array.
                uint stepCount = packet.Get<uint>(false);
                teachData.stepData = new TNoviceTeachStep[stepCount];
                for (int stepIdx = 0; stepIdx < stepCount; stepIdx++)
                {
                    teachData.stepData[stepIdx] = new TNoviceTeachStep(true);
                    teachData.stepData[stepIdx].stepType = packet.Get<byte>(false);
                    teachData.stepData[stepIdx].arrowType = packet.Get<byte>(false);
                    teachData.stepData[stepIdx].arrowDirection = packet.Get<short>(false);
                    teachData.stepData[stepIdx].arrowPosX = packet.Get<short>(false);
                    teachData.stepData[stepIdx].arrowPosY = packet.Get<short>(false);
                    teachData.stepData[stepIdx].tifaPos = packet.Get<short>(false);
                    teachData.stepData[stepIdx].talkStartIdx = packet.Get<uint>(false);
                    teachData.stepData[stepIdx].talkEndIdx = packet.Get<uint>(false);
                    // Each step reads exactly five target name strings.
                    for (int nameIdx = 0; nameIdx < 5; nameIdx++)
                    {
                        teachData.stepData[stepIdx].targetName[nameIdx] = packet.Get<string>(true);
                    }
                }
                // A duplicate id would make Add throw, because Add is used here without a
                // ContainsKey check.
                GData.mNoviceTeachData.Add(teachData.id, teachData);
                // The error flag is checked only after the entry is added, so a record read while
                // the error occurred is stored before the loop stops.
                if (packet.IsGetError)
                {
                    Debug.LogError(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102720));
                    break;
                }
            }
        }
        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary>
    /// Banner tables in two count-prefixed sections, outer banners then text banners, each keyed by
    /// a byte id.
    /// </summary>
    public static IEnumerator LoadSystemSayData()
    {
        PacketData packet = new PacketData();
        yield return packet.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102684));
        GData.mSystemSayOutBunner = new Dictionary<byte, TSystemSay_OutBanner>();
        GData.mSystemSayTextBunner = new Dictionary<byte, TSystemSay_TextBanner>();
        GData.mSystemSayOutBunner.Clear();
        GData.mSystemSayTextBunner.Clear();
        if (packet.Size > 0)
        {
            int count = packet.Get<int>(false);
            for (int i = 0; i < count; i++)
            {
                TSystemSay_OutBanner outBanner = new TSystemSay_OutBanner(true);
                outBanner.Id = packet.Get<byte>(false);
                outBanner.PicId = packet.Get<string>(true);
                outBanner.TouchGoType = packet.Get<byte>(false);
                outBanner.TouchGoIndex = packet.Get<ushort>(false);
                // Each date is four bytes (year, month, day, hour), with the Bf date read before
                // the Af date.
                outBanner.Bf_Date = new TDate(true);
                outBanner.Bf_Date.Year = packet.Get<byte>(false);
                outBanner.Bf_Date.Month = packet.Get<byte>(false);
                outBanner.Bf_Date.Day = packet.Get<byte>(false);
                outBanner.Bf_Date.Hour = packet.Get<byte>(false);
                outBanner.Af_Date = new TDate(true);
                outBanner.Af_Date.Year = packet.Get<byte>(false);
                outBanner.Af_Date.Month = packet.Get<byte>(false);
                outBanner.Af_Date.Day = packet.Get<byte>(false);
                outBanner.Af_Date.Hour = packet.Get<byte>(false);
                GData.mSystemSayOutBunner.Add(outBanner.Id, outBanner);
            }
            // Text banners have the same layout as outer banners except that there are no
            // TouchGoType and TouchGoIndex fields between PicId and the dates.
            count = packet.Get<int>(false);
            for (int j = 0; j < count; j++)
            {
                TSystemSay_TextBanner textBanner = new TSystemSay_TextBanner(true);
                textBanner.Id = packet.Get<byte>(false);
                textBanner.PicId = packet.Get<string>(true);
                textBanner.Bf_Date = new TDate(true);
                textBanner.Bf_Date.Year = packet.Get<byte>(false);
                textBanner.Bf_Date.Month = packet.Get<byte>(false);
                textBanner.Bf_Date.Day = packet.Get<byte>(false);
                textBanner.Bf_Date.Hour = packet.Get<byte>(false);
                textBanner.Af_Date = new TDate(true);
                textBanner.Af_Date.Year = packet.Get<byte>(false);
                textBanner.Af_Date.Month = packet.Get<byte>(false);
                textBanner.Af_Date.Day = packet.Get<byte>(false);
                textBanner.Af_Date.Hour = packet.Get<byte>(false);
                GData.mSystemSayTextBunner.Add(textBanner.Id, textBanner);
            }
        }
        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
}
