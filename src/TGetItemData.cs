/*
 * Records one received item as kind, id, count and rarity.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

#region TGetItemData

public struct TGetItemData
{
    public ushort ItemKind;
    public ushort ItemID;
    public int Count;
    public byte Rarity;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TGetItemData(bool boolFlag)
    {
        ItemKind = 0;
        ItemID = 0;
        Count = 0;
        // Rarity is the only field that does not start at zero, so a value built with this
        // constructor differs from default(TGetItemData), where Rarity is 0.
        Rarity = 1;
    }
}

#endregion
