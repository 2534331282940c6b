/*
 * Loads three binary tables (battle characters, character exceed entries and skills) into the
 * static dictionaries of the partial GData class, one coroutine per table. Each coroutine creates
 * a PacketData and yields while LoadTextAstData reads the named file. It then clears its
 * dictionary, reads a record count and parses that many fixed-layout records through sequential
 * Get<T> calls. When a key repeats, only the first record is kept, and each coroutine ends by
 * releasing the buffer and calling UI_Downloading's GoNext. Because reads are purely sequential,
 * the order and width of every Get must match the file layout exactly.
 */
#pragma warning disable 1591
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class GData
{
	public static IEnumerator LoadBattleCharData()
	{
		PacketData pPD = new PacketData();
		yield return pPD.LoadTextAstData(GConst.FILE_NAME_CHAR_DATA);

		// The clear runs only after the load has finished, so the previous entries remain in the
		// dictionary while the file is loading.
		mBattleCharDic.Clear();
		
		// An empty result skips parsing, which leaves the dictionary empty, but GoNext below is
		// still called.
		if (pPD.Size > 0)
		{
			// This table's count is read as a uint, while the exceed and skill loaders read an
			// int, so each file must store its count at the matching width.
			uint lCharCount = pPD.Get<uint>();

			for (int lCharPos = 0; lCharPos < lCharCount; lCharPos++)
			{
				TBattleCharData lCharData = new TBattleCharData(true);
				lCharData.charID = pPD.Get<ushort>();
				lCharData.npcID = pPD.Get<ushort>();
				lCharData.picID = pPD.Get<ushort>();
				lCharData.modelIdx = pPD.Get<byte>();
				
				lCharData.actionID = pPD.Get<ushort>();
				lCharData.occuType = pPD.Get<byte>();
				lCharData.wpType = pPD.Get<byte>();
				lCharData.wpID = pPD.Get<ushort>();
				lCharData.rareVal = pPD.Get<byte>();
				
				// skillConsume
				for(byte lConsumePos=0; lConsumePos < lCharData.skillConsumeAy.Length; lConsumePos++)
				{
					TSkillConsume lSkillConsume = new TSkillConsume(true);
					// The number of entries comes from skillConsumeAy.Length, which the
					// constructor sets, not from the file, so the file must hold exactly that many
					// skillID, consumeVal and skillType triples.
					lSkillConsume.skillID = pPD.Get<ushort>();
					lSkillConsume.consumeVal = pPD.Get<byte>();
					lSkillConsume.skillType = pPD.Get<byte>();
					lCharData.skillConsumeAy[lConsumePos] = lSkillConsume;
				}
				
				// spSkill
				TFatalConsume lFatalConsume = new TFatalConsume(true);
				lFatalConsume.skillID = pPD.Get<ushort>();
				lFatalConsume.consumeVal = pPD.Get<byte>();
				lFatalConsume.fatalType = pPD.Get<byte>();
				lCharData.spSkillID = lFatalConsume;
				
				// leader Skill
				TSkillUnlock lSkillUnlock = new TSkillUnlock(true);
				lSkillUnlock.skillID = pPD.Get<ushort>();
				lSkillUnlock.stageID = pPD.Get<uint>();
				lCharData.leaderSkill = lSkillUnlock;
				
				// skill
				for(byte lSkillPos=0; lSkillPos < lCharData.charSkill.Length; lSkillPos++)
				{
					// Each entry reads a ushort skillID and then a uint stageID, the same layout
					// as the leader skill above.
					lSkillUnlock.skillID = pPD.Get<ushort>();
					lSkillUnlock.stageID = pPD.Get<uint>();
					lCharData.charSkill[lSkillPos] = lSkillUnlock;
				}
				
				lCharData.lifeVal = pPD.Get<byte>();
				
				// hp
				TCharAbility lAbility = new TCharAbility(true);
				// The hp, atk, def and heal blocks share one layout, read in this order: ushort
				// baseNum, uint maxNum, byte power and uint breakBonus.
				lAbility.baseNum = pPD.Get<ushort>();
				lAbility.maxNum = pPD.Get<uint>();
				lAbility.power = pPD.Get<byte>();
				lAbility.breakBonus = pPD.Get<uint>();
				lCharData.hp = lAbility;
				
				// atk
				lAbility.baseNum = pPD.Get<ushort>();
				lAbility.maxNum = pPD.Get<uint>();
				lAbility.power = pPD.Get<byte>();
				lAbility.breakBonus = pPD.Get<uint>();
				lCharData.atk = lAbility;
				
				// def
				lAbility.baseNum = pPD.Get<ushort>();
				lAbility.maxNum = pPD.Get<uint>();
				lAbility.power = pPD.Get<byte>();
				lAbility.breakBonus = pPD.Get<uint>();
				lCharData.def = lAbility;
				
				// heal
				lAbility.baseNum = pPD.Get<ushort>();
				lAbility.maxNum = pPD.Get<uint>();
				lAbility.power = pPD.Get<byte>();
				lAbility.breakBonus = pPD.Get<uint>();
				lCharData.heal = lAbility;
				
				lCharData.critical = pPD.Get<byte>();
				lCharData.fireResist = pPD.Get<byte>();
				lCharData.coldResist = pPD.Get<byte>();
				lCharData.mindResist = pPD.Get<byte>();
				lCharData.fearResist = pPD.Get<byte>();
				lCharData.palsyResist = pPD.Get<byte>();
				lCharData.disableResist = pPD.Get<byte>();
				lCharData.baseWeight = pPD.Get<byte>();
				lCharData.buyCost = pPD.Get<uint>();
				lCharData.crystalKind = pPD.Get<byte>();
				lCharData.exchangeNum = pPD.Get<ushort>();
				lCharData.giveExpID = pPD.Get<ushort>();
				lCharData.canSell = pPD.Get<byte>();
				lCharData.race = pPD.Get<byte>();
				lCharData.sex = pPD.Get<byte>();
				
				lCharData.equipCoef1 = pPD.Get<byte>();
				lCharData.equipCoef2 = pPD.Get<byte>();
				lCharData.equipCoef3 = pPD.Get<byte>();
				lCharData.equipCoef4 = pPD.Get<byte>();
				lCharData.equipCoef5 = pPD.Get<byte>();
				
				lCharData.bornCity = pPD.Get<byte>();
				lCharData.live2DActionId = pPD.Get<ushort>();
				
				// other skill
				for(int lOtherPos = 0; lOtherPos < lCharData.otherSkill.Length; lOtherPos++)
					lCharData.otherSkill[lOtherPos] = pPD.Get<ushort>();

				// A record whose charID is already present is dropped. Its bytes have still been
				// read, so the stream stays aligned for the next record.
				if (!mBattleCharDic.ContainsKey((ushort)lCharData.charID))
					mBattleCharDic.Add((ushort)lCharData.charID, lCharData);
			}
		}

		pPD.Clear();
		pPD = null;

		// This is reached whether or not any records were parsed, so the download sequence always
		// advances past this table.
		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

	public static IEnumerator LoadCharExceedData()
	{
		PacketData pPD = new PacketData();
		yield return pPD.LoadTextAstData(GConst.FILE_NAME_EXCEED_DATA);

		mCharExceedDic.Clear();
		
		if (pPD.Size > 0)
		{
            // With a zero or negative count the loop does not run and the dictionary stays empty.
            int lExceedCount = pPD.Get<int>();

            for (int lExceedPos = 0; lExceedPos < lExceedCount; lExceedPos++)
            {
                TCharExceed lCharExceed = new TCharExceed(true);
                lCharExceed.beforeID = pPD.Get<ushort>();
                lCharExceed.afterID = pPD.Get<ushort>();

                TItemComsume lItemComsume = new TItemComsume(true);

                // The number of material entries comes from material.Length, which is set by the
                // constructor, not stored in the file.
                for(int lPos = 0; lPos < lCharExceed.material.Length; lPos++)
                {
                    lItemComsume = pPD.Get<TItemComsume>(lItemComsume);
                    lCharExceed.material[lPos] = lItemComsume;
                }

                // costMoney follows all material entries, so a change in the material count shifts
                // this read.
                lCharExceed.costMoney = pPD.Get<uint>();

                // Entries are keyed by beforeID, and the first record for a given beforeID wins.
                if (!mCharExceedDic.ContainsKey(lCharExceed.beforeID))
                    mCharExceedDic.Add(lCharExceed.beforeID, lCharExceed);      
            }
		}

		pPD.Clear();
		pPD = null;

		MonoSingleton<UI_Downloading>.Inst.GoNext();
	}

    public static IEnumerator LoadSkillData()
    {
        PacketData pPD = new PacketData();
        yield return pPD.LoadTextAstData(GConst.FILE_NAME_SKILL_DATA);

        mSkillDic.Clear();

        if (pPD.Size > 0)
        {
            int lSkillCount = pPD.Get<int>();

            for (int lSkillPos = 0; lSkillPos < lSkillCount; lSkillPos++)
            {
                TSkill lSkill = new TSkill(true);
                lSkill.skillID = pPD.Get<ushort>();
                lSkill.dashPos = pPD.Get<byte>();
                lSkill.skillEffID = pPD.Get<ushort>();
                lSkill.hitCount = pPD.Get<byte>();

                // The number of skillPar values comes from the array length set by the
                // constructor, with one ushort read per slot.
                for(int lPos = 0; lPos < lSkill.skillPar.Length; lPos++)
                    lSkill.skillPar[lPos] = pPD.Get<ushort>();

                lSkill.effSubject = pPD.Get<byte>();

                // A duplicate skillID keeps the first record that was read.
                if (!mSkillDic.ContainsKey(lSkill.skillID))
                    mSkillDic.Add(lSkill.skillID, lSkill);
            }
        }

        pPD.Clear();
        pPD = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

}
