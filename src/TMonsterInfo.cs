/*
 * Stores a monster's level, index, monster id and AI id in ObscuredByte and ObscuredUShort fields.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

#region TMonsterInfo

public struct TMonsterInfo
{
    public ObscuredByte lv;
    public ObscuredByte idx;
    public ObscuredUShort monsterID;
    public ObscuredUShort aiID;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TMonsterInfo(bool boolFlag)
    {
        // Every field starts at 0, the same values default(TMonsterInfo) gives; the flag argument
        // is never read.
        lv = 0;
        idx = 0;
        monsterID = 0;
        aiID = 0;
    }
}

#endregion
