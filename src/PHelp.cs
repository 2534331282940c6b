/*
 * Plain value structs that hold rows of game data tables: help groups with their child entries,
 * NPC lines, challenge battles, banners, loading-screen character pairs, memory chapters with
 * episodes, missions, stage bonuses, level rewards, pay bags, and text rows keyed by byte, ushort
 * or int ids. Some rows nest others: THelp holds THelpChildData, TMemoryData holds TEpisodeData,
 * and TMissionData holds a TMissionCondition and TCommItemData prizes. No struct has methods
 * beyond its constructor, so any lookup or parsing happens in the code that fills them. Each
 * constructor ignores its bool argument and sets strings to string.Empty and arrays to allocated
 * instances, whereas default(T) or new T() leaves them null.
 */
using System;
using System.Runtime.InteropServices;
using DG.Tweening;

#region 访问器
/// <summary>
/// A help group: an id and heading plus its child pages. Build it with new THelp(true) so
/// childDataAy is never null.
/// </summary>
public struct THelp
{
    #region model
    public UInt16 groupId;
    public string groupStr;
    public THelpChildData[] childDataAy;
    #endregion

    public THelp(bool aFlag)
    {
        groupId = 0;
        groupStr = string.Empty;
        // A zero-length array rather than null, so Length and foreach work on a group that has no
        // children yet.
        childDataAy = new THelpChildData[0];
    }
}

/// <summary>
/// One help page with a title, body text and optional top and bottom picture names. Each string
/// starts empty, not null, when built through the bool constructor.
/// </summary>
public struct THelpChildData
{

    #region model
    public UInt16 childId;
    public string titleStr;
    public string contentStr;

    public string topPicName;
    public string bottomPicName;
    #endregion

    public THelpChildData(bool aFlag)
    {
        childId = 0;
        titleStr = string.Empty;
        contentStr = string.Empty;
        topPicName = string.Empty;
        bottomPicName = string.Empty;
    }
}
public struct TNpcMessageData
{
    #region model
    public Int32 stageId;
    public Byte stepId;
    public string textStr;
    #endregion

    public TNpcMessageData(bool boolFlag)
    {
        stageId = 0;
        stepId = 0;
        textStr = string.Empty;
    }
}
public struct TConnectBattle
{
    #region model
    public UInt16 id;	//挑战代入怪ID
    public UInt16 battleID;	//挑战代入战斗ID
    public Byte costAP;	//每回合消耗AP
    public UInt16 headPicID;	//挑战代入头像ID
    public Byte winKind;	//挑战代入胜利条件类型
    public UInt16 winKindProp1;	//挑战代入胜利条件参数1
    public UInt16 winKindProp2;	//挑战代入胜利条件参数2
    #endregion

    public TConnectBattle(bool boolFlag)
    {
        id = 0;
        battleID = 0;
        costAP = 0;
        headPicID = 0;
        // winKind is the one field here that starts at 1 instead of 0.
        winKind = 1;
        winKindProp1 = 0;
        winKindProp2 = 0;
    }
}
public struct TBannerData
{
    #region model
    public UInt16 id;
    public string bannerName;
    public Byte sortOrder;
    public Byte functionType;	//功能类型1普通功能CommMgr数字ID2打开页面,3打开url，4运行脚本
    public UInt16 param1;
    public UInt16 param2;
    public string param3;
    public DateTime startTime;	//UTC
    public DateTime endTime;	//UTC
    #endregion

    public TBannerData(bool boolFlag)
    {
        id = 0;
        bannerName = string.Empty;
        sortOrder = 0;
        functionType = 0;
        param1 = 0;
        param2 = 0;
        param3 = string.Empty;
        // Both times start at 1970-01-01 00:00, so a banner built this way has an empty window
        // until real times are loaded.
        startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);	//UTC
        endTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);	//UTC
    }
}
public struct TLoadingCharData
{
    #region model
    public Byte ID;
    public UInt16 CharOneID;
    public Byte ExperssOneID;
    public UInt16 CharTwoID;
    public Byte ExperssTwoID;
    #endregion

