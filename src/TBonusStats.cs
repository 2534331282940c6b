/*
 * Bundles five integer stat bonuses and lets two bundles be summed with +.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

#region TBonusStats
public struct TBonusStats
{
    public int hp;
    public int atk;
    public int def;
    public int heal;
    public int crit;

    /// <summary>
    /// + 연산 오버로딩
    /// </summary>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TBonusStats operator +(TBonusStats t1, TBonusStats t2)
    {
        // Each field is added on its own, e.g. hp 100 + 50 gives 150, with atk, def, heal and crit
        // summed the same way; in the default unchecked context an int overflow wraps around.
        TBonusStats t3 = new TBonusStats();

        t3.hp = t1.hp + t2.hp;
        t3.atk = t1.atk + t2.atk;
        t3.def = t1.def + t2.def;
        t3.heal = t1.heal + t2.heal;
        t3.crit = t1.crit + t2.crit;

        return t3;
    }
}
#endregion
