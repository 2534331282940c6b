/*
 * Sets up combatants as they enter or return to a battle. Each init routine deploys a model
 * through the battle UI, puts it in an idle pose, replaces its per-character battle info,
 * registers it with BattleSet where one applies, and then chooses an AI mode. Model indexes below
 * BattleConst.MAX_PEOPLE_NUM read the player side (BattleTeam). Higher indexes read EnemyTeam
 * through modelToTeamIdx, and mCharBattleInfo is always reached through modelToInfoIdx. Weapon and
 * attack-order lookups fall back from an indexed weapon or an AI loadout to the character's
 * default wpID. getAtkID turns a slot in a combatant's attack order into a skillConsumeAy entry,
 * and the reborn, listing and timing code all reuse it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    public static void setEnemyInitState(byte battleIdx, ushort charID, ushort aiID, byte level, bool isBoss, bool isDashIn)
    {
        // The enemy's weapon comes from its AI data if set, otherwise from the character default,
        // and its attack order is derived from that weapon ID.
        ushort weaponID = GetEnemyWeapon(charID, aiID);
        MonoSingleton<UI_Battle>.Inst.DeployModel(battleIdx, charID, weaponID, GFunction.GetWeaponAtkOrderFromID(weaponID), isBoss);

        setCharIdle(battleIdx);

        mCharBattleInfo[modelToInfoIdx(battleIdx)] = new TCharBattleInfo(true);
        BattleSet.SetEnemyTeam(modelToTeamIdx(battleIdx), charID, aiID, level, isBoss);

        // The AI mode and aiID are only assigned in PVE mode.
        if (isPveMode)
        {
            // An aiID of 0 gets PLAYER mode with AI ID 0, and a warning is logged.
            if (aiID == 0)
            {
                mMecaCtrlDic[battleIdx].modAI.setAIMode((byte)EAIType.PLAYER, 0);
                mCharBattleInfo[modelToInfoIdx(battleIdx)].aiID = 0;

                ShowBattleLogWarning(battleIdx + " : " + charID + " : AI 0");
            }
            else
            {
                // The default battle mode, Defence mode or isNeedRandAct give PLAYER mode (acting
                // on its own); any other mode gives ALLY mode.
                if (battleMode == default(EBattle) || battleMode == EBattle.Defence || isNeedRandAct)
                {
                    mMecaCtrlDic[battleIdx].modAI.setAIMode((byte)EAIType.PLAYER, aiID);
                }
                else
                {
                    mMecaCtrlDic[battleIdx].modAI.setAIMode((byte)EAIType.ALLY, aiID);
                }

                mCharBattleInfo[modelToInfoIdx(battleIdx)].aiID = aiID;
            }
        }

        if (isDashIn)
        {
            // A dash-in entry moves the deployed model along x by DIST_START_DASH.
            mMecaCtrlDic[battleIdx].Position += new Vector3(BattleConst.DIST_START_DASH, 0, 0);
        }

        ShowBattleLog(battleIdx + "¿« " + charID + "∏∂¿Œ¥ı AI : " + aiID + " Lv : " + getCharLv(battleIdx)
                                                 + " HP : " + getCharMaxHp(battleIdx)
                                                 + " Atk : " + getCharAtk(battleIdx)
                                                 + " Def : " + getCharDef(battleIdx)
                                                 + " Heal :" + getCharHeal(battleIdx));
    }

    public static void setPvpInitState(byte standIdx, TPvpInfo playerInfo)
    {
        // PVP models use the player's own weapon card and saved attack order, unwrapped from
        // obscured bytes, and are never deployed as bosses.
        MonoSingleton<UI_Battle>.Inst.DeployModel(standIdx, (ushort)playerInfo.charID, (ushort)playerInfo.weapon.cardID,
            GFunction.ObscuredByteAryToByteAry(playerInfo.atkOrder), false);

        setCharIdle(standIdx);

        mCharBattleInfo[modelToInfoIdx(standIdx)] = new TCharBattleInfo(true);

        BattleSet.SetPvpTeam(standIdx, playerInfo);

        if (!isPveMode)
        {
            // Outside PVE the first attack-order slot is preselected as the skill, and every stand
            // takes the shared mPvpAiMode with AI ID 0.
            mCharBattleInfo[modelToInfoIdx(standIdx)].skill = getAtkID(standIdx, 0);

            mMecaCtrlDic[standIdx].modAI.setAIMode((byte)mPvpAiMode, 0);
            mCharBattleInfo[modelToInfoIdx(standIdx)].aiID = 0;
        }

        ShowBattleLog(standIdx + "¿« " + playerInfo.charID + " Lv : " + getCharLv(standIdx)
                                                 + " HP : " + getCharMaxHp(standIdx)
                                                 + " Atk : " + getCharAtk(standIdx)
                                                 + " Def : " + getCharDef(standIdx)
                                                 + " Heal :" + getCharHeal(standIdx));
    }

    public static void setConnectLeaderInitState(byte modelIdx, ushort charID, ushort weaponID)
    {
        // A connect leader gets no attack order, no battle info reset and no team registration;
        // only the model, its idle pose and ALLY mode are set.
        MonoSingleton<UI_Battle>.Inst.DeployModel(modelIdx, charID, weaponID, null, false);

        setCharIdle(modelIdx);

        mMecaCtrlDic[modelIdx].modAI.setAIMode((byte)EAIType.ALLY, 0);
    }

    public static void setCharReborn(byte idx)
    {
        // Collider and AI are switched back on and the battle info is rebuilt before the
        // side-specific steps below.
        mMecaCtrlDic[idx].boxColliderSwitch = true;
        mMecaCtrlDic[idx].modAI.enabled = true;

        mCharBattleInfo[modelToInfoIdx(idx)] = new TCharBattleInfo(true);

        if (idx < BattleConst.MAX_PEOPLE_NUM)
        {
            // A revived player character restarts at attack slot 0, with its attack bar, UI box,
            // masks, idle pose and AI toggle restored.
            mCharBattleInfo[modelToInfoIdx(idx)].skill = getAtkID(idx, 0);

            mMecaCtrlDic[idx].ResetCurAtkAniIdx();

            // The bar is set from the slot-0 skill's consumeVal, cast to byte, so values above 255
            // wrap.
            setMyTeamAtkBar(idx, 1, (byte)mCharBattleInfo[modelToInfoIdx(idx)].skill.consumeVal);

            MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(idx, 0);

            checkAllMask(idx);

            setCharIdle(idx);

            // The revived character follows the current isClickAI setting.
            aiOnOff(isClickAI, idx);
        }
        else
        {
            // A revived enemy only resets its attack index, pose and AI timer.
            mMecaCtrlDic[idx].ResetCurAtkAniIdx();

            setCharIdle(idx);

            mMecaCtrlDic[idx].modAI.resetTime();
        }
    }

    public static void setCharIdle(byte idx)
    {
        // Pose priority: models at or past STAND_OVER_FIELD always use Ready, then Defense while
        // defending, then Weak for any listed buff, otherwise Ready.
        if (idx >= BattleConst.STAND_OVER_FIELD)
        {
            mMecaCtrlDic[idx].Play(ESkillAnimation.Ready);
            return;
        }

        if (mCharBattleInfo[modelToInfoIdx(idx)].isDefend)
        {
            mMecaCtrlDic[idx].Play(ESkillAnimation.Defense);
            return;
        }

        // The buff list is copied, so the loop reads a snapshot of the team's BuffState.
        List<TBuffInfo> buffList = (idx < BattleConst.MAX_PEOPLE_NUM)
                                        ? new List<TBuffInfo>(BattleTeam[idx].BuffState)
                                        : new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int loopIdx = 0; loopIdx < buffList.Count; loopIdx++)
        {
            ushort buffID = (ushort)buffList[loopIdx].buffID;

            // Any buff in this fixed set shows the Weak pose; the first match returns.
            if (buffID == 30 || buffID == 54 || buffID == 59 || buffID == 67 || buffID == 68 || buffID == 79)
            {
                mMecaCtrlDic[idx].Play(ESkillAnimation.Weak);
                return;
            }
        }

        mMecaCtrlDic[idx].Play(ESkillAnimation.Ready);
    }

    static void setBattleBackground()
    {
        // Nonzero map IDs are collected and one is drawn with GData.mRandomSeed. For map
        // {0,12,0,7} the list is {12,7} and Next(0,2) picks index 0 or 1. With no nonzero entries
        // the fixed ID 5 is used.
        List<ushort> mapList = new List<ushort>();

        int mapIdx = 0;

        while (mapIdx < mBattleData.map.Length)
        {
            if (mBattleData.map[mapIdx] > 0)
                mapList.Add(mBattleData.map[mapIdx]);

            ++mapIdx;
        }

        ushort bgMapID = (mapList.Count > 0) ? mapList[GData.mRandomSeed.Next(0, mapList.Count)] : (ushort)5;

        MonoSingleton<UI_Battle>.Inst.UIport_BackGroundControl(bgMapID);
    }

    public static ushort GetWeaponID(ushort charID, int wpIndex)
    {
        ushort weaponID = 0;

        // Any wpIndex of 0 or above reads the indexed weapon; a weapon ID of 0 there is logged but
        // still returned, with no fallback.
        if (wpIndex > -1)
        {
            TWeaponData pWeapon = GFunction.FindWeaponByIndex(wpIndex);

            weaponID = (ushort)pWeapon.WeaponData.weaponID;

            if (weaponID == 0)
                ShowBattleLog(charID + "√≥∏Ææ»µ ...");

            return weaponID;
        }

        // A negative wpIndex falls back to the character's default wpID.
        TBattleCharData pBattleChar = GFunction.GetBattleCharData(charID);

        return (ushort)pBattleChar.wpID;
    }
    public static byte[] GetWeaponAtkOrder(ushort charID, int wpIndex)
    {
        // This mirrors GetWeaponID: the indexed weapon's AtkOrderVal is expanded into an array,
        // and otherwise the order comes from the default weapon ID.
        if (wpIndex > -1)
        {
            TWeaponData pWeapon = GFunction.FindWeaponByIndex(wpIndex);

            byte atkOrder = (byte)pWeapon.AtkOrderVal;

            return GFunction.GetWeaponAtkOrderAry(atkOrder);
        }

        TBattleCharData pBattleChar = GFunction.GetBattleCharData(charID);

        ushort weaponID = (ushort)pBattleChar.wpID;

        return GFunction.GetWeaponAtkOrderFromID(weaponID);
    }

    public static ushort GetEnemyWeapon(ushort charID, ushort aiID)
    {
        TAI pAI = GFunction.GetAIData(aiID);

        ushort weaponID = (ushort)pAI.wpEquip;

        // An AI wpEquip of 0 means none is set, so the character default is used.
        if (weaponID != 0)
            return weaponID;

        TBattleCharData pBattleChar = GFunction.GetBattleCharData(charID);

        return (ushort)pBattleChar.wpID;
    }

    private static TEquipInfo GetNpcWeapon(ushort charID, ushort weaponID)
    {
        // A weaponID of 0 selects the character's default weapon.
        if (weaponID < 1)
        {
            TBattleCharData pBattleChar = GFunction.GetBattleCharData(charID);

            weaponID = (ushort)pBattleChar.wpID;
        }

        TWeapon pData = GFunction.GetWeaponData(weaponID);

        TEquipInfo pWeapon = new TEquipInfo(true);

        pWeapon.cardID = pData.weaponID;
        // Random.Next excludes its upper bound, so +1 makes maxAtk reachable: min 10, max 15 gives
        // Next(10,16), one of 10 to 15.
        pWeapon.val = GData.mRandomSeed.Next(pData.minAtk, pData.maxAtk + 1);

        return pWeapon;
    }
    private static ObscuredByte[] GetNpcAtkOrder(ushort weaponID)
    {
        return GFunction.ByteAryToObscuredByteAry(GFunction.GetWeaponAtkOrderFromID(weaponID));
    }
    private static TEquipInfo GetNpcArmor(ushort armorID)
    {
        TEquipInfo pArmor = new TEquipInfo(true);

        TArmor pData = GFunction.GetArmorData(armorID);

        pArmor.cardID = (ushort)pData.armorID;
        // The same inclusive draw is used for defence, from minDef to maxDef.
        pArmor.val = GData.mRandomSeed.Next(pData.minDef, pData.maxDef + 1);

        return pArmor;
    }

    public static TBattleCharData getBattleCharData(byte idx)
    {
        return GFunction.GetBattleCharData(mMecaCtrlDic[idx].CharID);
    }
    public static ushort getNpcID(byte idx)
    {
        return (ushort)getBattleCharData(idx).npcID;
    }
    public static TSkillConsume getAtkID(byte idx)
    {
        // The current slot comes from the model's CurAtkAniIdx.
        return getAtkID(idx, mMecaCtrlDic[idx].CurAtkAniIdx);
    }
    public static TSkillConsume getAtkID(byte idx, int atkIdx)
    {
        ObscuredByte[] atkOrder = (idx < BattleConst.MAX_PEOPLE_NUM)
                                        ? BattleTeam[idx].AtkOrder
                                        : EnemyTeam[modelToTeamIdx(idx)].AtkOrder;

        // Attack-order entries are 1-based skill numbers: an entry of 2 selects skillConsumeAy[1].
        return getBattleCharData(idx).skillConsumeAy[(byte)atkOrder[atkIdx] - 1];
    }

    public static List<TSkillConsume> getAllAtkID(byte idx)
    {
        List<TSkillConsume> atkList = new List<TSkillConsume>();

        // At most three slots are collected; the slot where isNotNextAtk reports a stop is still
        // added before the loop breaks.
        for (int loopIdx = 0; loopIdx < 3; loopIdx++)
        {
            atkList.Add(getAtkID(idx, loopIdx));

            if (isNotNextAtk(idx, loopIdx))
                break;
        }

        return atkList;
    }

    private static TFatalConsume getFatalSkillID(byte idx)
    {
        return getBattleCharData(idx).spSkillID;
    }
    private static float getAtkActTime(byte idx)
    {
        ObscuredByte[] atkOrder = (idx < BattleConst.MAX_PEOPLE_NUM)
                                        ? BattleTeam[idx].AtkOrder
                                        : EnemyTeam[modelToTeamIdx(idx)].AtkOrder;

        byte atkOrderIdx = (byte)atkOrder[mMecaCtrlDic[idx].CurAtkAniIdx];

        // Order values 1 to 3 map to the Attack_1 to Attack_3 predicted times; any other value
        // yields 0.
        switch (atkOrderIdx)
        {
            case 1:
                return mMecaCtrlDic[idx].GetPredictTime(ESkillAnimation.Attack_1);

            case 2:
                return mMecaCtrlDic[idx].GetPredictTime(ESkillAnimation.Attack_2);

            case 3:
                return mMecaCtrlDic[idx].GetPredictTime(ESkillAnimation.Attack_3);
        }

        return 0.0f;
    }
}

/// <summary> AI.aiMode of an enemy: ALLY waits to be driven from outside, PLAYER acts on its own in the enemy round. </summary>
public enum EAIType : byte
{
    ALLY = 0,
    PLAYER = 1
}
