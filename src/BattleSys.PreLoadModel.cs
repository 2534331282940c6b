/*
 * Coroutines that end a lost battle, preload battle assets and delay a mech's dash-back.
 * onBattleLose shows a finish view and waits for UI_Battle.mCheckFinish. If the socket is logged
 * in, it reports the result to the server according to battleMode. It then clears unused resources
 * and calls battleEnd(false). PreLoadModelData2 opens the long loading UI, clears unused objects
 * and runs PreLoadModel. PreLoadModel queues loads for the team, friend, monsters or PvP
 * opponents, connect players, item effects and shared particles, then waits on MMS for all of
 * them. dashBack polls a mech controller every frame before calling dashBackFunc.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using DG.Tweening;
using live2d;

public partial class BattleSys : MonoBehaviour
{
    /// <summary>
    /// isWin only changes the Normal-mode report, and isRun is only forwarded in Connect mode. The
    /// other reports pass a fixed false, or the enemy's total HP loss for Defence.
    /// </summary>
    static IEnumerator onBattleLose(bool isWin, bool isRun)
    {
        MonoSingleton<AudioSys>.Inst.PlaySound(162);
        if (battleMode == EBattle.Defence)
        {
            // Defence battles get finish view 3, and every other mode gets view 2.
            MonoSingleton<UI_Battle>.Inst.UIport_GameFinishView(3);
        }
        else
        {
            MonoSingleton<UI_Battle>.Inst.UIport_GameFinishView(2);
        }
        // The do-while yields at least one frame even if mCheckFinish is already true. It then
        // polls once per frame until the finish view sets the flag.
        do
        {
            yield return null;
        }
        while (!UI_Battle.mCheckFinish);
        MonoSingleton<UI_Battle>.Inst.Show(false);
        QuickLoadingEff.LoadingStart();
        // With no login, no server report is sent and the flow goes straight to cleanup. A
        // battleMode without a case also sends nothing.
        if (GData.mSODSocket.NowIsLogin)
        {
            switch (battleMode)
            {
                case EBattle.Normal:
                    // On a win the dead-member list is empty. On a loss it comes from
                    // getMyDeadMember.
                    List<byte> list = isWin ? new List<byte>() : BattleSys.getMyDeadMember();
                    BattleSys.sendBattleEnd(isWin, BattleSys.isNoMember(false), list.ToArray(), BattleSys.getUseItem().ToArray());
                    break;
                case EBattle.Class:
                    BattleSys.sendPvpEnd(false, BattleSys.getMemberNum(false), BattleSys.getMemberNum(true));
                    break;
                case EBattle.Search:
                    BattleSys.sendSearchEnd(false);
                    break;
                case EBattle.Robbery:
                    BattleSys.sendRobberyEnd(false);
                    break;
                case EBattle.Connect:
                    ConnectBattle.connectBattleReturn(false, isRun);
                    break;
                case EBattle.ConnectOut:
                    ConnectBattle.connectBattleReturn(false, true);
                    break;
                case EBattle.Defence:
                    BattleSys.sendDefenceEnd((int)BattleSys.mEnemyLossTotalHP);
                    break;
            }
        }
        // battleEnd runs only after the cleanup coroutine has finished.
        yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
        BattleSys.battleEnd(false);
    }

    static IEnumerator PreLoadModelData2(bool isPlayChapter)
    {
        MonoSingleton<UI_LoadingLong>.Inst.OpenUI(true);
        yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
        yield return PreLoadModel();
        // For a chapter, the loading UI is closed if still loading, and the battle UI is shown
        // from the chapter UI's callback. Otherwise the battle UI is shown at once.
        if (isPlayChapter)
        {
            if (UI_LoadingLong.mIsLoading)
            {
                MonoSingleton<UI_LoadingLong>.Inst.OpenUI(false);
            }
            MonoSingleton<UI_Chapter>.Inst.OpenUI(() =>
                {
                    MonoSingleton<UI_Battle>.Inst.Show(true);
                });
        }
        else
        {
            MonoSingleton<UI_Battle>.Inst.Show(true);
        }
    }

    public static IEnumerator PreLoadModel()
    {
        // The novice preset runs before BattleTeam is read below, so the loop sees the preset
        // members.
        if (GData.mIsNovice && UI_NoviceTeaching.CheckStep(205, -1) > 0)
        {
            UI_NoviceTeaching.PresetNoviceTeamMemberData();
        }
        BattleSys.ShowBattleLog("PreLoadModel, Member");
        // Class and Robbery walk MAX_PEOPLE_NUM slots instead of charIdx.Length. charIdx must then
        // hold at least that many entries, or the indexing throws.
        int memberNum = (battleMode == EBattle.Class || battleMode == EBattle.Robbery) ? BattleConst.MAX_PEOPLE_NUM : GData.BattleTeam[mTeamIdx].charIdx.Length;
        for (int i = 0; i < memberNum; ++i)
        {
            // The friend slot is skipped here. Outside Class and Robbery, the friend is loaded
            // from mFriend below.
            if (i == GData.BattleTeam[mTeamIdx].friendIdx)
            {
                continue;
            }
            if (GData.BattleTeam[mTeamIdx].charIdx[i] != -1)
            {
                TCharacterData member = GFunction.FindCharacterByIndex(GData.BattleTeam[mTeamIdx].charIdx[i]);
                // A charIdx of -1 marks an empty slot, and members whose life is zero are not
                // loaded.
                if ((byte)member.life <= 0)
                {
                    continue;
                }
                BattleSys.ShowBattleLog(member.CardID + ", " + i);
                // The weapon model is taken from the member's first equipment slot.
                MonoSingleton<MMS>.Inst.PreLoadAsync(member.CardID, GetWeaponID(member.CardID, member.EquipmentIndex[0]));
            }
        }
        BattleSys.ShowBattleLog("PreLoadModel, Member End");

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery)
        {
            if ((ushort)mFriend.cardID != 0)
            {
                BattleSys.ShowBattleLog(mFriend.cardID + ", " + GData.BattleTeam[mTeamIdx].friendIdx);
                MonoSingleton<MMS>.Inst.PreLoadAsync((ushort)mFriend.cardID, (ushort)mFriend.weapon.cardID);
            }
            BattleSys.ShowBattleLog("PreLoadModel, Friend");
        }

        if (isPveMode)
        {
            // Every monster in every wave is queued, along with its split and change-character
            // models. Duplicate monster IDs are queued again.
            for (int monsterWaveIndex = 0; monsterWaveIndex < mBattleWave.Count; monsterWaveIndex++)
            {
                for (int monsterIdx = 0; monsterIdx < mBattleWave[monsterWaveIndex].monsterList.Count; monsterIdx++)
                {
                    TMonsterInfo monster = mBattleWave[monsterWaveIndex].monsterList[monsterIdx];
                    MonoSingleton<MMS>.Inst.PreLoadAsync((ushort)monster.monsterID, GetEnemyWeapon((ushort)monster.monsterID, (ushort)monster.aiID));
                    PreLoadSplitModel((ushort)monster.monsterID);
                    PreLoadChangeCharModel((ushort)monster.monsterID);
                }
            }
            BattleSys.ShowBattleLog("PreLoadModel, Wave End");
        }
        else
        {
            for (int j = 0; j < mPvpInfo.Count; j++)
            {
                BattleSys.ShowBattleLog(mPvpInfo[j].charID + ", " + mPvpInfo[j].stand);
                MonoSingleton<MMS>.Inst.PreLoadAsync((ushort)mPvpInfo[j].charID, (ushort)mPvpInfo[j].weapon.cardID);
            }
            BattleSys.ShowBattleLog("PreLoadModel, Pvp End");
        }

        if (battleMode == EBattle.Connect)
        {
            // The loop enumerates a copy of mPlayerInfo, so it reads a snapshot of the players.
            Dictionary<ObscuredUInt, TConnectBattlePlayer> data = new Dictionary<ObscuredUInt, TConnectBattlePlayer>(ConnectBattle.mPlayerInfo);

            foreach (KeyValuePair<ObscuredUInt, TConnectBattlePlayer> player in data)
            {
                MonoSingleton<MMS>.Inst.PreLoadAsync(player.Value.headPicID, player.Value.weaponID);
            }
            BattleSys.ShowBattleLog("PreLoadModel, Connect End");
        }

        if (battleMode != EBattle.Class && battleMode != EBattle.Robbery)
        {
            for (int itemIdx = 0; itemIdx < mBattleItemBag.Length; itemIdx++)
            {
                // Bag slots whose ItemId is zero or negative are treated as empty.
                if ((int)mBattleItemBag[itemIdx].ItemId <= 0)
                {
                    continue;
                }
                MonoSingleton<MMS>.Inst.PreLoadItemEffectAsync((ushort)(int)mBattleItemBag[itemIdx].ItemId);
            }
            BattleSys.ShowBattleLog("PreLoadModel, Item End");
        }

        // These shared particles are queued in every battle mode.
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "Boss_power");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "HitHP");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "Level_up");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "QTE_Beam_2");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "Soldier_Hit_0");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "Cannon_Hit_0");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "bullet_hit_0");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "bullet");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "laser");
        MonoSingleton<MMS>.Inst.PreLoadParticleAsync(MMS.E_PATH_DEFAULT + "laser_float");
        // The preload calls above are not awaited one by one. This single yield waits for MMS's
        // pending loads before the coroutine ends.
        yield return MonoSingleton<MMS>.Inst.WaitPreLoadAsync();
    }

    IEnumerator dashBack(byte idx)
    {
        // The loop yields at least one frame. It keeps waiting while the controller at idx is
        // moving, playing or flying, and dashBackFunc runs only once all three are false.
        do
        {
            yield return null;
        }
        while (BattleSys.mMecaCtrlDic[(ObscuredByte)idx].IsOnMove
            || BattleSys.mMecaCtrlDic[(ObscuredByte)idx].IsPlaying()
            || BattleSys.mMecaCtrlDic[(ObscuredByte)idx].isOnFly);
        BattleSys.dashBackFunc(idx);
    }
}