    public TLoadingCharData(bool boolFlag)
    {
        ID = 0;
        CharOneID = 0;
        ExperssOneID = 0;
        CharTwoID = 0;
        ExperssTwoID = 0;
    }
}
/// <summary>
/// A memory chapter and its episodes. EpisodeNum is stored apart from EpisodeDataAy, and nothing
/// here keeps the two in step.
/// </summary>
public struct TMemoryData
{
    #region model
    public Byte ChapterID;
    public Byte EpisodeNum;
    public TEpisodeData[] EpisodeDataAy;
    #endregion

    public TMemoryData(bool aFlag)
    {
        ChapterID = 0;
        EpisodeNum = 0;
        // Empty array, matching EpisodeNum = 0.
        EpisodeDataAy = new TEpisodeData[0];
    }
}
public struct TEpisodeData
{
    #region model
    public Byte EpisodeID;
    public UInt16 NameID;
    public UInt16 AVGBytes;
    #endregion

    public TEpisodeData(bool aFlag)
    {
        EpisodeID = 0;
        NameID = 0;
        AVGBytes = 0;
    }
}
/// <summary>
/// Serializable lets runtime serializers include this struct inside TMissionData, which is also
/// marked Serializable.
/// </summary>
[Serializable]
public struct TMissionCondition
{
    #region model
    public Byte kind;
    /// <summary>
    /// The attribute gives Pras ByValArray with SizeConst 2, and the constructor allocates exactly
    /// two elements to match that size.
    /// </summary>
    [PJS(UnmanagedType.ByValArray, SizeConst = 2)]
    public UInt32[] Pras;
    #endregion

    public TMissionCondition(bool boolFlag)
    {
        kind = 0;
        // Both parameters start at 0.
        Pras = new UInt32[2];
    }
}
[Serializable]
public struct TMissionData
{
    #region model
    public UInt16 ID;
    public Byte Lv;
    public UInt16 PreID;
    public UInt16 NextID;
    public TMissionCondition Condition;
    /// <summary>
    /// As with Pras, PrizeAy is declared with two fixed slots and the constructor fills both.
    /// </summary>
    [PJS(UnmanagedType.ByValArray, SizeConst = 2)]
    public TCommItemData[] PrizeAy;
    #endregion

    public TMissionData(bool boolFlag)
    {
        ID = 0;
        Lv = 0;
        PreID = 0;
        NextID = 0;
        Condition = new TMissionCondition(true);
        // Each slot is then set through TCommItemData's own bool constructor, so both prizes get
        // its defaults rather than the struct's zero or null state.
        PrizeAy = new TCommItemData[2];
        PrizeAy[0] = new TCommItemData(true);
        PrizeAy[1] = new TCommItemData(true);
    }
}
public struct TStageBouns
{
    #region model
    public UInt16 bounsId;
    public UInt16 apBouns;
    public UInt16 teamFightApBouns;
    public UInt16 expBouns;
    public UInt16 rankExpBouns;
    public UInt16 battkeDropBouns;
    public UInt16 moneyBouns;
    public UInt16 exploreBouns;
    #endregion

    public TStageBouns(bool aFlag)
    {
        bounsId = 0;
        apBouns = 0;
        teamFightApBouns = 0;
        expBouns = 0;
        rankExpBouns = 0;
        battkeDropBouns = 0;
        moneyBouns = 0;
        exploreBouns = 0;
    }
}
public struct TLvPresent
{
    #region model
    public Byte playerLv;
    public TCommItemData rewardData;
    #endregion

    public TLvPresent(bool aFlag)
    {
        playerLv = 0;
        // The reward is built with TCommItemData's bool constructor, not left as
        // default(TCommItemData).
        rewardData = new TCommItemData(true);
    }
}
public struct TPayBag
{
    #region model
    public UInt16 prepaidCount;
    public UInt16 crystalProduct;
    public UInt16 packId1;
    public UInt16 packId2;
    public UInt16 packId3;
    public string bannerStr;
    #endregion
    public TPayBag(bool aFlag)
    {
        prepaidCount = 0;
        crystalProduct = 0;
        packId1 = 0;
        packId2 = 0;
        packId3 = 0;
        bannerStr = string.Empty;
    }
}
public struct TDemoTextData
{
    #region model
    public Int32 textID;
    public string textStr;
    public UInt16 talkTime;
    #endregion

