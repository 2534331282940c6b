/*
 * Defines the serializable master records for a battle character and its nested parts: skill
 * costs, a special skill, unlockable skills and four ability stat blocks. It also defines a record
 * for an exceed step and its item materials. Most numeric fields use Obscured types from the
 * anti-cheat namespace, so they are read and written through those wrappers rather than as plain
 * numbers. Each struct has a bool constructor whose argument is ignored; it sets every field and
 * allocates the arrays, whereas default(T) leaves the arrays null.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[System.Serializable]
public struct TBattleCharData{
    /// <summary>
    /// A look-up that finds nothing returns an empty record (charID 0); that record compares equal to null.
    /// </summary>
    public static bool operator ==(TBattleCharData data, object other) { return other == null ? data.charID == 0 : data.Equals(other); }
    public static bool operator !=(TBattleCharData data, object other) { return !(data == other); }
    
    /// <summary>
    /// charID is the field the null comparison tests, so a record counts as empty until this is
    /// non-zero.
    /// </summary>
    public ObscuredUShort charID; //對應劇情資料及招募卡資料
    public ObscuredUShort npcID; //對應怪物資料、動畫
    public ObscuredUShort      picID; //怪物卡資訊、地圖之卡片資訊、劇情卡片資訊、商店卡片資訊等等。
	public ObscuredByte modelIdx; //角色動作動畫表檔編號

    public ObscuredUShort      actionID;

	public ObscuredByte		occuType; //職業類型

    // 裝備
    public ObscuredByte wpType;
    public ObscuredUShort wpID;

    public ObscuredByte      rareVal; //重要度--原設計稱為稀有度

    public TSkillConsume[] skillConsumeAy;
    public TFatalConsume spSkillID;
    public TSkillUnlock leaderSkill;
    public TSkillUnlock[] charSkill;

    public byte      lifeVal; //生命值維持時間

    //初始值係底圖設定，最大值則是根據狀態數值比例成長
    public TCharAbility hp; //數據計算時套用計算公式
    public TCharAbility atk; //數值可改變(被動技能)。
    public TCharAbility def; //可格檔物理攻擊傷害數值(subAtk)
    public TCharAbility heal; //回復數值(被動技能)(回復藥水無關)

    public ObscuredByte critical, fireResist, coldResist, mindResist, fearResist, palsyResist, disableResist;

    public ObscuredByte baseWeight;

    public uint buyCost;
    public byte crystalKind;
    public ushort exchangeNum;
    public ushort giveExpID; //吸收用之經驗水晶ID
    public byte canSell;

    //面相、髮色、種族
    public ObscuredByte race; 
    public byte sex; //性別

    //裝備
    public byte equipCoef1;
    public byte equipCoef2;
    public byte equipCoef3;
    public byte equipCoef4;
    public byte equipCoef5;

    public byte bornCity;

	//Live2D 動作
	public ushort live2DActionId;

    public ObscuredUShort[] otherSkill;
    
    /// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TBattleCharData (bool boolFlag)
	{
		charID = 0;
		npcID = 0;
		picID = 0;
		modelIdx = 0;
		actionID = 0;
		occuType = 0;
		wpType = 0;
		wpID = 0;
		rareVal = 0;
		// The three skill slots hold default TSkillConsume values; they are not built through
		// TSkillConsume(true).
		skillConsumeAy = new TSkillConsume[3];
		spSkillID = new TFatalConsume(true);
		leaderSkill = new TSkillUnlock(true);
		// charSkill gets four slots and otherSkill, further down, gets five. leaderSkill and
		// spSkillID are built through their own bool constructors.
		charSkill = new TSkillUnlock[4];
		lifeVal = 0;
		// Each ability block starts with its base, max, power and break bonus at 0.
		hp = new TCharAbility(true);
		atk = new TCharAbility(true);
		def = new TCharAbility(true);
		heal = new TCharAbility(true);
		critical = 0;
		fireResist = 0;
		coldResist = 0;
		mindResist = 0;
		fearResist = 0;
		palsyResist = 0;
		disableResist = 0;
		baseWeight = 0;
		buyCost = 0;
		crystalKind = 0;
		exchangeNum = 0;
		giveExpID = 0;
		canSell = 0;
		race = 0;
		sex = 0;
		equipCoef1 = 0;
		equipCoef2 = 0;
		equipCoef3 = 0;
		equipCoef4 = 0;
		equipCoef5 = 0;
		bornCity = 0;
		live2DActionId = 0;
		otherSkill = new ObscuredUShort[5];
	}
}

[System.Serializable]
public struct TSkillConsume{  
    public ObscuredUShort skillID; 
    public ObscuredByte consumeVal; 
    public ObscuredByte skillType; 
    public TSkillConsume(bool boolFlag){
        skillID = 0;
        consumeVal = 0;
        skillType = 0;
    }
}

[System.Serializable]
public struct TFatalConsume{
    public ObscuredUShort skillID; 
    public ObscuredByte consumeVal; 
    public ObscuredByte fatalType; 
    
    /// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TFatalConsume (bool boolFlag)
	{
		skillID = 0;
		consumeVal = 0;
		fatalType = 0;
	}
}

[System.Serializable]
public struct TSkillUnlock{
    public ObscuredUShort skillID; 
    public ObscuredUInt stageID;

	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TSkillUnlock (bool boolFlag)
	{
		skillID = 0;
		stageID = 0;
	}
}

[System.Serializable]
public struct TCharAbility{
    public ObscuredUShort baseNum; 
    public ObscuredUInt maxNum; 
    public ObscuredByte power; 
    public ObscuredUInt breakBonus; 
	
	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TCharAbility (bool boolFlag)
	{
		baseNum = 0;
		maxNum = 0;
		power = 0;
		breakBonus = 0;
	}
}

[Serializable]
public struct TCharExceed
{
    public ushort beforeID; 
    public ushort afterID;
    public TItemComsume[] material;
	public uint costMoney;
	
	/// <summary>開始初始化</summary>
	/// <param name="boolFlag"></param>
	public TCharExceed (bool boolFlag)
    {
        beforeID = 0;
        afterID = 0;
        // Six material slots are allocated; unused ones keep itemID 0 and itemNum 0.
        material = new TItemComsume[6];
		costMoney = 0;
    }
}

[Serializable]
public struct TItemComsume{
    public ushort itemID; 
	public byte	itemNum; 
	public TItemComsume(bool boolFlag){
        itemID = 0;
        itemNum = 0;
    }
}
