/*
 * Works out heal amounts and applies buffs for battle skills and items. Both public routines take
 * the effect ID and the parameter array from item data when sourceIdx equals STAND_IDX_ITEM, and
 * from skill data otherwise. healFunc turns those parameters and the caster's and target's stats
 * into a non-negative integer heal. onBuff first calls isBuffHit, which rolls the shared
 * GData.mRandomSeed against skillPar[3] minus the target's resist. Only on a hit does it play the
 * sound and effect, build a TBuffInfo for insertBufState, refresh the battle UI, and possibly send
 * the target back to idle.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.CompilerServices;

public partial class BattleHit : MonoBehaviour {

    #region Function
    /// <summary>
    ///  calculation Skill healFunc RC
    /// </summary>
    /// <param name="skillID"></param>
    /// <param name="sourceIdx"></param>
    /// <param name="targetIdx"></param>
    /// <param name="isFatal"></param>
    /// <param name="isTargetOnStage">true if the target is a character on stage, false for a support member</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int healFunc(int skillID, byte sourceIdx, byte targetIdx, bool isFatal, bool isTargetOnStage) {

        // healVal stays 0 for every effect ID other than 5 and 71, so those skills return no heal.
        float healVal = 0;
        ushort skillEffID;
        ObscuredUShort[] skillPar;
        int healPar = 0;
        int charAtkVal = 0, skillHealVal = 0, targetHealVal = 0;

        // When sourceIdx is the item stand index, skillID is treated as an item ID, not a skill
        // ID.
        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            skillEffID = (ushort)GFunction.GetItemData(skillID).skillEffID;
        } else {
            skillEffID = (ushort)GFunction.GetSkillData(skillID).skillEffID;
        }

        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            skillPar = GFunction.GetItemData(skillID).skillPar;
        } else {
            skillPar = GFunction.GetSkillData(skillID).skillPar;
        }

        healPar = skillEffID;

        // healPar is only a copy of the effect ID. Effect 5 builds the heal from stats plus a
        // random part.
        if (healPar == 5) {
            // An item source adds neither caster heal nor caster attack, so only the rolled part
            // and the target's heal stat remain.
            skillHealVal = sourceIdx == (byte)BattleConst.STAND_IDX_ITEM ? 0 : BattleSys.getCharHeal(sourceIdx);
            // Random.Next excludes its upper bound, so the +1 makes skillPar[1] reachable. For
            // example, 10 and 20 give 10 to 20 inclusive.
            skillHealVal += GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
            charAtkVal = sourceIdx == (byte)BattleConst.STAND_IDX_ITEM ? 0 : BattleSys.getCharAtk(sourceIdx);
            if (isTargetOnStage) {
                targetHealVal = BattleSys.getCharHeal(targetIdx);
            } else {
                // Support members sit in SupTeam at targetIdx minus MAX_PEOPLE_NUM. Their heal
                // stat comes from card data, level, rarity and break count instead of live battle
                // state.
                TBattleCharData charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                targetHealVal = (int)GFunction.GetCharHeal(charData.heal, (int)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Level, (byte)charData.rareVal, (byte)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].BreakCount);
            }
            // Worked example: skillHealVal 60, charAtkVal 80, targetHealVal 40 and skillPar[2] 150
            // give (10 + 10 + 5) * 1.5 = 37.5.
            healVal = ((skillHealVal / 6f) + (charAtkVal / 8f) + (targetHealVal / 8f)) * ((ushort)skillPar[2] * 0.01f);
        } else if (healPar == 71) {//random recovery
            // Effect 71 ignores stats; the heal is an inclusive roll between skillPar[0] and
            // skillPar[1].
            healVal = GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
        }

        // The fatal bonus scales by the caster's bfDamageUp, found through modelToInfoIdx, and
        // applies only to on-stage targets.
        if (isTargetOnStage && isFatal) {
            healVal *= (float)BattleSys.mCharBattleInfo[(int)BattleSys.modelToInfoIdx(sourceIdx)].bfDamageUp;
        }

        // Flooring comes before the clamp, so 37.5 becomes 37.
        healVal = Mathf.Max(Mathf.FloorToInt(healVal), 0);//Fix!当治疗小于0的时候直接变成0不然就治疗变成伤害了
        return (int)healVal;
    }

    /// <summary>
    /// about buff stuff
    /// </summary>
    /// <param name="skillID"></param>
    /// <param name="sourceIdx"></param>
    /// <param name="targetIdx"></param>
    /// <param name="isTargetOnStage"></param>
    /// <param name="hitSound"></param>  
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void onBuff(int skillID, byte sourceIdx, byte targetIdx, bool isTargetOnStage, ushort hitSound) {
        // Passes string.Empty as the effect name, so the full overload skips playing a hit effect.
        onBuff(skillID, sourceIdx, targetIdx, isTargetOnStage, hitSound, string.Empty, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// process the buff effect of a skill or item on the target
    /// </summary>
    /// <param name="skillID"></param>
    /// <param name="sourceIdx"></param>
    /// <param name="targetIdx"></param>
    /// <param name="isTargetOnStage"></param>
    /// <param name="hitSound"></param>
    /// <param name="hitEffName"></param>
    /// <param name="hitEffPos"></param>
    /// <param name="hitEffRot"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void onBuff(int skillID, byte sourceIdx, byte targetIdx, bool isTargetOnStage, ushort hitSound, string hitEffName, Vector3 hitEffPos, Vector3 hitEffRot) {  
        int buffVal1;
        short buffTurn;
        ushort skillEffID;
        ObscuredUShort[] skillPar;

        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            skillEffID = (ushort)GFunction.GetItemData(skillID).skillEffID;
        } else {
            skillEffID = (ushort)GFunction.GetSkillData(skillID).skillEffID;
        }

        if (sourceIdx == (byte)BattleConst.STAND_IDX_ITEM) {
            skillPar = GFunction.GetItemData(skillID).skillPar;
        } else {
            skillPar = GFunction.GetSkillData(skillID).skillPar;
        }

        // skillPar[3] is the hit chance here. A failed roll leaves before any sound, effect, buff
        // or UI change. Effects 70, 91, 92 and 93 also read skillPar[3] as their turn count.
        if (!isBuffHit(skillEffID, (ushort)skillPar[3], targetIdx, isTargetOnStage)) {
            return;
        }

        // A hitSound of 0 means no sound.
        if (hitSound > 0) {
            MonoSingleton<AudioSys>.Inst.PlaySound(hitSound);
        }

        // The effect is pushed 80 units back on z. The flag passed to PlayEft is whether the
        // target index is below MAX_PEOPLE_NUM.
        if (hitEffName != string.Empty) {
            MecanimController hitCtrl = BattleSys.mMecaCtrlDic[targetIdx];
            EffectManager.PlayEft(hitEffName, hitCtrl.HitTransform, hitCtrl.mWorldTransform, (WorldObject2D)hitCtrl, hitEffPos + new Vector3(0, 0, -80f), hitEffRot, Vector3.zero, targetIdx < (byte)BattleConst.MAX_PEOPLE_NUM, hitCtrl.Position.y, ERenderLayer.HitEff);
        }

        // random value buff
        if (skillEffID < 58 || (skillEffID >= 63 && skillEffID <= 64) || (skillEffID >= 78 && skillEffID <= 79) || skillEffID >= 150) {
            // The buff value is an inclusive roll between skillPar[0] and skillPar[1], stored as
            // ushort. The effect ID ranges of the blocks below do not overlap, so one call inserts
            // at most one buff. IDs such as 65, 66 or 71 insert none but still reach the UI
            // update.
            buffVal1 = GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
            // A skillPar[2] of 0 means the buff lasts BUFF_INFINITY turns; 3 means three turns.
            buffTurn = (ushort)skillPar[2] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[2];
            TBuffInfo valueBuff = new TBuffInfo();
            valueBuff.buffID = skillEffID;
            valueBuff.buffVal1 = (ushort)buffVal1;
            valueBuff.buffVal2 = (ushort)0;
            valueBuff.buffTurn = buffTurn;
            insertBufState(valueBuff, targetIdx, isTargetOnStage);
        }

        // state buff without value
        if ((skillEffID >= 58 && skillEffID <= 62) || (skillEffID >= 67 && skillEffID <= 68)) {
            // State buffs carry no value, only a turn count taken from skillPar[2] the same way.
            buffTurn = (ushort)skillPar[2] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[2];
            TBuffInfo stateBuff = new TBuffInfo();
            stateBuff.buffID = skillEffID;
            stateBuff.buffVal1 = (ushort)0;
            stateBuff.buffVal2 = (ushort)0;
            stateBuff.buffTurn = buffTurn;
            insertBufState(stateBuff, targetIdx, isTargetOnStage);
        }

        // Effect 70 stores both bounds unrolled and takes its turns from skillPar[3] rather than
        // skillPar[2].
        if (skillEffID == 70) {
            buffTurn = (ushort)skillPar[3] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[3];
            TBuffInfo rangeBuff = new TBuffInfo();
            rangeBuff.buffID = skillEffID;
            rangeBuff.buffVal1 = skillPar[0];
            rangeBuff.buffVal2 = skillPar[1];
            rangeBuff.buffTurn = buffTurn;
            insertBufState(rangeBuff, targetIdx, isTargetOnStage);
        }

        // Effect 91 stores skillPar[0] as a fixed value and sets buffVal2 to 1.
        if (skillEffID == 91) {
            buffTurn = (ushort)skillPar[3] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[3];
            TBuffInfo fixedBuff = new TBuffInfo();
            fixedBuff.buffID = skillEffID;
            fixedBuff.buffVal1 = skillPar[0];
            fixedBuff.buffVal2 = (ushort)1;
            fixedBuff.buffTurn = buffTurn;
            insertBufState(fixedBuff, targetIdx, isTargetOnStage);
        }

        // Effect 92 rolls like the value buffs but also keeps skillPar[2] in buffVal2.
        if (skillEffID == 92) {
            buffVal1 = GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
            buffTurn = (ushort)skillPar[3] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[3];
            TBuffInfo randomBuff = new TBuffInfo();
            randomBuff.buffID = skillEffID;
            randomBuff.buffVal1 = (ushort)buffVal1;
            randomBuff.buffVal2 = skillPar[2];
            randomBuff.buffTurn = buffTurn;
            insertBufState(randomBuff, targetIdx, isTargetOnStage);
        }

        // Effect 93 rolls its value, leaves buffVal2 at 0 and takes its turns from skillPar[3].
        if (skillEffID == 93) {
            buffVal1 = GData.mRandomSeed.Next((ushort)skillPar[0], (ushort)skillPar[1] + 1);
            buffTurn = (ushort)skillPar[3] == 0 ? (short)BattleConst.BUFF_INFINITY : (short)(ushort)skillPar[3];
            TBuffInfo speBuff = new TBuffInfo();
            speBuff.buffID = skillEffID;
            speBuff.buffVal1 = (ushort)buffVal1;
            speBuff.buffVal2 = (ushort)0;
            speBuff.buffTurn = buffTurn;
            insertBufState(speBuff, targetIdx, isTargetOnStage);
        }

        // For indexes at or above MAX_PEOPLE_NUM, only on-stage targets get a boss state refresh.
        // Lower indexes get the per-character buff display instead.
        if (targetIdx >= (byte)BattleConst.MAX_PEOPLE_NUM) {
            if (isTargetOnStage) {
                MonoSingleton<UI_Battle>.Inst.Info_BossState_StateSet(targetIdx, false);
            }
        } else {
            // Effect 67 triggers checkFatalEff on the target.
            if (skillEffID == 67) {
                BattleSys.checkFatalEff(targetIdx);
            }
            // Effects 59 and 68 clear the target's defend flag, then rerun checkAllMask.
            if (skillEffID == 68 || skillEffID == 59) {
                BattleSys.mCharBattleInfo[(int)BattleSys.modelToInfoIdx(targetIdx)].isDefend = false;
                BattleSys.checkAllMask(targetIdx);
            }
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(targetIdx);
        }

        // Effect 58 marks the target's controller transparent, only for on-stage targets.
        if (skillEffID == 58 && isTargetOnStage) {
            BattleSys.mMecaCtrlDic[targetIdx].Transparent = true;
        }

        // Only effects 30, 54, 59, 67, 68 and 79 can force idle. These are the same IDs that
        // isBuffHit checks against a resist.
        if (skillEffID != 30 && skillEffID != 54 && skillEffID != 59 && skillEffID != 67 && skillEffID != 68 && skillEffID != 79) {
            return;
        }
        if (!isTargetOnStage) {
            return;
        }

        MecanimController targetCtrl = BattleSys.mMecaCtrlDic[targetIdx];
        // A controller that is playing, moving or flying is left alone, so forcing idle does not
        // cut its current action.
        if (targetCtrl.IsPlaying() || targetCtrl.IsOnMove || targetCtrl.isOnFly) {
            return;
        }
        BattleSys.setCharIdle(targetIdx);
    }

    /// <summary>
    ///  checks whether the buff hits the target, taking its resistances into account
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool isBuffHit(ushort skillEffID, ushort skillProb, byte targetIdx, bool isTargetOnStage) {
        // The roll is 0 to 99. It is drawn even for IDs that always hit, so it advances the shared
        // random sequence on every call.
        int buffRand = GData.mRandomSeed.Next(0, 100);
        int resist;
        TBattleCharData charData;

        // Each resisted effect hits when roll < skillProb - resist. With a chance of 80 and a
        // resist of 30, rolls 0 to 49 hit (50%). A resist at or above the chance never hits.
        if (skillEffID == 30) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharFireResist(targetIdx);
            } else {
                // A support member's resist comes from static card data, not live battle state.
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.fireResist;
            }
            return buffRand < skillProb - resist;
        }

        if (skillEffID == 54) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharColdResist(targetIdx);
            } else {
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.coldResist;
            }
            return buffRand < skillProb - resist;
        }

        if (skillEffID == 59) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharMindResist(targetIdx);
            } else {
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.mindResist;
            }
            return buffRand < skillProb - resist;
        }

        if (skillEffID == 67) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharFearResist(targetIdx);
            } else {
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.fearResist;
            }
            return buffRand < skillProb - resist;
        }

        if (skillEffID == 68) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharPalsyResist(targetIdx);
            } else {
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.palsyResist;
            }
            return buffRand < skillProb - resist;
        }

        if (skillEffID == 79) {
            if (isTargetOnStage) {
                resist = BattleSys.getCharDisableResist(targetIdx);
            } else {
                charData = GFunction.GetBattleCharData((ushort)BattleSys.SupTeam[targetIdx - (byte)BattleConst.MAX_PEOPLE_NUM].CardId);
                resist = (byte)charData.disableResist;
            }
            return buffRand < skillProb - resist;
        }

        // these buffs hit with a fixed chance
        if (skillEffID == 29
            || (skillEffID >= 32 && skillEffID <= 48)
            || (skillEffID >= 50 && skillEffID <= 53)
            || skillEffID == 61
            || (skillEffID >= 200 && skillEffID <= 212)) {
            // skillProb is ignored for these IDs; a roll of 0 to 69 hits.
            return buffRand < 70;
        }

        // Every other effect ID hits without a roll check, whatever skillProb says.
        return true;
    }

    #endregion

}
