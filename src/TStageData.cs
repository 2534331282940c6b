/*
 * Plain data holders for stage setup. They cover stage rules and rewards, map layout, block
 * events, collected rewards, buffs, sort and filter state, and item data. Constructors taking a
 * bool ignore it and exist only to fill fields with defaults. The stage and map types reset
 * through Clear, which leaves arrays empty and dictionaries allocated rather than null, so later
 * Length and lookup calls don't hit nulls. Variable-length lists are plain arrays, grown and
 * shrunk in place with Array.Resize.
 */
using System;
using System.Collections.Generic;

public class TStageData
{
    public UInt16 dataVer;
    public int stageID; //关卡ID
    public Byte stageKind; //关卡类型
    public Byte stageFlag; //关卡标志，对于关卡类型标志的补充
    public UInt16 stageLevel; //关卡的等级
    public UInt16 energyCost; //体力消耗

    public TCommItemData itemCost; //物品消耗

    public UInt16 classLimitFlag; //职业权限
    public TStageCondData[] openCondAy; //开启的条件，可以是其他关卡通关了，也可以是某天开始到某天结束
    public UInt16 nextStageArea; //下一关卡所属的区，专门用于分区的间接跳转，目前主要给战场2（组队动态）用

    public Byte clearTimes; //过关需要胜利场数
    public TCommItemData[] clearCollectItemAy; //过关时所需要收集物品信息
    public TCommItemData clearReward; //过关时的奖励

    public TStageStepData[] stageStepDataAy; //步数控制的数据，目前主要是给赏金试炼用的

    /// <summary>
    /// The flag is ignored; every field is set by Clear.
    /// </summary>
    public TStageData(bool boolFlag)
    {
        Clear();
    }

    /// <summary>
    /// Arrays are reset to length zero, not null, because the Add/Del/Set methods read Length
    /// without a null check. Item fields get fresh instances, so no array is shared with earlier
    /// data.
    /// </summary>
    public void Clear()
    {
        this.dataVer = 0;
        this.stageID = 0;
        this.stageKind = 0;
        this.stageFlag = 0;
        this.stageLevel = 0;
        this.energyCost = 0;
        this.itemCost = new TCommItemData(true);
        this.classLimitFlag = 0;
        this.openCondAy = new TStageCondData[0];
        this.nextStageArea = 0;
        this.clearTimes = 0;
        this.clearCollectItemAy = new TCommItemData[0];
        this.clearReward = new TCommItemData(true);
        this.stageStepDataAy = new TStageStepData[0];
    }

    public void AddOpenCond()
    {
        // Caps the conditions at five; further calls do nothing.
        if (this.openCondAy.Length >= 5)
        {
            return;
        }
        Array.Resize<TStageCondData>(ref this.openCondAy, this.openCondAy.Length + 1);
        this.openCondAy[this.openCondAy.Length - 1] = new TStageCondData(true);
    }

    /// <summary>
    /// Removes by moving the last element into the gap and shrinking by one, so order is not kept.
    /// For example, deleting index 1 from [A,B,C,D] gives [A,D,C]. Deleting the last index copies
    /// it onto itself, then drops it.
    /// </summary>
    public void DelOpenCond(int itemIdx)
    {
        if (this.openCondAy.Length < 1)
        {
            return;
        }
        // Returns without change unless the helper accepts the index for this array.
        if (!GFunction.ChkIdxInAyRange<TStageCondData>(itemIdx, this.openCondAy))
        {
            return;
        }
        this.openCondAy[itemIdx] = this.openCondAy[this.openCondAy.Length - 1];
        Array.Resize<TStageCondData>(ref this.openCondAy, this.openCondAy.Length - 1);
    }

    public void AddClearCollItem()
    {
        // Same five-entry cap as the open conditions.
        if (this.clearCollectItemAy.Length >= 5)
        {
            return;
        }
        Array.Resize<TCommItemData>(ref this.clearCollectItemAy, this.clearCollectItemAy.Length + 1);
        this.clearCollectItemAy[this.clearCollectItemAy.Length - 1] = new TCommItemData(true);
    }

    /// <summary>
    /// Same swap-with-last removal as DelOpenCond, so collect items may reorder.
    /// </summary>
    public void DelClearCollItem(int itemIdx)
    {
        if (this.clearCollectItemAy.Length <= 0)
        {
            return;
        }
        if (!GFunction.ChkIdxInAyRange<TCommItemData>(itemIdx, this.clearCollectItemAy))
        {
            return;
        }
        this.clearCollectItemAy[itemIdx] = this.clearCollectItemAy[this.clearCollectItemAy.Length - 1];
        Array.Resize<TCommItemData>(ref this.clearCollectItemAy, this.clearCollectItemAy.Length - 1);
    }

