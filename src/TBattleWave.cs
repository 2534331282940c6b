/*
 * Describes one wave as a list of TMonsterInfo plus byte values named boss, dropIdx and prizeRare,
 * all in ObscuredByte fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

#region TBattleWave

public struct TBattleWave
{
    public List<TMonsterInfo> monsterList;
    public ObscuredByte boss;
    public ObscuredByte dropIdx;
    public ObscuredByte prizeRare;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TBattleWave(bool boolFlag)
    {
        // The list is created here so callers can add monsters straight away, whereas
        // default(TBattleWave) leaves monsterList null.
        monsterList = new List<TMonsterInfo>();
        boss = 0;
        dropIdx = 0;
        prizeRare = 0;
    }
}

#endregion
