/*
 * Static helpers that read the shared game tables in GData (battle characters, skills, stages,
 * stage bonuses, AI, animation and battle records) and derive values from them for stages, teams
 * and character models. Missing keys yield a blank record built with a true constructor or with
 * default, and callers test an ID field for > 0 to tell a real entry from the blank one. Some
 * helpers build on others: GetCharModelName uses GetCharModelID, which reads GetCharPicID and
 * GetCharModelIdx. GetStagePartner indexes stage steps by GetStageState, and GetStageBuffIntroStr
 * fills in GetStageBuffTurn. Team helpers resolve slots through FindCharacterByIndex, most of them
 * on the team chosen by GData.mRoleData.BattleTeamUse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening.Core;

public partial class GFunction
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool GetPosFromNum(int posNum, ref int posX, ref int posY)
	{
		// A position is packed as X*100+Y, so 1205 gives X=12 and Y=5; Y survives the round trip
		// only when it is below 100. The method returns true on every path.
		posX = posNum / 100;
		posY = posNum % 100;

		return true;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetTeamRndCharID()
    {
        List<int> charIndexList;
        TCharacterData charData;
        int charIndex;
		int ret;
		int i;
		
        {
            charIndexList = new List<int>();
            charData = new TCharacterData(true);
            charIndex = -1;
            // This is the fallback returned when no slot among the first ten of the active team
            // holds a character with a nonzero CardID.
            ret = 10003;
            {
                // 유효한 파티원이 있는지 확인
                for (i = 0; i < 10; i++)
                {
					charIndex = GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[i];
                    // A negative index marks an empty slot.
                    if (charIndex < 0)
                        continue;

                    charData = FindCharacterByIndex(charIndex);
                    if ((ushort)charData.CardID > 0)
                        charIndexList.Add((ushort)charData.CardID);
                }
			}

			{
                // 랜덤하게 추출가능한 캐릭터 구하기
				if (charIndexList.Count > 0)
				{
                    // The upper bound of Next is exclusive, so the index stays in range. Duplicate
                    // CardIDs in the list raise that ID's chance of being picked.
                    ret = charIndexList[GData.mRandomSeed.Next(0, charIndexList.Count)];
				}
			}
		}
		
        return ret;
    }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static int GetStageState(int stageID)
	{
		// The result stays -1 when the stage fits no category, when a story stage is not the
		// current one, or when a free or activity stage has no stored state.
		int returnStat = -1;

		TStageData stage;
		if (ChkStoryStage(stageID))
		{
			// Only the current story stage has a tracked state.
			if ((ushort)GData.mNowStoryStageID == stageID)
				returnStat = (byte)GData.mNowStoryStageStat;
		}
		else if (ChkFreeStage(stageID) || ChkActivityStage(stageID))
		{
			if (GData.mStageStatDic.ContainsKey(stageID))
			{
				stage = GetStageData(stageID);
				returnStat = (byte)GData.mStageStatDic[stageID];

				// With nonzero clearTimes the 128 bit is removed from stored values above 127, so
				// a stored 130 reads as 2.
				if (stage.clearTimes != 0)
				{
					if (returnStat > 127)
						returnStat -= 128;
				}
				else if (stage.clearCollectItemAy.Length == 0)
				{
					if (returnStat == 128)
						returnStat = 1;
					else
						returnStat = 0;
				}
			}
		}
		else if (GData.mMapPointState.ContainsKey((ushort)stageID))
		{
			// Map points read 0 for states 0 and 2 and read 1 for any other value.
			if ((byte)GData.mMapPointState[(ushort)stageID] == 2)
				returnStat = 0;
			else if ((byte)GData.mMapPointState[(ushort)stageID] != 0)
				returnStat = 1;
			else
				returnStat = 0;
		}

		return returnStat;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetStageBuffTurn(ushort skillID)
	{
		TSkill temp = GetSkillData(skillID);
		// A missing skill comes back with skillID 0, and the turn count is then 0. Otherwise the
		// count is the third skill parameter.
		if ((ushort)temp.skillID > 0)
        {
			return (ushort)temp.skillPar[2];
        }

		return 0;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetStageBuffEffID(ushort skillID)
    {
		var temp = GetSkillData(skillID);
		if ((ushort)temp.skillID > 0)
		{
			return (int)(ushort)temp.skillEffID;
		}

		return 0;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetStageBuffIntroStr(ushort skillID, int nowTurn = -1)
	{
		string temp;
		
		// A nowTurn of -1 asks for the skill's full turn count from GetStageBuffTurn.
		if (nowTurn == -1)
		{
			var turnCount = GetStageBuffTurn(skillID);
			nowTurn = turnCount;
		}
		
        temp = GetSkillIntroTextStr(skillID);
        // The turn number replaces the format placeholder. Empty text is returned without
        // formatting.
        if (temp != string.Empty)
            temp = string.Format(temp, nowTurn);

		return temp;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void GetStagePartner(int stageID, ref ushort charID, ref byte charLevel, ref ushort charAI)
    {
		int state;
		TStageData stage;

		// The outputs are zeroed first, so every path that finds no partner leaves them at 0.
		charID = 0;
		charLevel = 0;
		charAI = 0;

		if (ChkStageID(stageID))
        {
			state = GetStageState(stageID);
			stage = GetStageData(stageID);
			// This skips a stage record whose ID differs from the one requested.
			if (stage.stageID == stageID)
			{
				if (stage.clearTimes > 0)
				{
					// The stage state is the index into the step array and is used only when it is
					// in range, so a state of -1 leaves the outputs at zero.
					if (ChkIdxInAyRange(state, stage.stageStepDataAy))
					{
						charID = stage.stageStepDataAy[state].partnerCharID;
						charLevel = stage.stageStepDataAy[state].partnerLevel;
						charAI = stage.stageStepDataAy[state].partnerAI;
					}
				}
                else
                {
					// Stages with zero clearTimes always take the partner from the first step,
					// whatever the state.
					charID = stage.stageStepDataAy[0].partnerCharID;
					charLevel = stage.stageStepDataAy[0].partnerLevel;
					charAI = stage.stageStepDataAy[0].partnerAI;
				}
			}
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ushort[] GetCharSkillList(ushort charID)
    {
		TBattleCharData battleCharData = GetBattleCharData(charID);
		List<ushort> retList = new List<ushort>();

		if ((ushort)battleCharData.charID > 0)
		{
			for (int i = 0; i < battleCharData.charSkill.Length; ++i)
			{
				if ((ushort)battleCharData.charSkill[i].skillID > 0)
				{
					TSkill temp;
					// A skill with stageID 0 is always included. Any other skill is included only
					// when ChkStageAllClear is true for its stage.
					if ((uint)battleCharData.charSkill[i].stageID == 0)
						temp = GetSkillData((ushort)battleCharData.charSkill[i].skillID);
					else
	                {
						if (ChkStageAllClear((int)(uint)battleCharData.charSkill[i].stageID) == false)
							continue;
						else
							temp = GetSkillData((ushort)battleCharData.charSkill[i].skillID);
					}

					// A skill with effect ID 254 is expanded: its parameters are read as skill IDs
					// up to the first zero, and they are added instead of the skill's own ID. The
					// order is kept, and duplicates are not removed.
					if ((ushort)temp.skillEffID == 254)
					{
						for (int idx = 0; idx < temp.skillPar.Length; ++idx)
						{
							if ((ushort)temp.skillPar[idx] == 0)
								break;
							else
								retList.Add((ushort)temp.skillPar[idx]);
						}
					}
					else
					{
						retList.Add((ushort)temp.skillID);
					}
				}
			}
		}

		return retList.ToArray();
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetExploreBonus()
	{
		// A bonus ID of 0 or below means no bonus is active, and the result is then 1.
		if(GData.mNowStageBounsId > 0)
        {
			if (GData.mStageBounsDic.ContainsKey(GData.mNowStageBounsId))
            {
				var temp = GData.mStageBounsDic[GData.mNowStageBounsId];
				// Integer division truncates, so 250 gives 2, 199 gives 1 and anything below 100
				// gives 0.
				return temp.exploreBouns / 100;
			}
		}
		
        return 1;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetMoneyBonus(int aMoney)
    {
		if (GData.mNowStageBounsId > 0)
		{
			if (GData.mStageBounsDic.ContainsKey(GData.mNowStageBounsId))
			{
				float bonus;
				TStageBouns temp;
				temp = GData.mStageBounsDic[GData.mNowStageBounsId];
				bonus = temp.moneyBouns;
				// The percentage is applied and rounded up: 100 money at 150 gives 150, and 7
				// money at 110 gives 7.7, which becomes 8. Without an active bonus the amount is
				// returned unchanged.
				return Mathf.CeilToInt(aMoney * (bonus / 100.0f));
			}
		}

		return aMoney;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TCharAniData GetAnimationData(int charID)
    {
		// The ID is cast to ushort, so values above 65535 wrap before the lookup.
		if (GData.mCharAniDataDic.ContainsKey((ushort)charID))
		{
			return GData.mCharAniDataDic[(ushort)charID];
		}

		return new TCharAniData(true);
    }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static TBattleCharData GetBattleCharData(ushort charID)
    {
		if (GData.mBattleCharDic.ContainsKey(charID))
		{
			return GData.mBattleCharDic[charID];
		}

		return new TBattleCharData(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TAI GetAIData(ushort aiID)
	{
        if (GData.mAIDic.ContainsKey(aiID))
        {
            return GData.mAIDic[aiID];
        }

		return new TAI(true);
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetCharModelName(ushort charID)
    {
		var aModelName = GetCharModelID((charID));
		// The small-model prefix is added only when a model ID comes back.
		if (!string.IsNullOrEmpty(aModelName))
        {
            return GConst.SMALL_CHAR_MODEL + aModelName;
		}

		return string.Empty;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetCharModelID(ushort charID)
	{
		ushort picID = GetCharPicID(charID);

        // A picture ID of 0 covers both a missing character and a record without a picture.
        if (picID > 0)
        {
            ushort modelIdx = GetCharModelIdx(charID);
            if (modelIdx > 0)
            {
                // A nonzero model index is appended, so picture 1203 with model index 2 gives
                // "1203_2". With index 0 the result is just "1203".
                return picID + "_" + modelIdx;
            }

            return picID.ToString();
        }

        // This logs the problem and returns "000" as the model ID.
        DLog.Log(null, charID.ToString() + " has no picture ID");
        return "000";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ushort GetCharNpcID(ushort charID)
    {
        TBattleCharData charData;
        if (GData.mBattleCharDic.ContainsKey(charID))
        {
			charData = GData.mBattleCharDic[charID];
		}
		else
        {
			// A missing character yields 0 after logging, the same value as a record whose npcID
			// is 0.
			DLog.Log(null, "Battle character data not found");
			return 0;
        }

		return (ushort)charData.npcID;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ushort GetCharPicID(ushort charID)
    {
		TBattleCharData charData;
		if (GData.mBattleCharDic.ContainsKey(charID))
        {
			charData = GData.mBattleCharDic[charID];
		}
		else
        {
			// Returning 0 here makes GetCharModelID fall through to its "000" result.
			DLog.Log(null, "Battle character data not found");
			return 0;
		}

		return (ushort)charData.picID;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte GetCharModelIdx(ushort charID)
    {
        if (GData.mBattleCharDic.ContainsKey(charID))
        {
            TBattleCharData charData = GData.mBattleCharDic[charID];
			// A missing character yields 0 without logging, which GetCharModelID treats as no
			// model suffix.
			return (byte)charData.modelIdx;
        }

		return 0;
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetEftName(ushort effID)
    {
		// This passes the effect ID and a width of 5 to StringUtil.PadLeftZero and adds the
		// EFF_NAME2 prefix.
		return GConst.EFF_NAME2 + StringUtil.PadLeftZero(effID, 5);
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetBuffPicName(ushort buffID)
    {
        string num;
		// IDs below 10 get a leading "0", IDs 10 to 99 get a leading "1", and larger IDs are used
		// as they are: 7 gives "A07", 42 gives "A142" and 123 gives "A123".
		if (buffID < 10)
        {
            num = "0" + buffID.ToString();
        }
		else if (buffID < 100)
        {
			num = "1" + buffID.ToString();
        }
        else
        {
			num = buffID.ToString();
		}

		return "A" + num;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TFatalSkillData GetFatalSkillDataById(int iId)
    {
        if (GData.mFatalSkillDict.ContainsKey(iId))
            return GData.mFatalSkillDict[iId];

        // A missing ID yields default(TFatalSkillData).
        return default(TFatalSkillData);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TCharSkillData GetCharSkillDataById(int iId)
    {
        if (GData.mCharSkillDataDic.ContainsKey((ushort)iId))
        {
            return GData.mCharSkillDataDic[(ushort)iId];
        }

        TCharSkillData result = default(TCharSkillData);
        // The blank result carries an empty skillAy so callers can loop over it directly.
        result.skillAy = new TFatalSkillData[0];
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static TBattleData GetBattleData(ushort battleID)
	{
		if (GData.mBattleDic.ContainsKey(battleID))
        {
			return GData.mBattleDic[battleID];
        }

		return new TBattleData(true);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void GetLeaderInfo(ref ushort charID, ref ushort wpID)
	{
		int Index;
		TCharacterData charData;

		// leaderIdx selects the slot in the active team whose character is read.
		Index = GData.BattleTeam[GData.mRoleData.BattleTeamUse].leaderIdx;
		{
			charData = FindCharacterByIndex(GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[Index]);

			charID = (ushort)charData.CardID;

			TWeaponData weaponData;
			// The weapon is taken from the first equipment slot.
			weaponData = FindWeaponByIndex((int)charData.EquipmentIndex[0]);
			wpID = (ushort)weaponData.EquipmentID;

			// wpID is unsigned, so this catches only 0, meaning no equipped weapon. The
			// character's default weapon from its battle data is then used.
			if (wpID <= 0)
			{
				TBattleCharData battleData;
				battleData = charData.BattleData();
				wpID = (ushort)battleData.wpID;
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static int GetTeamLv(byte teamIdx, bool isSup)
	{
		int Index;
		int teamLv = 0;
		int charCnt = 0;
		int maxIndex;
		TCharacterData charData;

		// A support team counts ten slots, and any other team counts the first six.
		maxIndex = isSup ? 10 : 6;
		for (Index = 0; Index < maxIndex; Index++)
		{
			// The friend slot and empty (negative) slots are left out of the average.
			if (Index != GData.BattleTeam[teamIdx].friendIdx && GData.BattleTeam[teamIdx].charIdx[Index] >= 0)
			{
				charData = FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[Index]);

				teamLv += (ushort)charData.Level;
				charCnt += 1;
			}
		}

		// This is an integer mean, so levels 10, 11 and 13 give 34/3 = 11. A team with no counted
		// members gives 0.
		return charCnt > 0 ? teamLv / charCnt : 0;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool IsSameChar(int charIndex, TBattleCharData charData2)
	{
        // 1. 캐릭터 ID가 같은가
        // 2. 캐릭터 팩션(PicID)이 같은가
        // 3. 캐릭터 모델(modelIdx)이 같은가
        // 위 3가지가 만족시 TRUE
        TCharacterData charData1 = FindCharacterByIndex(charIndex);

        // The ID compared is npcID, not charID, so different battle entries that share the NPC,
        // picture and model indexes count as the same character.
        TBattleCharData tBattleCharData1 = charData1.BattleData();
        if ((ushort)tBattleCharData1.npcID == (ushort)charData2.npcID
        && (ushort)tBattleCharData1.picID == (ushort)charData2.picID
        && (byte)tBattleCharData1.modelIdx == (byte)charData2.modelIdx)
            return true;

        return false;
	}
}
