/*
 * Holds one text mail with sender fields, title, description, content, serial number, time and two
 * status flags.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

#region TTextMail

public struct TTextMail
{
    public int idx;
    public int sourceId;
    public string sourceName;
    public int sourceCharId;
    public int sourceCharLv;
    public string titleText;
    public string descText;
    public uint serialNum;
    public DateTime time;
    public string contentText;
    public bool isUnread;
    public bool isReceivedContent;

    /// <summary>
    /// 구조체 생성시 변수정의
    /// </summary>
    /// <param name="tmp"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TTextMail(bool tmp)
    {
        // idx and the three numeric sender fields start at -1 rather than 0, and every string
        // starts empty instead of null.
        idx = -1;
        sourceId = -1;
        sourceName = string.Empty;
        sourceCharId = -1;
        sourceCharLv = -1;
        titleText = string.Empty;
        descText = string.Empty;
        serialNum = 0;
        // The time starts at 1970-01-01 00:00 with an unspecified DateTimeKind.
        time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        contentText = string.Empty;
        // A mail built this way starts unread with content not received, whereas
        // default(TTextMail) would set both flags false.
        isUnread = true;
        isReceivedContent = false;
    }
}

#endregion
