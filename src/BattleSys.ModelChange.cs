/*
 * Handles line-up changes in battle: charExchange checks the request, rewrites BattleTeam and
 * SupTeam from snapshots of both, and records which front slots need new models. It then starts a
 * coroutine chain. startModelChange calls modelChangeStep1 for every line-up slot in turn, then
 * calls modelChangeStep2 to redeploy models. Each model's arrival or immediate finish ends in
 * modelChangeEnd, which refreshes skill, UI, attack bar and AI. The per-slot isChangeModel flag in
 * mCharBattleInfo is set during the change and cleared last in modelChangeEnd, so isChangeModel()
 * reports any change still in progress. The file also holds per-turn support healing and hit,
 * attack and die sounds throttled to ten seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class BattleSys : MonoBehaviour
{
    /// <summary>
    /// 玩家小隊中有角色存活
    /// changeTeam 中列出該隊的編號，正常為 0~4
    /// </summary>
    private static bool isTeamAlive(byte[] changeTeam) {
        // Slot numbers at or above MAX_PEOPLE_NUM refer to support members, so they are shifted
        // down by MAX_PEOPLE_NUM into SupTeam; lower numbers index BattleTeam directly.
        TCharacter_BattleData[] tempTeam = new TCharacter_BattleData[changeTeam.Length];
        for (byte i = 0; i < changeTeam.Length; i++) {
            tempTeam[i] = changeTeam[i] >= (byte)BattleConst.MAX_PEOPLE_NUM ? SupTeam[changeTeam[i] - (byte)BattleConst.MAX_PEOPLE_NUM] : BattleTeam[changeTeam[i]];
        }
        // S檢查是否隊伍內有人存活
        return isTeamAlive(tempTeam);
    }

    /// <summary>
    /// 玩家小隊中有角色存活
    /// changeTeam 中列出該隊的編號，正常為 0~4
    /// </summary>
    public static bool isTeamAlive(TCharacter_BattleData[] changeTeam) {
        // Only the first MAX_PEOPLE_NUM entries are checked, so any entries after them do not
        // count toward survival.
        for (byte i = 0; i < (byte)BattleConst.MAX_PEOPLE_NUM; i++)
            if (isCharExist(changeTeam[i]))
                return true;
        return false;
    }

    /// <summary>
    /// 換角
    /// afterTeam:更改後陣形 ex: {1,0,2,3,4}
    /// </summary>
    public static int charExchange(params byte[] afterTeam) {
        // Return codes: 3 means the change is refused, 2 means there is not enough action power, 0
        // means at least one slot changed, and 1 means the request left every slot as it was. The
        // checks run before anything is copied, so a refusal here touches no state.
        if (battleMode == EBattle.Class || battleMode == EBattle.Robbery)
            return 3;
        if (mIsLose)
            return 3;
        if (ConnectBattle.mIsSendAtkBuff)
            return 3;
        if (MonoSingleton<UI_Battle>.Inst.BattleState == UI_Battle.BattleControlState.StartPrepare)
            return 3;
        if (nowActPower < getChangePowCost())
            return 2;
        // The proposed line-up is tested, not the current one: afterTeam[i] names the old slot
        // whose member ends up in slot i.
        if (!isTeamAlive(afterTeam))
            return 3;

        // 檢查是否有換位過
        bool isExchanged = false;

        // Every assignment below reads from these snapshots, so a swap such as {1,0,...} does not
        // read a slot that an earlier step already overwrote. Each refusal inside the loop copies
        // the snapshots back, undoing partial writes.
        TCharacter_BattleData[] oldBattleTeam = new TCharacter_BattleData[BattleTeam.Length];
        TCharacter_BattleData[] oldSupTeam = new TCharacter_BattleData[SupTeam.Length];
        BattleTeam.CopyTo(oldBattleTeam, 0);
        SupTeam.CopyTo(oldSupTeam, 0);

        // Collects the front slots whose displayed model must be replaced. Slots are added only
        // once. Example {1,0,2,3,4}, with 0 and 1 as line-up slots: i=0 adds 0 and 1, i=1 adds
        // nothing new, and slots 2 to 4 are skipped as unchanged.
        List<byte> changeModelList = new List<byte>();
        for (byte i = 0; i < afterTeam.Length; ++i) {
            byte afterIdx = afterTeam[i];
            if (afterIdx == i)
                continue;

            // Four cases follow, chosen by whether the target slot i and the source afterIdx lie
            // in the line-up or in support. In every case, a pair of empty slots (Index -1) is
            // skipped.
            if (i < (byte)BattleConst.MAX_PEOPLE_NUM && afterIdx < (byte)BattleConst.MAX_PEOPLE_NUM) {
                // 出戰角色互換
                if ((int)oldBattleTeam[afterIdx].Index == -1 && (int)oldBattleTeam[i].Index == -1)
                    continue;
                // A member with zero or less HP may not move into the line-up.
                if ((int)oldBattleTeam[afterIdx].Index != -1 && (int)oldBattleTeam[afterIdx].Hp_Now <= 0) {
                    oldBattleTeam.CopyTo(BattleTeam, 0);
                    oldSupTeam.CopyTo(SupTeam, 0);
                    return 3;
                }
                isExchanged = true;
                BattleTeam[i] = oldBattleTeam[afterIdx];
                // 變回預設值
                mCharBattleInfo[modelToInfoIdx(i)] = new TCharBattleInfo(true);
                if (!changeModelList.Contains(i))
                    changeModelList.Add(i);
                if (!changeModelList.Contains(afterIdx))
                    changeModelList.Add(afterIdx);
            }
            else if (i < (byte)BattleConst.MAX_PEOPLE_NUM) {
                // 支援角色上場
                if ((int)oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Index == -1 && (int)oldBattleTeam[i].Index == -1)
                    continue;
                if ((int)oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Index != -1 && (int)oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Hp_Now <= 0) {
                    oldBattleTeam.CopyTo(BattleTeam, 0);
                    oldSupTeam.CopyTo(SupTeam, 0);
                    return 3;
                }
                isExchanged = true;
                BattleTeam[i] = oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM];
                // 變回預設值
                mCharBattleInfo[modelToInfoIdx(i)] = new TCharBattleInfo(true);
                if (!changeModelList.Contains(i))
                    changeModelList.Add(i);
            }
            else if (afterIdx < (byte)BattleConst.MAX_PEOPLE_NUM) {
                // 出戰角色下場，支援不能為NPC
                if ((int)oldBattleTeam[afterIdx].Index == -1 && (int)oldSupTeam[i - (byte)BattleConst.MAX_PEOPLE_NUM].Index == -1)
                    continue;
                // An NPC may not be moved from the line-up into support.
                if ((int)oldBattleTeam[afterIdx].Index != -1 && oldBattleTeam[afterIdx].IsNpc) {
                    oldBattleTeam.CopyTo(BattleTeam, 0);
                    oldSupTeam.CopyTo(SupTeam, 0);
                    return 3;
                }
                isExchanged = true;
                SupTeam[i - (byte)BattleConst.MAX_PEOPLE_NUM] = oldBattleTeam[afterIdx];
                if (!changeModelList.Contains(afterIdx))
                    changeModelList.Add(afterIdx);
            }
            else {
                // 支援角色互換
                if ((int)oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM].Index == -1 && (int)oldSupTeam[i - (byte)BattleConst.MAX_PEOPLE_NUM].Index == -1)
                    continue;
                isExchanged = true;
                SupTeam[i - (byte)BattleConst.MAX_PEOPLE_NUM] = oldSupTeam[afterIdx - (byte)BattleConst.MAX_PEOPLE_NUM];
            }
        }

        // The coroutine is started without waiting, so the return value comes before any model has
        // moved.
        CoroutineManager.StartCoroutineEx(modelChangeFunc(changeModelList, oldBattleTeam, isExchanged), false);

        // 檢查是否真的有換角色
        return isExchanged ? 0 : 1;
    }

    /// <summary>
    /// M模-角色替換功能
    /// </summary>
    static IEnumerator modelChangeFunc(List<byte> changeModelList, TCharacter_BattleData[] oldBattleTeam, bool isChange) {
        // The isChange argument is not passed on; only the slot list and the old team reach
        // startModelChange.
        yield return CoroutineManager.StartCoroutineEx(startModelChange(changeModelList, oldBattleTeam));
    }

    /// <summary>
    /// mMecaCtrlDic key of a line-up slot: the player's slots are their own model indexes, as
    /// modelToTeamIdx passes them through unchanged.
    /// </summary>
    static byte IdxForDic(byte idx) {
        return idx;
    }

    static IEnumerator startModelChange(List<byte> changeModelList, TCharacter_BattleData[] oldBattleTeam) {
        for (byte idx = 0; idx < (byte)BattleConst.MAX_PEOPLE_NUM; ++idx) {
            // 數字轉換成6x6
            if (6 <= IdxForDic(idx) && IdxForDic(idx) <= 8) {
                byte[] changeTemp = new byte[changeModelList.Count];
                int i = 0;
                foreach (byte b in changeModelList) {
                    if (6 <= b && b <= 8)
                        changeTemp[i++] = (byte)(b + 3);
                    else
                        changeTemp[i++] = b;
                }
                changeModelList.Clear();
                foreach (byte b in changeTemp) {
                    changeModelList.Add(b);
                }
            }
            // Each slot's step 1 is awaited before the next slot starts. The flag passed in comes
            // from the slot's new occupant in BattleTeam.
            yield return CoroutineManager.StartCoroutineEx(modelChangeStep1(IdxForDic(idx), isCharExist(BattleTeam[idx])));
        }
        for (byte i = 0; i < changeModelList.Count; ++i) {
            // The loop counter i is what goes in as the slot. The card, weapon and attack order
            // come from the old occupant of the listed slot changeModelList[i].
            modelChangeStep2(i, oldBattleTeam[changeModelList[i]].CardId, oldBattleTeam[changeModelList[i]].weaponID, GFunction.ObscuredByteAryToByteAry(oldBattleTeam[changeModelList[i]].AtkOrder));
        }
    }

    /// <summary>
    /// 切換角色步驟1
    /// 要換角色先在此處理
    /// idx：要換角的欄位 第幾格
    /// isAlive：該欄位的角色剛才是否活著
    /// </summary>
    static IEnumerator modelChangeStep1(byte idx, bool isAlive) {
        // HP is read from the new occupant. A character with zero or less HP skips the animation
        // and finishes at once.
        if ((int)BattleTeam[idx].Hp_Now > 0) {
            int tempIdx = modelToInfoIdx(idx);
            mCharBattleInfo[tempIdx].isChangeModel = true;
            if (isAlive) {
                // modelChangeEnd is the callback that runs when the dash reaches the original
                // position and depth.
                mMecaCtrlDic[idx].SkillDashTo(modelChangeEnd, mOriginPos[idx], mOriginDepth[idx]);
            }
            else {
                // The model is parked DIST_START_DASH to the left of its post and shown downed,
                // with its collider off.
                mMecaCtrlDic[idx].Position = mOriginPos[idx] - new Vector3((ushort)BattleConst.DIST_START_DASH, 0, 0);
                mMecaCtrlDic[idx].Play(ESkillAnimation.Down);
                mMecaCtrlDic[idx].boxColliderSwitch = false;
                yield break;
            }
        }
        else {
            modelChangeEnd(idx);
            yield break;
        }
    }

    /// <summary>
    /// 切換角色步驟2
    /// 把數據更新
    /// idx：要換角的欄位 第幾格
    /// cardID：要更換的卡片ID
    /// </summary>
    static void modelChangeStep2(byte idx, ushort cardID, ushort weaponID, byte[] atkOrder) {
        // A card ID of 0 means no character to deploy, so only the slot's UI box is refreshed.
        if (cardID == 0) {
            MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);
            return;
        }

        int tempIdx = modelToInfoIdx(idx);
        mCharBattleInfo[tempIdx].isChangeModel = true;

        MonoSingleton<UI_Battle>.Inst.DeployModel(idx, cardID, weaponID, atkOrder, false);
        if ((int)BattleTeam[idx].Hp_Now > 0) {
            // The model starts DIST_START_DASH left of its post and dashes back, ending in
            // modelChangeEnd.
            mMecaCtrlDic[idx].Position = mOriginPos[idx] - new Vector3((ushort)BattleConst.DIST_START_DASH, 0, 0);
            mMecaCtrlDic[idx].SkillDashTo(modelChangeEnd, mOriginPos[idx], mOriginDepth[idx]);
        }
        else {
            // modelChangeEnd runs first and sets idle, then the Down animation and collider switch
            // override it for a dead character.
            modelChangeEnd(idx);
            mMecaCtrlDic[idx].Play(ESkillAnimation.Down);
            mMecaCtrlDic[idx].boxColliderSwitch = false;
        }
    }

    /// <summary>
    /// 切換角色步驟3
    /// 飛回自己崗位
    /// idx：要換角的欄位 第幾格
    /// </summary>
    static void modelChangeEnd(byte idx) {
        setCharIdle(idx);

        int tempIdx = modelToInfoIdx(idx);
        // The skill is reloaded for the new occupant, and its consumeVal feeds the attack bar
        // below.
        mCharBattleInfo[tempIdx].skill = getAtkID(idx, 0);

        // 關閉血條
        MonoSingleton<UI_Battle>.Inst.UIport_CharacterBoxStateSet(idx, 0);

        // 血條刷新
        MonoSingleton<UI_Battle>.Inst.UIport_EnemyHpBarControl_One(idx);

        // Box血量刷新
        MonoSingleton<UI_Battle>.Inst.UIport_UpdateBoxData_One(idx);

        setMyTeamAtkBar(idx, 1, (byte)mCharBattleInfo[tempIdx].skill.consumeVal);

        MonoSingleton<UI_Battle>.Inst.UIport_UpdateBuffState(idx);

        // The modAI mode is set to 2, 0. Automatic action is turned back on only when isClickAI is
        // set.
        mMecaCtrlDic[idx].modAI.setAIMode(2, 0);

        // 設定可動作
        if (isClickAI)
            aiOnOff(true, idx);

        // This flag is cleared last, so isChangeModel() keeps reporting a change until all
        // refreshes above are done.
        mCharBattleInfo[tempIdx].isChangeModel = false;
    }

    /// <summary>
    /// 是否更換角色
    /// </summary>
    static bool isChangeModel() {
        // Returns true as soon as any line-up slot is still mid-change.
        for (byte idx = 0; idx < (byte)BattleConst.MAX_PEOPLE_NUM; ++idx) {
            if (mCharBattleInfo[(int)modelToInfoIdx(idx)].isChangeModel) {
                return true;
            }
        }
        return false;
    }

    // 每 turn 自動恢復支援角 HP
    static void supTeamRecover(byte idx) {
        TBattleCharData battleCharData = GFunction.GetBattleCharData(SupTeam[idx].CardId);
        // The heal per turn comes from the card's base heal, scaled by level, rarity and break
        // count.
        float mHealAdd = GFunction.GetCharHeal(battleCharData.heal, SupTeam[idx].Level, (byte)battleCharData.rareVal, SupTeam[idx].BreakCount);

        if ((int)SupTeam[idx].Hp_Now < (int)SupTeam[idx].Hp_Max) {
            // The HP bar call takes the support slot shifted up by MAX_PEOPLE_NUM, and the heal is
            // floored. Example: Hp_Now 90 with heal 12.7 sends 102. No heal is applied once HP is
            // at or above Hp_Max.
            SetSupHPBar((byte)(idx + (byte)BattleConst.MAX_PEOPLE_NUM), (int)SupTeam[idx].Hp_Now + Mathf.FloorToInt(mHealAdd));
        }
    }

    /// <summary>
    /// Play hit sound if it is necessary
    /// </summary>
    public static void playHitSound(byte idx) {
        double curTime = 0;
        curTime = GFunction.GetRealTimeTotalSecs();

        // The throttle is per slot. A stored time of 0 means the sound has never played. Example:
        // a sound played at 100s is skipped at 105s and plays again at 111s.
        if (mCharBattleInfo[modelToInfoIdx(idx)].hitSoundTime > 0 && curTime - mCharBattleInfo[modelToInfoIdx(idx)].hitSoundTime < 10)
            return;

        MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.Hit);
        mCharBattleInfo[modelToInfoIdx(idx)].hitSoundTime = curTime;
    }

    /// <summary>
    /// Play attack sound if it is necesary
    /// </summary>
    static void playAtkSound(byte idx) {
        ushort npcID;
        npcID = getNpcID(idx);

        double curTime = 0;
        curTime = GFunction.GetRealTimeTotalSecs();

        // The attack sound is throttled per NPC ID, not per slot, so slots sharing an ID share one
        // ten-second window. An ID that has not played yet always plays.
        if (!mAtkSoundDic.ContainsKey(npcID)) {
            mAtkSoundDic.Add(npcID, curTime);
            MonoSingleton<AudioSys>.Inst.PlayCharSound(npcID, ECharSound.Attack);
            return;
        }

        if (curTime - mAtkSoundDic[npcID] < 10)
            return;

        mAtkSoundDic[npcID] = curTime;
        MonoSingleton<AudioSys>.Inst.PlayCharSound(npcID, ECharSound.Attack);
    }

    /// <summary>
    /// Play die sound if it is necesary
    /// </summary>
    public static void playDieSound(byte idx) {
        ushort npcID;
        npcID = getNpcID(idx);

        double curTime = 0;
        curTime = GFunction.GetRealTimeTotalSecs();

        // This works like the attack sound but uses its own dictionary, so die and attack timings
        // do not block each other.
        if (!mDieSoundDic.ContainsKey(npcID)) {
            mDieSoundDic.Add(npcID, curTime);
            MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.Die);
            return;
        }

        if (curTime - mDieSoundDic[npcID] < 10)
            return;

        mDieSoundDic[npcID] = curTime;
        MonoSingleton<AudioSys>.Inst.PlayCharSound(getNpcID(idx), ECharSound.Die);
    }
}
