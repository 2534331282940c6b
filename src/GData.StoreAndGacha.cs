/*
 * Coroutines that each load one binary data asset into static lookup dictionaries: store products,
 * gacha machines with their home banners and step prices, exchange offers, and localized text.
 * Each store, gacha and exchange loader waits for LoadTextAstData to finish, clears its
 * dictionaries, reads a count followed by that many records field by field, then releases the
 * packet and calls UI_Downloading.GoNext so the download screen can advance. Each Get call takes
 * the next value, so the read order in every loop must match the file layout exactly; one field
 * out of place shifts every later record. In the store, gacha and exchange tables a repeated key
 * keeps the first record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 遊戲數據集合
/// </summary>
public partial class GData
{
    //------------------------------------------------------------------------------
    #region ---- 商店/禮包 ----
    static public IEnumerator LoadStoreData()
    {
        var packet = new PacketData();

        // The yield waits until the asset is in the packet before any field is read; the old
        // entries stay in the dictionary until the Clear that follows.
        yield return packet.LoadTextAstData(GConst.FILE_NAME_STORE_DATA);

        // 清除舊有資料
        mStoreDataDic.Clear();

        // A packet of size zero leaves the dictionary empty, but the packet is still released and
        // the download screen still advances.
        if (packet.Size > 0)
        {
            //统计讯息个数
            uint typeNum = packet.Get<uint>();

            // Counts from 1 to typeNum inclusive, so exactly typeNum records are read; a count of
            // 0 reads none.
            for (int iNum = 1; iNum <= typeNum; iNum++)
            {
                TStoreData storeData = new TStoreData(true);

                //商品ID
                storeData.ProductID = packet.Get<ushort>();
                //販售類型
                storeData.TypeID = packet.Get<byte>();
                //商品更新編號
                storeData.PosID = packet.Get<byte>();
                //獎勵物品
                storeData.RewardItem = packet.Get<TCommItemData>(storeData.RewardItem);
                //價格
                storeData.Price = packet.Get<ushort>();
                //折扣
                storeData.Discount = packet.Get<ushort>();
                //出售數量
                storeData.LimitNum = packet.Get<byte>();
                //条件值
                storeData.Condition = packet.Get<ushort>();
                storeData.ConditionPra = packet.Get<ushort>();
                //开始时间
                storeData.OpenDate = packet.Get<TDate>(new TDate(true));
                //结束时间
                storeData.CloseDate = packet.Get<TDate>(new TDate(true));

                // On a repeated ProductID the later record is dropped, but its fields have already
                // been read, so the stream stays in step.
                if (!mStoreDataDic.ContainsKey(storeData.ProductID))
                    mStoreDataDic.Add(storeData.ProductID, storeData);
            }
        }

        // 释放数据包
        packet.Clear();
        packet = null;
        // Runs even when nothing was loaded, so the download sequence never stalls on this step.
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
    #endregion
    //------------------------------------------------------------------------------

    static public IEnumerator LoadGachaData()
    {
        var packet = new PacketData();

        yield return packet.LoadTextAstData(GConst.FILE_NAME_GACHA_DATA);

        // 清除舊有資料
        mGachaHomeDic.Clear();
        mGachaMachineDic.Clear();
        mGachaStepDic.Clear();

        if (packet.Size > 0)
        {
            //统计讯息个数
            uint typeNum = packet.Get<uint>();

            for (int iNum = 1; iNum <= typeNum; iNum++)
            {
                TGachaMachine gachaMachine = new TGachaMachine(true);

                //模板ID
                gachaMachine.GachaID = packet.Get<ushort>();
                //抽卡次序
                gachaMachine.GachaOrder = packet.Get<byte>();
                //转蛋机名称文本ID
                gachaMachine.GachaNameID = packet.Get<ushort>();
                //押金抽卡(扭蛋機)按鈕圖檔
                gachaMachine.GachaBtnIconName = packet.Get<string>(true);
                //押金抽卡(扭蛋機)狀態圖檔
                gachaMachine.BannerName = packet.Get<string>(true);
                //目標次數
                gachaMachine.TargetNum = packet.Get<byte>();
                //扭蛋機代幣消費類型
                gachaMachine.ConsumeType = packet.Get<ushort>();
                //單抽價格
                gachaMachine.OneGachaPrice = packet.Get<ushort>();
                //十連抽價格
                gachaMachine.TenGachaPrice = packet.Get<ushort>();
                // Exactly three prices are read here whatever the other fields hold, so the file
                // must carry three values at this point.
                for (byte i = 0; i < 3; i++)
                    gachaMachine.TenTimesPrice[i] = packet.Get<ushort>();

                //扭蛋機代幣圖檔
                gachaMachine.TicketIcon = packet.Get<string>(true);
                //扭蛋機代幣名稱文本ID
                gachaMachine.TicketNameID = packet.Get<ushort>();
                //扭蛋機代幣價格
                gachaMachine.TickePrice = packet.Get<ushort>();

                //扭蛋機代幣可用數量 0/1 關閉或開啟
                gachaMachine.OrderTicketUsable = packet.Get<byte>();
                //扭蛋機抽取類型
                gachaMachine.SaleType = packet.Get<byte>();
                //奖励包ID
                gachaMachine.RewardID = packet.Get<ushort>();
                gachaMachine.StepNum = packet.Get<byte>();
                gachaMachine.StageFin = packet.Get<uint>();
                //扭蛋機開放時間
                gachaMachine.OpenDate = packet.Get<TDate>(new TDate(true));
                //扭蛋機關閉時間
                gachaMachine.CloseDate = packet.Get<TDate>(new TDate(true));

                // The card array is sized by TargetNum, so it holds 0 to 255 entries because
                // TargetNum is a byte.
                gachaMachine.CardAry = new ushort[gachaMachine.TargetNum];

                // The file holds 100 card IDs per machine, and all 100 are read to keep the stream
                // aligned, while only the first TargetNum are kept. For TargetNum 5, IDs 0–4 are
                // stored and 95 are discarded. With TargetNum above 100, the slots past index 99
                // stay 0.
                for (int i = 0; i < 100; i++)
                {
                    ushort cardID = packet.Get<ushort>();
                    if (i < gachaMachine.CardAry.Length)
                        gachaMachine.CardAry[i] = cardID;
                }

                if (!mGachaMachineDic.ContainsKey(gachaMachine.GachaID))
                    mGachaMachineDic.Add(gachaMachine.GachaID, gachaMachine);
            }

            // The home table follows the machine table in the same packet and starts with its own
            // count.
            typeNum = packet.Get<uint>();

            for (int iNum = 1; iNum <= typeNum; iNum++)
            {
                TGachaHome gachaHome = new TGachaHome(true);

                gachaHome.GachaHomeID = packet.Get<ushort>();
                gachaHome.GachaMachineID = packet.Get<ushort>();
                gachaHome.BannerName = packet.Get<string>(true);
                gachaHome.GachaNameID = packet.Get<ushort>();
                gachaHome.ContentID = packet.Get<ushort>();
                gachaHome.URLID = packet.Get<ushort>();
                gachaHome.OpenDate = packet.Get<TDate>(new TDate(true));
                gachaHome.CloseDate = packet.Get<TDate>(new TDate(true));

                if (!mGachaHomeDic.ContainsKey(gachaHome.GachaHomeID))
                    mGachaHomeDic.Add(gachaHome.GachaHomeID, gachaHome);
            }

            // The step table comes last, with its own count, and is keyed by a uint StepID instead
            // of a ushort.
            typeNum = packet.Get<uint>();

            for (int iNum = 1; iNum <= typeNum; iNum++)
            {
                TGachaStep gachaStep = new TGachaStep(true);

                //押金抽卡關卡ID
                gachaStep.StepID = packet.Get<uint>();
                //押金抽卡消費數
                gachaStep.GachaNum = packet.Get<byte>();
                gachaStep.Price = packet.Get<ushort>();

                if (!mGachaStepDic.ContainsKey(gachaStep.StepID))
                    mGachaStepDic.Add(gachaStep.StepID, gachaStep);
            }
        }

        // 释放数据包
        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    #region ------------ 兌換所 ------------
    static public IEnumerator LoadExchangeData()
    {
        PacketData packet = new PacketData();

        yield return packet.LoadTextAstData(GConst.FILE_NAME_EXCHANGE_DATA);

        //清除舊有資料
        mExchangeDataDic.Clear();

        if (packet.Size > 0)
        {
            //統計訊息個數
            uint typeNum = packet.Get<uint>();

            for (int iNum = 1; iNum <= typeNum; iNum++)
            {
                //兌換所交易數據
                TExchangeData exchangeData = new TExchangeData(true);

                exchangeData.ExchangeID = packet.Get<ushort>();
                exchangeData.GroupID = packet.Get<byte>();
                exchangeData.ExchangeItem = packet.Get<TCommItemData>(exchangeData.ExchangeItem);
                exchangeData.LimitNum = packet.Get<byte>();

                // Reads one entry for each slot RequireItemAy holds: a kind byte, a rarity byte
                // and two int parameters, ten bytes per slot, so the slot count has to match the
                // file.
                for (int iType = 0; iType < exchangeData.RequireItemAy.Length; iType++)
                {
                    exchangeData.RequireItemAy[iType].itemKind = packet.Get<byte>();
                    exchangeData.RequireItemAy[iType].itemRarity = packet.Get<byte>();
                    exchangeData.RequireItemAy[iType].itemPraAy[0] = packet.Get<int>();
                    exchangeData.RequireItemAy[iType].itemPraAy[1] = packet.Get<int>();
                }

                exchangeData.OpenYear = packet.Get<byte>();

                // As in the other tables, a repeated ExchangeID keeps the first record after all
                // of its fields are read.
                if (!mExchangeDataDic.ContainsKey(exchangeData.ExchangeID))
                    mExchangeDataDic.Add(exchangeData.ExchangeID, exchangeData);
            }
        }

        packet.Clear();
        packet = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
    #endregion

    #region - 檔案存取：語系文字檔 -
    /// <summary>
    /// Filled by ConvertXmlText and keyed by each record's textID.
    /// </summary>
    public static Dictionary<ushort, TTextUshortIdData> mTextUshortIdDic = new Dictionary<ushort, TTextUshortIdData>();

    /// <summary>
    /// Keeps a text record with its XML entities (&amp;lt; and the like) turned back into characters.
    /// </summary>
    static void ConvertXmlText(TTextUshortIdData textIdData, string text)
    {
        textIdData.textStr = System.Net.WebUtility.HtmlDecode(text);
        // The indexer overwrites, so a repeated ID keeps the last text read, unlike the Add-based
        // tables above.
        mTextUshortIdDic[textIdData.textID] = textIdData;
    }

    static public IEnumerator LoadTextUshortIdData()
    {
        var PacketStringID = new PacketData();

        //載入新的顯示訊息資料
        yield return PacketStringID.LoadTextAstData(GConst.FILE_NAME_TEXT_DATA);

        //統計訊息個數
        uint typeNum = PacketStringID.Get<uint>();

        // Reads typeNum records. The dictionary is not cleared first, so entries from an earlier
        // load stay unless the same ID is read again.
        for (uint i = 1; i <= typeNum; i++)
        {
            //顯示訊息數據
            var textIdData = new TTextUshortIdData(true);
            //語系文字ID(和語系無關)
            textIdData.StringId = PacketStringID.Get<ushort>();

            // 語系文字ID(和語系無關)
            textIdData.TextID = PacketStringID.Get<uint>();
            // 文字內容
            string text = PacketStringID.Get<string>(true);

            // A record with StringId 0 is still fully read, which keeps the stream aligned, but it
            // is only logged and never stored.
            if (textIdData.StringId > 0)
                ConvertXmlText(textIdData, text);
            else
            {
                DLog.LogError(null, "TextData.dat can't be empty at any record.");
            }
        }
    }
    #endregion
}