    /// <summary>
    /// Keeps existing entries and initialises only the added slots. Growing from 2 to 4 creates new
    /// entries at indexes 2 and 3. Shrinking truncates from the end. A negative size makes
    /// Array.Resize throw.
    /// </summary>
    public void SetStageStepAy(int newSize)
    {
        if (newSize == this.stageStepDataAy.Length)
        {
            return;
        }
        int oldSize = this.stageStepDataAy.Length;
        Array.Resize<TStageStepData>(ref this.stageStepDataAy, newSize);
        if (newSize <= oldSize)
        {
            return;
        }
        for (int i = oldSize; i < newSize; i++)
        {
            this.stageStepDataAy[i] = new TStageStepData(true);
        }
    }
}
public struct TMapBlockObj
{
    public byte posX;
    public byte posY;
    public UInt16 customObj;

    public TMapBlockObj(bool boolFlag)
    {
        this.posX = 0;
        this.posY = 0;
        this.customObj = 0;
    }
}
public struct TObsObj
{
    public byte posX;       //障碍物对列坐标X
    public byte posY;       //障碍物对列坐标Y
    public int relateCmpX;  //障碍物关联的战场的位置坐标，X，由Y的值决定相对方向，为-1表示无关联
    public int relateCmpY;  //障碍物关联的战场的ID，Y

    public TObsObj(bool boolFlag)
    {
        this.posX = 0;
        this.posY = 0;
        this.relateCmpX = -1;
        this.relateCmpY = -1;
    }
}

/// <summary>
/// There is no constructor, so the three dictionaries stay null until Clear is called once.
/// </summary>
public class TStageMap
{
    public int mapID;               //地块地图ID
    public byte mapWidth;           //地图宽度(列数)
    public byte mapHeight;          //地图高度(行数)
    public UInt16 defaultBlockGrp;  //默认底块组ID

    public Dictionary<string, TMapBlockObj> customBlockDic; //自定义底块组字典{格式为‘R’row‘C’colume = "groupID"}
    public Dictionary<string, TMapBlockObj> customCompDic;  //自定义组件件块组字典{格式为‘R’row‘C’colume = "groupID"}
    public Dictionary<string, TObsObj> obstacleDic;         //地图块障碍职业字典{格式为‘R’row‘C’colume = "obstacleClass"(障碍职业)}

    /// <summary>
    /// Reuses the existing dictionaries when present, so other holders of the same dictionary
    /// references see them emptied.
    /// </summary>
    public void Clear()
    {
        this.mapID = 0;
        this.mapWidth = 0;
        this.mapHeight = 0;
        this.defaultBlockGrp = 0;

        if (this.customBlockDic == null)
        {
            this.customBlockDic = new Dictionary<string, TMapBlockObj>();
        }
        else
        {
            this.customBlockDic.Clear();
        }

        if (this.customCompDic == null)
        {
            this.customCompDic = new Dictionary<string, TMapBlockObj>();
        }
        else
        {
            this.customCompDic.Clear();
        }

        if (this.obstacleDic == null)
        {
            this.obstacleDic = new Dictionary<string, TObsObj>();
        }
        else
        {
            this.obstacleDic.Clear();
        }
    }
}
public struct TEvtItemData
{
    public UInt16 praID;
    public Byte isAdd;

    public TCommItemData rewardItem;

    public TEvtItemData(bool boolFlag)
    {
        this.praID = 0;
        this.isAdd = 0;
        this.rewardItem = new TCommItemData(true);
    }
}
/// <summary>
/// As a struct, calling Clear or SetItemDataAy on a copy, such as a value read out of an array into
/// a local, does not change the original.
/// </summary>
public struct TClientBlockEvt
{
    public Byte evtType;
    public int praVal1;
    public int praVal2;
    public TStageBattle battleData;
    public TEvtItemData[] itemDataAy;

    public TClientBlockEvt(bool boolFlag)
    {
        this.evtType = 0;
        this.praVal1 = 0;
        this.praVal2 = 0;
        this.battleData = new TStageBattle(true);
        this.itemDataAy = new TEvtItemData[0];
    }

    public void Clear()
    {
        this.evtType = 0;
        this.praVal1 = 0;
        this.praVal2 = 0;
        this.battleData = new TStageBattle(true);
        this.itemDataAy = new TEvtItemData[0];
    }

    /// <summary>
    /// Unlike SetStageStepAy, this replaces the whole array, so any size change discards all
    /// existing item entries, even when growing.
    /// </summary>
    public void SetItemDataAy(int newSize)
    {
        if (newSize == this.itemDataAy.Length)
        {
            return;
        }
        this.itemDataAy = new TEvtItemData[newSize];
        for (int i = 0; i < this.itemDataAy.Length; i++)
        {
            this.itemDataAy[i] = new TEvtItemData(true);
        }
    }
}
/// <summary>
/// The bool constructor uses -1 for evtIdx and selIdx, separate from the valid index 0.
/// </summary>
public struct TStageGotReward
{
    public byte posX;
    public byte posY;
    public int evtIdx;
    public int selIdx;

    public TCommItemData itemReward;

    public TStageGotReward(bool boolFlag)
    {
        this.posX = 0;
        this.posY = 0;
        this.evtIdx = -1;
        this.selIdx = -1;
        this.itemReward = new TCommItemData(true);
    }

