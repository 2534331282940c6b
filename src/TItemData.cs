/*
 * Keeps one owned item's stored numbers and derives everything else from its ItemId on each read.
 * Name and Explanation look up the id, cut to ushort, in GData.mItemStrDic. KindItem sorts the id
 * into numeric ranges. Rarity2, PicId, SellMoney, SellMoneyKind and SellMoney2 use that range to
 * choose a GFunction table lookup and read one field from the result. Nothing is cached, so every
 * property read repeats the range test and the lookup and reflects whatever those global tables
 * hold at that moment. ST_OtherItem_Mode supplies the type of eType.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

#region TItemData

public struct TItemData
{
    public ObscuredInt ItemId;
    public ObscuredUInt SN;
    public ObscuredInt Level;
    public ObscuredInt Index;
    public ObscuredUShort ItemCount;
    public ObscuredInt BpCost;
    public ObscuredByte BagOrder;
    public ObscuredByte BagIndex;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TItemData(bool boolFlag)
    {
        ItemId = 0;
        SN = 0;
        Level = 0;
        // Index starts at -1 and BagIndex at 255, the byte maximum, instead of the zeros
        // default(TItemData) would give; the flag argument is never read.
        Index = -1;
        ItemCount = 0;
        BpCost = 0;
        BagOrder = 0;
        BagIndex = 255;
    }

    /// <summary>
    /// 아이템 이름스트
    /// </summary>
    public string Name
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Each read repeats the StringData lookup; Explanation below reads textStr2 of the
            // same entry.
            return StringData().textStr1;
        }
    }

    /// <summary>
    /// 아이템 설명스트
    /// </summary>
    public string Explanation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return StringData().textStr2;
        }
    }

    /// <summary>
    /// 각각 보유하고 있는 대분류 스트링 딕셔너리에서 키 값
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private TTwoTextData StringData()
    {
        // The id is cut to its low 16 bits, so for example 70000 becomes 4464 and -1 becomes 65535
        // before the dictionary lookup.
        int ItemIdIndex = (ushort)ItemId;

        // The key is tested first, so an id with no entry returns a fresh TTwoTextData(true)
        // rather than reading a missing key.
        if (GData.mItemStrDic.ContainsKey((ushort)ItemIdIndex))
        {
            return GData.mItemStrDic[(ushort)ItemIdIndex];
        }

        return new TTwoTextData(true);
    }

    /// <summary>
    /// Use mode of the item; scenario items are not opened from the bag.
    /// </summary>
    public ST_OtherItem_Mode eType { get; set; }

    /// <summary>
    /// 아이템 고유 종류 정보
    /// </summary>
    public byte KindItem
    {
        // Ranges map to kinds: 0–9999 is 1, 10000–19999 is 2, 20000–24999 is 3, 25000–29999 is 4,
        // 30000–34999 is 5, 35000–39999 is 6, 40000–49999 is 7; for example 27500 gives 4.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A negative id gets kind 0, the same result as an id of 50000 or more at the end.
            if ((int)ItemId < 0)
                return 0;

            if ((int)ItemId < 10000)
                return 1;

            if ((int)ItemId < 20000)
                return 2;

            if ((int)ItemId < 25000)
                return 3;

            if ((int)ItemId < 30000)
                return 4;

            if ((int)ItemId < 35000)
                return 5;

            if ((int)ItemId < 40000)
                return 6;

            if ((int)ItemId < 50000)
                return 7;

            return 0;
        }
    }

    /// <summary>
    /// 희귀도
    /// </summary>
    public byte Rarity2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Only kinds 1 to 5 have a table lookup, so kinds 6 and 7 return 0 like an unknown id.
            // Each KindItem comparison reruns the whole range chain, e.g. id 32000 runs it five
            // times before matching kind 5.
            if (KindItem == 1 /*캐릭터*/)
            {
                #region ◇캐릭터◇
                TItem item = GFunction.GetItemData(ItemId);
                return item.rareVal;
                #endregion
            }
            else if (KindItem == 2 /*마테리얼*/)
            {
                #region ◇마테리얼◇
                TMatItem item = GFunction.GetMatItemData(ItemId);
                return item.rareVal;
                #endregion
            }
            else if (KindItem == 3 /*스페셜*/)
            {
                #region ◇스페셜◇
                TSpItem item = GFunction.GetSpItemData(ItemId);
                return item.rareVal;
                #endregion
            }
            else if (KindItem == 4 /*무기*/)
            {
                #region ◇무기◇
                TPlusItem item = GFunction.GetPlusItemData(ItemId);
                return item.rareVal;
                #endregion
            }
            else if (KindItem == 5 /*트래픽*/)
            {
                #region ◇트래픽◇
                TTraffic item = GFunction.GetTrafficData(ItemId);
                return item.rareVal;
                #endregion
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// 아이템 사진 인덱스
    /// </summary>
    public ushort PicId
    {
        // Uses the same kind-to-table choice as Rarity2 but returns picID, with 0 for kinds
        // outside 1–5.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (KindItem == 1 /*캐릭터*/)
            {
                #region ◇캐릭터◇
                TItem item = GFunction.GetItemData(ItemId);
                return item.picID;
                #endregion
            }
            else if (KindItem == 2 /*마테리얼*/)
            {
                #region ◇마테리얼◇
                TMatItem item = GFunction.GetMatItemData(ItemId);
                return item.picID;
                #endregion
            }
            else if (KindItem == 3 /*스페셜*/)
            {
                #region ◇스페셜◇
                TSpItem item = GFunction.GetSpItemData(ItemId);
                return item.picID;
                #endregion
            }
            else if (KindItem == 4 /*무기*/)
            {
                #region ◇무기◇
                TPlusItem item = GFunction.GetPlusItemData(ItemId);
                return item.picID;
                #endregion
            }
            else if (KindItem == 5 /*트래픽*/)
            {
                #region ◇트래픽◇
                TTraffic item = GFunction.GetTrafficData(ItemId);
                return item.picID;
                #endregion
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// 아이템 판매 비용
    /// </summary>
    public uint SellMoney
    {
        // Uses the same kind-to-table choice, returning each table's buyCost cast to uint.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (KindItem == 1 /*캐릭터*/)
            {
                #region ◇캐릭터◇
                TItem item = GFunction.GetItemData(ItemId);
                return (uint)item.buyCost;
                #endregion
            }
            else if (KindItem == 2 /*마테리얼*/)
            {
                #region ◇마테리얼◇
                TMatItem item = GFunction.GetMatItemData(ItemId);
                return (uint)item.buyCost;
                #endregion
            }
            else if (KindItem == 3 /*스페셜*/)
            {
                #region ◇스페셜◇
                TSpItem item = GFunction.GetSpItemData(ItemId);
                return (uint)item.buyCost;
                #endregion
            }
            else if (KindItem == 4 /*무기*/)
            {
                #region ◇무기◇
                TPlusItem item = GFunction.GetPlusItemData(ItemId);
                return (uint)item.buyCost;
                #endregion
            }
            else if (KindItem == 5 /*트래픽*/)
            {
                #region ◇트래픽◇
                TTraffic item = GFunction.GetTrafficData(ItemId);
                return (uint)item.buyCost;
                #endregion
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// 아이템 판매 비용 종류
    /// </summary>
    public byte SellMoneyKind
    {
        // Uses the same kind-to-table choice, returning crystalKind cast to byte, and 0 for kinds
        // outside 1–5.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (KindItem == 1 /*캐릭터*/)
            {
                #region ◇캐릭터◇
                TItem item = GFunction.GetItemData(ItemId);
                return (byte)item.crystalKind;
                #endregion
            }
            else if (KindItem == 2 /*마테리얼*/)
            {
                #region ◇마테리얼◇
                TMatItem item = GFunction.GetMatItemData(ItemId);
                return (byte)item.crystalKind;
                #endregion
            }
            else if (KindItem == 3 /*스페셜*/)
            {
                #region ◇스페셜◇
                TSpItem item = GFunction.GetSpItemData(ItemId);
                return (byte)item.crystalKind;
                #endregion
            }
            else if (KindItem == 4 /*무기*/)
            {
                #region ◇무기◇
                TPlusItem item = GFunction.GetPlusItemData(ItemId);
                return (byte)item.crystalKind;
                #endregion
            }
            else if (KindItem == 5 /*트래픽*/)
            {
                #region ◇트래픽◇
                TTraffic item = GFunction.GetTrafficData(ItemId);
                return (byte)item.crystalKind;
                #endregion
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// 아이템 강화 판매 비용
    /// </summary>
    public uint SellMoney2
    {
        // Uses the same kind-to-table choice, returning exchangeNum cast to uint.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (KindItem == 1 /*캐릭터*/)
            {
                #region ◇캐릭터◇
                TItem item = GFunction.GetItemData(ItemId);
                return (uint)item.exchangeNum;
                #endregion
            }
            else if (KindItem == 2 /*마테리얼*/)
            {
                #region ◇마테리얼◇
                TMatItem item = GFunction.GetMatItemData(ItemId);
                return (uint)item.exchangeNum;
                #endregion
            }
            else if (KindItem == 3 /*스페셜*/)
            {
                #region ◇스페셜◇
                TSpItem item = GFunction.GetSpItemData(ItemId);
                return (uint)item.exchangeNum;
                #endregion
            }
            else if (KindItem == 4 /*무기*/)
            {
                #region ◇무기◇
                TPlusItem item = GFunction.GetPlusItemData(ItemId);
                return (uint)item.exchangeNum;
                #endregion
            }
            else if (KindItem == 5 /*트래픽*/)
            {
                #region ◇트래픽◇
                TTraffic item = GFunction.GetTrafficData(ItemId);
                return (uint)item.exchangeNum;
                #endregion
            }
            else
                return 0;
        }
    }
}

#endregion

public enum ST_OtherItem_Mode
{
    /// <summary>
    /// This is the only member; an eType left at its default of 0 matches no named member.
    /// </summary>
    E_ItemEffect_Scnerio = 1
}
