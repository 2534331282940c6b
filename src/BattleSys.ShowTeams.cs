/*
 * Places the combatants for a battle and tears the battle state down afterwards. showEnemy sets up
 * one wave's monsters and records that wave's drop and prize. showMyTeam places the player's team,
 * the friend and the connect-mode leaders at the start of a battle, then applies leader skills and
 * the explore buff. showMyTeamRestart rebuilds the team from BattleMemory.loadBattleTeam and
 * writes back the saved per-character state. battleEnd reports the accumulated damage and then
 * clears every per-battle collection and releases the shared singletons.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public partial class BattleSys : MonoBehaviour 
{
    private static bool showEnemy(uint waveNow)
    {
        byte boss = 0;
        TMonsterInfo mInfo = new TMonsterInfo();
        TBattleWave wave = new TBattleWave();
        
        // waveNow is 1-based, so wave 1 reads element 0.
        wave = mBattleWave[(int)waveNow - 1];
        boss = (byte)wave.boss;

        for (int i = 0; i < wave.monsterList.Count; i++)
        {
            mInfo = wave.monsterList[i];

            // Monsters without a valid stand slot are logged and skipped, so they are never
            // placed.
            if ((byte)mInfo.idx == BattleConst.STAND_IDX_NULL)
            {
                ShowBattleLogWarning("標準怪物種類[" + mInfo.idx + "]的角色位置異常，數值[" + mInfo.monsterID + "]的角色位置異常，數值[" + mInfo.lv);
                continue;
            }
            // The boss flag comes from the boss byte at offset idx - MAX_PEOPLE_NUM. Enemy slots
            // start at MAX_PEOPLE_NUM, so the first enemy slot uses offset 0 and slot
            // MAX_PEOPLE_NUM + 2 uses offset 2.
            setEnemyInitState((byte)mInfo.idx, mInfo.monsterID, mInfo.aiID, mInfo.lv,
                GFunction.GetBit0_7(boss, (byte)mInfo.idx - BattleConst.MAX_PEOPLE_NUM) > 0, nowWave > 1);
        }
        mDropIdx = wave.dropIdx;
        mPrize = wave.prizeRare;
        // Returns true whenever the boss byte is nonzero, even if the flagged slots were skipped
        // above.
        return boss > 0 ? true : false;
    }

    private static void battleEnd(bool isWin) 
    {
        // The accumulated damage is reported once and then zeroed, so the next battle does not
        // count it again.
        if (mEnemyTurnDamageHP > 0)
        {
            GMissionMgr.UpdateMissionCondDamage((ObscuredInt)mEnemyTurnDamageHP, (ObscuredInt)mBattleMode);
            mEnemyTurnDamageHP = 0;
        }

        // Resets the battle data and clears every per-battle collection before the singletons
        // release their resources.
        mBattleData = new TBattleData(true);
        mBattleSN = 0;
        mMecaCtrlDic.Clear();
        mAtkCmdInfo.Clear();
        mBattleWave.Clear();
        mPvpInfo.Clear();
        mExploreBuff.Clear();

        mAtkSoundDic.Clear();
        mDieSoundDic.Clear();

        MonoSingleton<FatalSkillSys>.Inst.Release();

        MonoSingleton<MMS>.Inst.PartialRelease(false);

        MonoSingleton<RMS>.Inst.DoClearUnusedObj();
    }

    private static void showMyTeam(ushort teamIdx)
    {
        // In Class and Robbery modes only the main slots (0 to MAX_PEOPLE_NUM - 1) are read. Other
        // modes read the whole charIdx array, and the slots beyond the main ones feed the support
        // team.
        int max2 = (battleMode != EBattle.Class && battleMode != EBattle.Robbery) ? GData.BattleTeam[teamIdx].charIdx.Length : BattleConst.MAX_PEOPLE_NUM;
        for (byte i = 0; i < max2; i++)
        {
            // The friend's slot is skipped here and filled after the loop, only when a friend card
            // is present.
            if (i == GData.BattleTeam[teamIdx].friendIdx)
                continue;

            // -1 marks an empty slot.
            if (GData.BattleTeam[teamIdx].charIdx[i] == -1)
                continue;

            TCharacterData charData = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[i]);

            // Characters with no life left are not placed.
            if (charData.life > 0)
            {
                if (i < BattleConst.MAX_PEOPLE_NUM)
                {
                    setMyTeamInitState((byte)i, (byte)i);
                }
                else
                {
                    // Slot MAX_PEOPLE_NUM + 1 becomes support index 1, keeping i as its team
                    // index.
                    BattleSet.SetSupTeam(i - BattleConst.MAX_PEOPLE_NUM, i);
                }
            }
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery && mFriend.cardID != 0)
        {
            setMyTeamInitState(GData.BattleTeam[(ushort)mTeamIdx].friendIdx, GData.BattleTeam[(ushort)mTeamIdx].friendIdx);
        }

        if (battleMode == EBattle.Connect)
        {
            // Iterating a copy means changes to ConnectBattle.mPlayerInfo during setup cannot
            // break the enumeration.
            Dictionary<ObscuredUInt, TConnectBattlePlayer> playerT = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(ConnectBattle.mPlayerInfo);

            foreach (var item in playerT)
            {
                TConnectBattlePlayer player = item.Value;
                setConnectLeaderInitState(player.modelIdx, (ushort)player.headPicID, player.weaponID);
            }
        }

        TCharacterData hp = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[GData.BattleTeam[teamIdx].leaderIdx]);
        TBattleCharData hBC = hp.BattleData();
        TSkillUnlock hLS = hBC.leaderSkill;
        // The leader skill applies when it has an ID and either needs no stage (stageID 0) or its
        // stage is fully cleared.
        if (hLS.skillID > 0 && (hLS.stageID == 0 || GFunction.ChkStageAllClear((int)(uint)hLS.stageID)))
        {
            BattleSet.setLeaderSkill(hLS, false);
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery && (bool)mFriend.isOpenSkill && mFriend.cardID != 0)
        {
            TBattleCharData toBattleFriendChar = GFunction.GetBattleCharData(mFriend.cardID);
            TSkillUnlock unlockFriend = toBattleFriendChar.leaderSkill;
            // The friend's leader skill needs isOpenSkill and bit 0 of skillOn set.
            if (unlockFriend.skillID > 0 && GFunction.GetBit0_7((byte)mFriend.skillOn, 0) == 1)
            {
                BattleSet.setLeaderSkill(unlockFriend, false);
            }
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery)
        {
            BattleSet.setExploreBuff();
        }
    }

    private static void showMyTeamRestart()
    {
        // Works on a copy, so changes to BattleMemory.loadBattleTeam during setup do not affect
        // either loop.
        List<TMyTeamMemoryInfo> loadBattleTeamCopy = new List<TMyTeamMemoryInfo>(BattleMemory.loadBattleTeam);
        // The first pass only places characters: stand slots at or above MAX_PEOPLE_NUM go to the
        // support team and the rest to the field.
        for (int i = 0; i < loadBattleTeamCopy.Count; i++)
        {
            TMyTeamMemoryInfo data = loadBattleTeamCopy[i];

            if ((byte)data.standIdx >= BattleConst.MAX_PEOPLE_NUM)
            {
                BattleSet.SetSupTeam((byte)data.standIdx - BattleConst.MAX_PEOPLE_NUM, (byte)data.bagTeamIdx);
            }
            else
            {
                setMyTeamInitState((byte)data.standIdx, (byte)data.bagTeamIdx);
            }
        }

        TCharacterData hp = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[GData.BattleTeam[teamIdx].leaderIdx]);
        TBattleCharData hBC = hp.BattleData();
        TSkillUnlock hLS = hBC.leaderSkill;
        if (hLS.skillID > 0 && (hLS.stageID == 0 || GFunction.ChkStageAllClear((int)(uint)hLS.stageID)))
        {
            BattleSet.setLeaderSkill(hLS, false);
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery && (bool)mFriend.isOpenSkill && mFriend.cardID != 0)
        {
            TBattleCharData toBattleChar = GFunction.GetBattleCharData(mFriend.cardID);
            TSkillUnlock unlock = toBattleChar.leaderSkill;
            if (unlock.skillID > 0 && GFunction.GetBit0_7((byte)mFriend.skillOn, 0) == 1)
            {
                BattleSet.setLeaderSkill(unlock, false);
            }
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery)
        {
            BattleSet.setExploreBuff();
        }

        // The second pass writes the saved HP, SP, attack index, defend flag and buffs. It runs
        // after placement, leader skills and the explore buff.
        for (int i = 0; i < loadBattleTeamCopy.Count; i++)
        {
            TMyTeamMemoryInfo data = loadBattleTeamCopy[i];

            if ((byte)data.standIdx >= BattleConst.MAX_PEOPLE_NUM)
            {
                int index = (byte)data.standIdx - BattleConst.MAX_PEOPLE_NUM;
                SupTeam[index].Hp_Now = data.hpNow;
                SupTeam[index].Skill_Now = data.spNow;
                if (data.buffState != null)
                {
                    // Copies the buff list, so later buff changes do not alter the saved record.
                    SupTeam[index].BuffState = new List<TBuffInfo>(data.buffState);
                }
                continue;
            }

            byte standIdx = (byte)data.standIdx;
            BattleTeam[standIdx].Hp_Now = data.hpNow;
            BattleTeam[standIdx].Skill_Now = data.spNow;
            mMecaCtrlDic[standIdx].CurAtkAniIdx = (byte)data.atkIdx;

            int petType = modelToInfoIdx(standIdx);
            mCharBattleInfo[petType].skill = getAtkID(standIdx, (byte)data.atkIdx);
            // The attack bar gets atkIdx + 1 and the selected skill's consume value. For example,
            // a saved atkIdx of 0 sets bar 1.
            setMyTeamAtkBar(standIdx, (byte)data.atkIdx + 1, (byte)mCharBattleInfo[petType].skill.consumeVal);
            mCharBattleInfo[petType].isDefend = data.isDefend;
            // A defending character also has its UI box set to state 1.
            if (mCharBattleInfo[petType].isDefend)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(standIdx, 1);
            }

            if (data.buffState != null)
            {
                BattleTeam[standIdx].BuffState = new List<TBuffInfo>(data.buffState);
            }

            // Characters that no longer exist show the Down animation and lose their collider.
            // They skip the idle and buff effects below.
            if (!isCharExist(standIdx))
            {
                mMecaCtrlDic[standIdx].Play(ESkillAnimation.Down);
                mMecaCtrlDic[standIdx].boxColliderSwitch = false;
                continue;
            }

            setCharIdle(standIdx);
            showBuffEffect(standIdx);
        }
    }
}
