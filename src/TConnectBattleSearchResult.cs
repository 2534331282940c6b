using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TConnectBattleSearchResult
{
    /// <summary> 部屋ID </summary>
    public int roomID;
    /// <summary> 今戦ってるボスチケ </summary>
    public ushort battleID;
    /// <summary> 房主ID </summary>
    public int hostID;
    /// <summary> 房主の名前 </summary>
    public string hostName;
    /// <summary> 房主LV </summary>
    public byte hostLv;
    /// <summary> 房主の頭像(叙任カードID) </summary>
    public ushort hostHeadID;
    /// <summary> 現在の部屋人数 </summary>
    public ushort nowNum;
    /// <summary> 入室Lv制限値(0以下がない) </summary>
    public byte limitLv;
    /// <summary> 0:全員 1:友達のみ </summary>
    public byte isLock;
    /// <summary> メッセージ </summary>
    public string message;

    /// <summary>
    /// C# structs need a parameter for an explicit constructor, so boolFlag only selects these
    /// defaults and is not read.
    /// </summary>
    public TConnectBattleSearchResult(bool boolFlag)
    {
        roomID    = 0;
        battleID  = 0;
        hostID    = 0;
        hostName  = string.Empty;
        // The defaults describe an empty room: level 1, one member present, no level limit, open
        // to everyone.
        hostLv    = 1;
        hostHeadID = 0;
        nowNum    = 1;
        limitLv   = 0;
        isLock    = 0;
        message   = string.Empty;
    }

}
