/*
 * Holds one mail entry with a title, description, serial number, time, expiry span and attached
 * TCommItemData.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

#region TPackageMail

public struct TPackageMail
{
    public int idx;
    public string titleText;
    public string descText;
    public uint serialNum;
    public DateTime time;
    public TimeSpan expireTime;
    public TCommItemData commonData;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="tmp"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TPackageMail(bool tmp)
    {
        // idx starts at -1 rather than 0, and both texts start empty instead of the null
        // default(TPackageMail) would leave.
        idx = -1;
        titleText = string.Empty;
        descText = string.Empty;
        serialNum = 0;
        // The time starts at 1970-01-01 00:00 with an unspecified DateTimeKind, and expireTime
        // starts as a zero span.
        time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        expireTime = new TimeSpan();
        // The attachment is built through its own bool constructor, not left at
        // default(TCommItemData).
        commonData = new TCommItemData(true);
    }
}

#endregion
