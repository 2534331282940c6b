/*
 * Pairs a bag index with a byte item count, both kept in CodeStage AntiCheat
 * ObscuredInt/ObscuredByte types.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

#region TBattleItemData

public struct TBattleItemData
{
    public ObscuredInt bagIndex;
    public ObscuredByte itemCount;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TBattleItemData(bool boolFlag)
    {
        // The flag argument is never read; it only selects this constructor, which starts bagIndex
        // at -1 instead of 0.
        bagIndex = -1;
        itemCount = 0;
    }
}

#endregion
