/*
 * Keeps the player's local card bags in step with server data: it adds, replaces and removes
 * characters, weapons, armor and items in the GData bag lists, and turns packet fields into card
 * objects. Each card is keyed by a single integer, BagOrder * 1000 + BagIndex, built by
 * GetCardIndex and split again by GetCardBagOrder and GetCardBagIndex. The SocketGet_* readers
 * consume a PacketData in a fixed field order, and the Bag_* and Set* methods then store the
 * results by that key. LockCard follows a lookup, change and write-back sequence over the same
 * keyed lists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GFunction
{

    #region 背包和socket操作相关
    #region 堆栈数据操作

    // 物品设置
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetItemData(TItemData _Data)
    {
        // Recomputes the key from the slot fields so the lookup matches however Index was set
        // before; for example, order 2 and index 5 give 2005.
        _Data.Index = GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
        // Replaces only the first entry with the same key; if no entry matches, the bag is left
        // unchanged and nothing is added.
        for (int i = 0; i < GData.PlayerItemBag.Count; ++i)
            if (GData.PlayerItemBag[i].Index == _Data.Index)
            {
                GData.PlayerItemBag[i] = _Data;
                return;
            }
    }
    #endregion

    #region 背包操作

    // 角色卡增加
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_AddCharacterData(TCharacterData _Data)
    {
        // Index is overwritten from BagOrder and BagIndex, so callers only need to fill those two
        // fields.
        _Data.Index = GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
        // A key already present means that slot is occupied; the add is refused with false rather
        // than duplicating or replacing the entry.
        if (FindCharacterIndexByIndex((int)_Data.Index) != -1)
        {
            return false;
        }
        GData.PlayerCharacterBag.Add(_Data);
        return true;
    }

    // 武器卡增加
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_AddWeaponData(TWeaponData _Data)
    {
        // Same keyed, duplicate-refusing add as for characters, applied to the weapon bag.
        _Data.Index = GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
        if (FindWeaponIndeByIndex((int)_Data.Index) != -1)
        {
            return false;
        }
        GData.PlayerWeaponBag.Add(_Data);
        return true;
    }

    // 装备卡增加
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_AddDefData(TArmorData _Data)
    {
        // Same keyed, duplicate-refusing add, applied to the equipment bag.
        _Data.Index = GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
        if (FindEquipmentIndexByIndex((int)_Data.Index) != -1)
        {
            return false;
        }
        GData.PlayerEquipmentBag.Add(_Data);
        return true;
    }

    // 物品增加
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_AddItemData(TItemData _Data)
    {
        // Same keyed, duplicate-refusing add, applied to the item bag.
        _Data.Index = GetCardIndex((byte)_Data.BagOrder, (byte)_Data.BagIndex);
        if (FindItemIndexByIndex((int)_Data.Index) != -1)
        {
            return false;
        }

        GData.PlayerItemBag.Add(_Data);
        return true;
    }

    // 角色卡移除
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_RemoveCharacterData(int DataIndex)
    {
        // DataIndex is the combined key, not a list position; the finder turns it into a position,
        // or -1 when absent.
        int _Index = FindCharacterIndexByIndex(DataIndex);
        if (_Index == -1)
        {
            return false;
        }
        // Removes by list position, so the order of the remaining entries is kept.
        GData.PlayerCharacterBag.RemoveAt(_Index);
        return true;
    }

    // 武器卡移除
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_RemoveWeaponData(int DataIndex)
    {
        // Removal by combined key for weapons; returns false when no weapon has that key.
        int _Index = FindWeaponIndeByIndex(DataIndex);
        if (_Index == -1)
        {
            return false;
        }
        GData.PlayerWeaponBag.RemoveAt(_Index);
        return true;
    }

    // 装备卡移除
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_RemoveEquipmentData(int DataIndex)
    {
        // Removal by combined key for equipment; returns false when no entry has that key.
        int _Index = FindEquipmentIndexByIndex(DataIndex);
        if (_Index == -1)
        {
            return false;
        }
        GData.PlayerEquipmentBag.RemoveAt(_Index);
        return true;
    }

    // 物品移除
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Bag_RemoveItemData(int DataIndex)
    {
        // Removal by combined key for items; returns false when no item has that key.
        int _Index = FindItemIndexByIndex(DataIndex);
        if (_Index == -1)
        {
            return false;
        }
        GData.PlayerItemBag.RemoveAt(_Index);
        return true;
    }
    #endregion

    #region 唯一ID操作

    // 获取卡片唯一ID
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCardIndex(byte BagOrder, byte BagIndex)
    {
        // Order 0 with index 0 marks an empty slot and maps to -1 instead of key 0; for example,
        // order 3 with index 17 gives 3017.
        if (BagOrder * 1000 + BagIndex == 0)
        {
            return -1;
        }
        return BagOrder * 1000 + BagIndex;
    }

    // 获取卡片栏位索引
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte GetCardBagIndex(int CardIndex)
    {
        // Takes the remainder after dividing by 1000, so 3017 gives 3017 - 3000 = 17.
        return (byte)(CardIndex - CardIndex / 1000 * 1000);
    }

    // 获取卡片栏位编号
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte GetCardBagOrder(int CardIndex)
    {
        // Integer division drops the slot part, so 3017 gives 3.
        return (byte)(CardIndex / 1000);
    }
    #endregion

    #region socket
    // 角色卡
    // 将角色卡数据转成对象
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TCharacterData SocketGet_CharacterCard(PacketData aMsg, byte Order, byte Index)
    {
        // Fields must be read in exactly this order and width, because each Get advances the
        // packet cursor.
        TCharacterData Ret = new TCharacterData(true);
        Ret.CardID = aMsg.Get<ushort>();
        Ret.SN = aMsg.Get<uint>();
        Ret.Level = aMsg.Get<ushort>();
        Ret.Exp = aMsg.Get<uint>();
        Ret.Rank = aMsg.Get<byte>();
        Ret.life = aMsg.Get<byte>();
        // One flag byte; only bit 0, the lock flag, is used here.
        byte _rec = aMsg.Get<byte>();
        if (GetBit0_7(_rec, 0) == 1)
            Ret.Lock = true;
        Ret.Morale = aMsg.Get<byte>();
        // Six equipped-card references arrive as order/index byte pairs. C# evaluates arguments
        // left to right, so the first byte is the order. An empty pair becomes -1.
        Ret.EquipmentIndex[0] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        Ret.EquipmentIndex[1] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        Ret.EquipmentIndex[2] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        Ret.EquipmentIndex[3] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        Ret.EquipmentIndex[4] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        Ret.EquipmentIndex[5] = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        // These reads discard their values but keep the cursor aligned with the following data.
        aMsg.Get<int>();
        aMsg.Get<ulong>();
        Ret.BagOrder = Order;
        Ret.BagIndex = Index;
        // Unlike the other card readers, this one also fills the combined key.
        Ret.Index = GetCardIndex(Order, Index);
        return Ret;
    }
    // 武器卡
    // 将武器卡数据转成对象
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TWeaponData SocketGet_WeaponCard(PacketData aMsg, byte Order, byte Index)
    {
        TWeaponData Ret = new TWeaponData(true);
        Ret.EquipmentID = aMsg.Get<ushort>();
        Ret.SN = aMsg.Get<uint>();
        Ret.Atk = aMsg.Get<ushort>();
        Ret.AtkAdd = aMsg.Get<ushort>();
        Ret.Level = aMsg.Get<byte>();
        // The owning card arrives as an order/index pair and is stored as a combined key, or -1
        // when the pair is 0/0.
        Ret.User_Index = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());

        byte _rec = aMsg.Get<byte>();
		if (GetBit0_7(_rec, 0) == 1)
		{
			Ret.Lock = true;
		}
        // Two recast counters, one byte each.
        for (int i = 0; i < 2; ++i)
            Ret.recastTimesAy[i] = aMsg.Get<byte>();

        int _AbleCount = 0;
        // Two groups fill AddAble[0..3] and AddAble[4..7]. Each group holds three ushorts and one
        // byte widened to ushort, which is 7 bytes on the wire.
        for (int _Type = 0; _Type < 2; ++_Type)
        {
            _AbleCount = _Type * 4;
            Ret.AddAble[_AbleCount + 0] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 1] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 2] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 3] = (ushort)aMsg.Get<byte>();
        }
        Ret.AtkOrderVal = aMsg.Get<byte>();
        // Skipped fields that keep the cursor aligned; Index is left for Bag_AddWeaponData to
        // compute.
        aMsg.Get<byte>();
        aMsg.Get<ulong>();
        Ret.BagOrder = Order;
        Ret.BagIndex = Index;
        return Ret;
    }
    // 装备卡
    // 将装备卡数据转成对象
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TArmorData SocketGet_ArmorCard(PacketData aMsg, byte Order, byte Index)
    {
        TArmorData Ret = new TArmorData(true);
        Ret.EquipmentID = aMsg.Get<ushort>();
        Ret.SN = aMsg.Get<uint>();
        Ret.Def = aMsg.Get<ushort>();
        Ret.DefAdd = aMsg.Get<ushort>();
        Ret.Level = aMsg.Get<byte>();
        // The owner reference uses the same combined-key encoding as for weapons.
        Ret.User_Index = GetCardIndex(aMsg.Get<byte>(), aMsg.Get<byte>());
        byte _rec = aMsg.Get<byte>();
        if (GetBit0_7(_rec, 0) == 1)
            Ret.Lock = true;
        // These two bytes take the place of the weapon's recast counters and are not stored.
        aMsg.Get<byte>();
        aMsg.Get<byte>();

        // Same two-group AddAble layout as for weapons: three ushorts and a byte per group.
        int _AbleCount = 0;
        for (int _Type = 0; _Type < 2; ++_Type)
        {
            _AbleCount = _Type * 4;
            Ret.AddAble[_AbleCount + 0] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 1] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 2] = aMsg.Get<ushort>();
            Ret.AddAble[_AbleCount + 3] = (ushort)aMsg.Get<byte>();
        }
        // Skipped trailing bytes; this layout has no AtkOrderVal. Index is again left for the add
        // method.
        aMsg.Get<byte>();
        aMsg.Get<byte>();
        aMsg.Get<ulong>();
        Ret.BagOrder = Order;
        Ret.BagIndex = Index;
        return Ret;
    }
    // 物品卡
    // 将物品卡数据转成对象
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TItemData SocketGet_ItemCard(PacketData aMsg, byte Order, byte Index)
    {
        TItemData Ret = new TItemData(true);
        Ret.ItemId = aMsg.Get<ushort>();
        Ret.SN = aMsg.Get<uint>();
        // One skipped byte sits between SN and ItemCount, so dropping this read would shift the
        // count.
        aMsg.Get<byte>();
        Ret.ItemCount = aMsg.Get<ushort>();
        // Trailing skipped fields that end the item record.
        aMsg.Get<int>();
        aMsg.Get<ushort>();
        Ret.BagOrder = Order;
        Ret.BagIndex = Index;
        return Ret;
    }

    #endregion
    #endregion

    // 卡片加锁/解锁
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LockCard(int cardIndex, EBagType kind, bool lockSwi)
    {
        // Each branch looks up the card by combined key, changes Lock, then writes it back through
        // the matching Set* method so the bag entry is replaced.
        switch (kind)
        {
            case EBagType.Armor:
                {
                    TArmorData data = FindEquipmentByIndex(cardIndex);
                    data.Lock = lockSwi;
                    SetEquipmentData(data);
                    break;
                }
            case EBagType.Weapon:
                {
                    TWeaponData data = FindWeaponByIndex(cardIndex);
                    data.Lock = lockSwi;
                    SetWeaponData(data);
                    break;
                }
            case EBagType.Character:
                {
                    TCharacterData data = FindCharacterByIndex(cardIndex);
                    data.Lock = lockSwi;
                    SetCharacterData(data);
                    break;
                }
            // Any other bag kind is ignored, so no lock state changes.
            default:
                {
                    break;
                }
        }
    }
}