    public TStageGotReward(byte posX, byte posY, int evtIdx, int selIdx, TCommItemData itemReward)
    {
        this.posX = posX;
        this.posY = posY;
        this.evtIdx = evtIdx;
        this.selIdx = selIdx;
        this.itemReward = itemReward;
    }
}
public class TStageBuff
{
    public int mBuffSkillID;     //BUFFID
    public int mSkillEffID;      //规则特效ID
    public Byte mNowTurn;        //当前回合数
    public Byte mMaxTurn;        //总回合数
    public int mSelIdx;          //0未选取1选中技能
    public Byte posX;            //buff所在块列坐标
    public Byte posY;            //buff所在块行坐标
}
/// <summary>
/// The byte constructor builds one empty filter list per filter with SortKind 0. The bool
/// constructor starts with no lists and SortKind 1.
/// </summary>
public struct TSortFilterDataSave
{
    public Byte SortKind;
    public bool SortHS;
    public List<List<UInt16>> FilterData;

    public TSortFilterDataSave(byte fliterNum)
    {
        this.SortKind = 0;
        this.SortHS = false;
        this.FilterData = new List<List<UInt16>>();
        for (int i = 0; i < (int)fliterNum; i++)
        {
            this.FilterData.Add(new List<UInt16>());
        }
    }

    public TSortFilterDataSave(bool Swi)
    {
        this.SortKind = 1;
        this.SortHS = false;
        this.FilterData = new List<List<UInt16>>();
    }

    /// <summary>
    /// Copies each inner list element by element, so the result shares no list with the source. It
    /// needs FilterData to be non-null, as either constructor leaves it. The SortKind of 1 from the
    /// bool constructor is overwritten at the end.
    /// </summary>
    public TSortFilterDataSave copy()
    {
        TSortFilterDataSave result = new TSortFilterDataSave(true);
        for (int i = 0; i < this.FilterData.Count; i++)
        {
            List<UInt16> list = new List<UInt16>();
            for (int j = 0; j < this.FilterData[i].Count; j++)
            {
                list.Add(this.FilterData[i][j]);
            }
            result.FilterData.Add(list);
        }
        result.SortHS = this.SortHS;
        result.SortKind = this.SortKind;
        return result;
    }
}
public struct TAbleGrow
{
    public byte kindId;
    public byte[] growable;

    /// <summary>
    /// growable always starts with five zero bytes.
    /// </summary>
    public TAbleGrow(bool flag)
    {
        this.kindId = 0;
        this.growable = new byte[5];
    }
}
public struct TCommItemData
{
    public Byte itemKind;
    public Byte itemRarity;
    /// <summary>
    /// Every constructor path allocates exactly two entries. Struct copies share this array
    /// reference, so writing through one copy is seen by the others.
    /// </summary>
    public int[] itemPraAy;

    public TCommItemData(bool boolFlag)
    {
        this.itemKind = 0;
        this.itemRarity = 0;
        this.itemPraAy = new int[2];
    }

    /// <summary>
    /// Writes into this value's existing array instead of replacing it, so copies sharing that
    /// array change too. Both arrays need at least two entries.
    /// </summary>
    public void Copy(TCommItemData itemSource)
    {
        this.itemKind = itemSource.itemKind;
        this.itemRarity = itemSource.itemRarity;
        this.itemPraAy[0] = itemSource.itemPraAy[0];
        this.itemPraAy[1] = itemSource.itemPraAy[1];
    }

    /// <summary>
    /// Allocates a new array so the clone shares nothing with the source. The array made by the
    /// constructor is replaced.
    /// </summary>
    public TCommItemData Clone()
    {
        TCommItemData result = new TCommItemData(true);
        result.itemKind = this.itemKind;
        result.itemRarity = this.itemRarity;
        result.itemPraAy = new int[2];
        result.itemPraAy[0] = this.itemPraAy[0];
        result.itemPraAy[1] = this.itemPraAy[1];
        return result;
    }

    /// <summary>
    /// Compares kind, rarity and both parameters. The cast expects a boxed TCommItemData and throws
    /// for any other object or null.
    /// </summary>
    public override bool Equals(object compareObj)
    {
        TCommItemData tcommItemData = (TCommItemData)compareObj;
        if (this.itemKind != tcommItemData.itemKind)
        {
            return false;
        }
        if (this.itemRarity != tcommItemData.itemRarity)
        {
            return false;
        }
        if (this.itemPraAy[0] != tcommItemData.itemPraAy[0])
        {
            return false;
        }
        return this.itemPraAy[1] == tcommItemData.itemPraAy[1];
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Both operators box their arguments and defer to Equals, so they match the field-by-field
    /// comparison.
    /// </summary>
    public static bool operator ==(TCommItemData itemA, TCommItemData itemB)
    {
        return itemA.Equals(itemB);
    }

    public static bool operator !=(TCommItemData itemA, TCommItemData itemB)
    {
        return !itemA.Equals(itemB);
    }
}
