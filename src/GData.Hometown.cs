/*
 * Four coroutine loaders wait for a PacketData to load a text asset, then read its fields in a
 * fixed order with Get<T> to fill static GData tables. The tables cover hometown scene records,
 * hometown talk groups, Live2D action sets and touch-area coordinates. Each loader empties its
 * table, reads records until the count or buffer is used up, then clears the packet and calls
 * UI_Downloading.GoNext. The read order must match the asset's byte layout exactly, or every later
 * field shifts.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GData
{
    /// <summary> 加载母港剧情信息 </summary>
    public static IEnumerator<object> LoadHomeTownData()
    {
        PacketData p = null;
        THometownData d = default(THometownData);
        uint len = 0;
        int count = 0;

        p = new PacketData();
        // The reads below depend on this yielded load having filled the packet, so they must stay
        // after the yield.
        yield return p.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102218));

        GData.mHometownData.Clear();
        // The record count is a uint prefix, and each record then takes a fixed run of reads.
        len = p.Get<uint>();
        count = 0;
        while (count < (long)len)
        {
            d = new THometownData(true);
            d.homeId = p.Get<ushort>();
            d.unlockStage = p.Get<uint>();
            // These six bytes are read and discarded so the cursor stays aligned with the next
            // field.
            p.Get<byte>();
            p.Get<byte>();
            p.Get<byte>();
            p.Get<byte>();
            p.Get<byte>();
            p.Get<byte>();
            d.mainMenuL2DGroup = p.Get<ushort>();
            d.mainMenuBg = p.Get<ushort>();
            d.loungeL2DGroup = p.Get<ushort>();
            d.loungeBg = p.Get<ushort>();
            d.infoCenterL2DGroup = p.Get<ushort>();
            d.infoCenterBg = p.Get<ushort>();
            d.laboratoryL2DGroup = p.Get<ushort>();
            d.laboratoryBg = p.Get<ushort>();
            d.infirmaryL2DGroup = p.Get<ushort>();
            d.infirmaryBg = p.Get<ushort>();
            d.inStoreL2DGroup = p.Get<ushort>();
            d.inStoreBg = p.Get<ushort>();
            // Dictionary.Add throws on a repeated homeId, so ids must be unique; the list also
            // gets each record in file order.
            GData.mHometownData.Add(d.homeId, d);

            GData.mHometownDataList.Add(d);
            count++;
        }
        p.Clear();
        p = null;
        // This runs only after parsing, so the loading UI advances once this table is filled.
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary> 加载母港剧情语音信息. </summary>
    public static IEnumerator<object> LoadHomeTownTalkData()
    {
        PacketData orig_p = null;
        int lastIndex = 0;
        THometownTalkData tempData = default(THometownTalkData);
        int i = 0;
        uint len = 0;
        int count = 0;
        long low = 0;
        long high = 0;
        long area = 0;
        TTalkMessage messageData;

        orig_p = new PacketData();
        yield return orig_p.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102238));

        GData.mHometownTalkData.Clear();
        // An empty asset skips parsing and leaves the talk table empty.
        if (orig_p.Size > 0)
        {
            lastIndex = -1;
            while (orig_p.Index < orig_p.Size)
            {
                // If a pass consumed no bytes, the index would never reach Size, so the loop stops
                // instead of spinning.
                if (lastIndex == orig_p.Index)
                {
                    break;
                }
                lastIndex = orig_p.Index;

                tempData = new THometownTalkData(true);
                // A leading uint in each group is read and ignored.
                orig_p.Get<uint>();
                tempData.groupId = orig_p.Get<ushort>();
                tempData.charId = orig_p.Get<ushort>();
                // Every group has exactly 32 sensor-area bytes, read in order.
                tempData.sensorAreaIdAy = new byte[32];
                for (i = 0; i < tempData.sensorAreaIdAy.Length; i++)
                {
                    tempData.sensorAreaIdAy[i] = orig_p.Get<byte>();
                }

                len = orig_p.Get<uint>();
                for (count = 0; count < (long)len; count++)
                {
                    low = orig_p.Get<ushort>();
                    high = orig_p.Get<ushort>();
                    // The two ushorts form one 32-bit value, low half first: low 2 and high 1 give
                    // 65538. The clamps keep it within uint range, so Convert.ToUInt32 cannot
                    // throw.
                    area = low + (high << 16);
                    if (area < 0L)
                    {
                        area = 0L;
                    }
                    else if (area > 4294967295L)
                    {
                        area = 4294967295L;
                    }
                    messageData.sensorArea = System.Convert.ToUInt32(area);
                    messageData.sensorGreet = orig_p.Get<ushort>();
                    messageData.messageId = orig_p.Get<int>();
                    messageData.actionSetId = orig_p.Get<ushort>();
                    messageData.voiceId = orig_p.Get<uint>();
                    messageData.voiceId2 = orig_p.Get<uint>();
                    // The stored milliseconds become seconds, so 2500 becomes 2.5f.
                    messageData.forcePlayTime = (float)orig_p.Get<uint>() / 1000.0f;
                    tempData.messageList.Add(messageData);
                }

                // For a repeated groupId, the first group is kept. Later ones are still read to
                // advance the cursor but are dropped.
                if (!GData.mHometownTalkData.ContainsKey(tempData.groupId))
                {
                    GData.mHometownTalkData.Add(tempData.groupId, tempData);
                }
            }
        }
        orig_p.Clear();
        orig_p = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary> 加载Live2D行为数据. </summary>
    public static IEnumerator<object> LoadL2DActionSet()
    {
        PacketData p = null;
        int len = 0;
        int x = 0;
        TL2DActionSet d = default(TL2DActionSet);

        p = new PacketData();
        yield return p.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102266));

        GData.mL2DActionSetData.Clear();
        if (p.Size > 0)
        {
            // The count is signed here, so zero or a negative value reads no records.
            len = p.Get<int>();
            x = 0;
            while (x < len)
            {
                d = new TL2DActionSet(true);
                d.id = p.Get<ushort>();
                d.act = p.Get<byte>();
                d.emotion = p.Get<byte>();
                d.actAfter = p.Get<byte>();
                d.emotionAfter = p.Get<byte>();
                // The value is stored in ten-thousandths, so 5000 gives a blush of 0.5.
                d.blush = (float)p.Get<ushort>() / 10000f;
                // Raw values are shifted down by one: 10000 gives 0, 0 gives -1, and 65535 gives
                // about 5.55.
                d.eyeReflect = (float)p.Get<ushort>() / 10000f - 1f;
                d.yandere = (float)p.Get<ushort>() / 10000f;
                // Add throws on a repeated action-set id.
                GData.mL2DActionSetData.Add(d.id, d);
                x++;
            }
        }
        p.Clear();
        p = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    /// <summary> 加载验证坐标信息. </summary>
    public static IEnumerator<object> LoadTouchAreaCoordInfo()
    {
        PacketData p = null;
        uint len = 0;
        int count = 0;
        TTouchAreaCoordInfo d;
        int x = 0;
        float xax = 0f, yant = 0f;

        GData.mTouchAreaCoordInfo.Clear();
        p = new PacketData();
        yield return p.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(102294));

        len = p.Get<uint>();
        count = 0;
        while (count < (long)len)
        {
            d = new TTouchAreaCoordInfo();
            d.areaId = p.Get<ushort>();
            // Both factors are stored in hundredths, so 150 becomes 1.5.
            d.brushFactor = (float)p.Get<ushort>() / 100f;
            d.touchFactor = (float)p.Get<ushort>() / 100f;
            d.coord = new UnityEngine.Vector2[4];
            d.baseValue = new float[4];
            x = 0;
            // Each area has four points, and each point is read as x byte, y byte, then a ushort
            // base value.
            for (; x < 4; x++)
            {
                // The byte is promoted to int before subtracting, so there is no wraparound: 125
                // maps to 2.5 and 0 maps to -10, giving a range of -10 to 15.5.
                xax = (p.Get<byte>() - 100) / 10f;
                yant = (p.Get<byte>() - 100) / 10f;
                d.coord[x] = new UnityEngine.Vector2(xax, yant);
                d.baseValue[x] = (float)p.Get<ushort>() / 100f;
            }
            // Add throws if an areaId appears twice.
            GData.mTouchAreaCoordInfo.Add(d.areaId, d);
            count++;
        }
        p.Clear();
        p = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
}
