/*
 * Holds three byte parameters named referenceParam, overwriteParam1 and overwriteParam2.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

#region TWeaponEffectSubData

public struct TWeaponEffectSubData
{
    public byte referenceParam;
    public byte overwriteParam1;
    public byte overwriteParam2;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="flag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TWeaponEffectSubData(bool flag)
    {
        // Every field starts at 0, the same values default(TWeaponEffectSubData) gives, and the
        // flag argument is never read.
        referenceParam = 0;
        overwriteParam1 = 0;
        overwriteParam2 = 0;
    }
}

#endregion
