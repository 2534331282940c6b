/*
 * Ties a weapon id to a list of TWeaponEffectSubData entries.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

#region TWeaponEffectData

public struct TWeaponEffectData
{
    public ushort weaponId;
    public List<TWeaponEffectSubData> data;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="flag"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TWeaponEffectData(bool flag)
    {
        weaponId = 0;
        // The list is created here, whereas default(TWeaponEffectData) leaves data null, and the
        // flag argument is never read.
        data = new List<TWeaponEffectSubData>();
    }
}

#endregion
