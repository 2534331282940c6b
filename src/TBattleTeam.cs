/*
 * Groups an array of character indexes with a friend index and a leader index for one team.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

#region TBattleTeam

public struct TBattleTeam
{
    public int[] charIdx;
    public byte friendIdx;
    public byte leaderIdx;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="boolFlag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TBattleTeam(bool boolFlag)
    {
        // The array always gets ten zeroed slots here, whereas default(TBattleTeam) leaves charIdx
        // null.
        charIdx = new int[10];
        friendIdx = 0;
        leaderIdx = 0;
    }
}

#endregion