    public TDemoTextData(bool boolFlag)
    {
        textID = 0;
        textStr = string.Empty;
        talkTime = 0;
    }
}
/// <summary>
/// The text rows from here on differ only in id width (byte, ushort or int), how many ids and how
/// many strings they carry. Every string field starts as string.Empty.
/// </summary>
[Serializable]
public struct TTextData
{
    #region model
    public Int32 textID;
    public string textStr;
    #endregion

    public TTextData(bool boolFlag)
    {
        textID = 0;
        textStr = string.Empty;
    }
}
[Serializable]
public struct TTwoTextIntIdData
{
    #region model
    public Int32 textID;
    public string textStr1;
    public string textStr2;
    #endregion

    public TTwoTextIntIdData(bool boolFlag)
    {
        textID = 0;
        textStr1 = string.Empty;
        textStr2 = string.Empty;
    }
}
[Serializable]
public struct TTextUshortIdData
{
    #region model
    public UInt16 textID;
    public string textStr;
    // The language's own text id, beside the one the table is keyed by.
    public UInt32 TextID;
    #endregion

    // The id the text table is keyed by.
    public UInt16 StringId { get { return textID; } set { textID = value; } }

    public TTextUshortIdData(bool boolFlag)
    {
        textID = 0;
        textStr = string.Empty;
        // Both ids start at 0, so a new row matches neither a table key nor a text id until it is
        // filled.
        TextID = 0;
    }
}

[Serializable]
public struct TTwoTextData
{
    #region model
    public UInt16 textID;
    public string textStr1;
    public string textStr2;
    #endregion

    public TTwoTextData(bool boolFlag)
    {
        textID = 0;
        textStr1 = string.Empty;
        textStr2 = string.Empty;
    }
}
[Serializable]
public struct TTextByteIdData
{
    #region model
    public Byte textID;
    public string textStr;
    #endregion

    public TTextByteIdData(bool boolFlag)
    {
        textID = 0;
        textStr = string.Empty;
    }
}
[Serializable]
public struct TTriStrData
{
    #region model
    public UInt16 textID;
    public string textStr1;
    public string textStr2;
    public string textStr3;
    #endregion

    public TTriStrData(bool flag)
    {
        textID = 0;
        textStr1 = string.Empty;
        textStr2 = string.Empty;
        textStr3 = string.Empty;
    }
}
[Serializable]
public struct TTextTwoIdData
{
    #region model
    public UInt16 textID;
    /// <summary>
    /// A byte group kept next to the ushort id in the same row.
    /// </summary>
    public Byte textGroup;
    public string textStr;
    #endregion

    public TTextTwoIdData(bool boolFlag)
    {
        textID = 0;
        textGroup = 0;
        textStr = string.Empty;
    }
}
[Serializable]
public struct TTextTwoIdUshortData
{
    #region model
    /// <summary>
    /// Two ushort ids for one string. The TTwoText variant below pairs the same two ids with two
    /// strings.
    /// </summary>
    public UInt16 textID1;
    public UInt16 textID2;
    public string textStr;
    #endregion

    public TTextTwoIdUshortData(bool boolFlag)
    {
        textID1 = 0;
        textID2 = 0;
        textStr = string.Empty;
    }
}
[Serializable]
public struct TTwoTextTwoIdUshortData
{
    #region model
    public UInt16 textID1;
    public UInt16 textID2;
	public string textStr1;
	public string textStr2;
    #endregion

    public TTwoTextTwoIdUshortData(bool boolFlag)
    {
		textID1 = 0;
        textID2 = 0;
        textStr1 = string.Empty;
		textStr2 = string.Empty;
    }
}
#endregion
