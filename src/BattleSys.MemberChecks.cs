/*
 * Battle-wide queries over the shared static team state. They cover the wave timer, the
 * win-condition text, the member lists and counts, attack type, used items, whether a character is
 * alive or dead, and whether a character's attack button is locked. A model index below
 * MAX_PEOPLE_NUM reads BattleTeam directly, and a higher one reads EnemyTeam through
 * modelToTeamIdx. Most presence checks go through isCharExist, which both the counters and the
 * lock checks rely on. The lock checks layer on each other: isOnLockFatalSkill and isOnLockAtk
 * first call isOnLockButton, then add their own conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/*
多種戰鬥環境的API
提供戰鬥中經常判斷的功能
---------------------------------------
這邊建議統一用big idx(mMecaCtrlDic)做判斷, 各功能再去轉換
---------------------------------------
*/
public partial class BattleSys : MonoBehaviour
{
    #region function

    #region BattleSettingGet
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ushort getBattleWaveTime(bool isMyself)
    {
        // Starts from the base wave time and adjusts it by every hidden buff on living members of
        // the chosen side. The sum is kept in an int, so subtractions can drop below zero before
        // the final clamp.
        int tempTime = (ushort)BattleConst.BATTLE_WAVE_TIME;
        byte beginIdx = isMyself ? (byte)0 : (byte)BattleConst.MAX_PEOPLE_NUM;
        byte endIdx = isMyself ? BattleConst.MAX_PEOPLE_NUM : BattleConst.ENEMY_MAX_PEOPLE;
        // The player side scans model indices 0 up to MAX_PEOPLE_NUM, and the enemy side scans
        // MAX_PEOPLE_NUM up to ENEMY_MAX_PEOPLE.
        for (byte i = beginIdx; i < endIdx; i++)
        {
            if (!isCharExist(i)) { continue; }
            TBuffInfo buff;
            // Copies the hidden buff list before iterating it, so the loop works over a snapshot
            // of that list.
            List<TBuffInfo> buffDatas = new List <TBuffInfo>(isMyself ? BattleTeam[i].hideBuffState : EnemyTeam[modelToTeamIdx(i)].hideBuffState);
            for (int j = 0; j < buffDatas.Count; j++)
            {
                buff = buffDatas[j];
                // Each FRIENDSHIP_RISE shortens the wave by its buffVal1, and each SECOND_ADD
                // lengthens it. For example, if the base were 30 and one member had
                // FRIENDSHIP_RISE 5 and SECOND_ADD 2, the result would be 27.
                if(buff.buffID == (byte)BUFF_TYPE.FRIENDSHIP_RISE) { tempTime -= (ushort)buff.buffVal1; }
                else if(buff.buffID == (byte)BUFF_TYPE.SECOND_ADD) { tempTime += (ushort)buff.buffVal1; }
            }
        }

        // Clamps the result to the range 1 to BATTLE_TIME_MAX, so a wave never lasts zero seconds
        // or less, however many reductions stack.
        return (ushort)Mathf.Max(Mathf.Min(tempTime, BattleConst.BATTLE_TIME_MAX), 1);
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string getWinKindStr ()
    {
        if (isPveMode)
        {
            TBattleData data = battleData;
            // In PvE with showWinProp set to 0, the plain common string 41001 is returned with no
            // parameter filled in.
            if (data.showWinProp == 0) { return GFunction.GetCommStr(41001); }
        }

        // The string id is 41000 plus mWinKind, and mWinKindProp fills its placeholder; for
        // example, mWinKind 3 selects string 41003.
        return string.Format(GFunction.GetCommStr((byte)mWinKind + 41000), mWinKindProp);
    }

    /// <summary> 取得成員清單。參數是是不是敵人 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static List<byte> getMemberList(bool isEnemy)
    {
        List<byte> returnL;

        // Returns the six fixed slot indices whether or not anyone stands in them. Callers must
        // filter with isCharExist, and each call builds a new list that the caller may change.
        if (isEnemy)
        {
            returnL = new List<byte>();
            returnL.Add((byte)6); returnL.Add((byte)7); returnL.Add((byte)8);
            returnL.Add((byte)9); returnL.Add((byte)10); returnL.Add((byte)11);
            return returnL;
        }
        else
        {
            returnL = new List<byte>();
            returnL.Add((byte)CHAR_TEAM_IDX.FIRST); returnL.Add((byte)CHAR_TEAM_IDX.SECOND); returnL.Add((byte)CHAR_TEAM_IDX.THIRD);
            returnL.Add((byte)CHAR_TEAM_IDX.FOURTH); returnL.Add((byte)CHAR_TEAM_IDX.FIFTH); returnL.Add((byte)CHAR_TEAM_IDX.SIXTH);
            return returnL;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte getAtkOccuType(byte idx)
    {
        // The attack type is chosen in priority order, and the first match wins. A visible
        // ATK_OCCU_TYPE buff comes first, then a hidden RUN_DASH_TYPE buff, then the character's
        // base occuType.
        List<TBuffInfo> occuBuff = idx < BattleConst.MAX_PEOPLE_NUM ? BattleTeam[idx].BuffState.FindAll(x => x.buffID == (byte)BUFF_TYPE.ATK_OCCU_TYPE) : EnemyTeam[modelToTeamIdx(idx)].BuffState.FindAll(x => x.buffID == (byte)BUFF_TYPE.ATK_OCCU_TYPE);
        if (occuBuff.Count > 0) return (byte)occuBuff[0].buffVal1;

        occuBuff = idx < BattleConst.MAX_PEOPLE_NUM ? BattleTeam[idx].hideBuffState.FindAll(x => x.buffID == (byte)BUFF_TYPE.RUN_DASH_TYPE) : EnemyTeam[modelToTeamIdx(idx)].hideBuffState.FindAll(x => x.buffID == (byte)BUFF_TYPE.RUN_DASH_TYPE);
        if (occuBuff.Count > 0) return (byte)occuBuff[0].buffVal1;

        TBattleCharData bcd = getBattleCharData(idx);

        return bcd.occuType;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte getMemberNum(bool isEnemy)
    {
        byte aliveN = 0;
        byte tL = isEnemy ? (byte)BattleConst.MAX_PEOPLE_NUM : (byte)0;
        byte maxP = isEnemy ? BattleConst.ENEMY_MAX_PEOPLE : BattleConst.MAX_PEOPLE_NUM;
        // Counts only members that isCharExist accepts, so empty slots and members with zero HP
        // are left out.
        for (byte i = tL; i < maxP ; i++)
        {
            if (!isCharExist(i)) { continue; }
            aliveN += 1;
        }
        return aliveN;
    }
    /// <summary> 取得死掉的Char.Sup的teamIdx清單 </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static List<byte> getMyDeadMember()
    {
        List<byte> deadMemberList = new List<byte>();
        // Each slot is checked twice, once for the main character and once for the support in the
        // same slot. The list holds their teamIdx values rather than the slot numbers.
        for (byte i = 0; i < BattleConst.MAX_PEOPLE_NUM; i++)
        {
            if (isCharDead(i)) { deadMemberList.Add((byte)BattleTeam[i].teamIdx); }
            if (isSupDead(i)) { deadMemberList.Add((byte)SupTeam[i].teamIdx); }
        }
        return deadMemberList;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static ushort getChangePowCost()
    {
        return (ushort)BattleConst.CHANGE_POW_COST;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static List<byte> getUseItem()
    {
        // During the tutorial, steps 201 and 205 report no used items, so nothing is offered at
        // those steps.
        if (GData.mIsNovice)
        {
            if (     UI_NoviceTeaching.CheckStep(201, 0) > 0) { return new List<byte>(); }
            else if (UI_NoviceTeaching.CheckStep(205, 0) > 0) { return new List<byte>(); }
        }

        List<byte> itemBoard = new List<byte>();
        // A slot counts as used when its current battle count is below the count the player
        // brought into battle. The returned values are slot positions in mBattleItemBag.
        for (byte i = 0; i < mBattleItemBag.Length; i++)
        {
            if ((ushort)mBattleItemBag[i].ItemCount < (byte)GData.PlayerBattleItemBag[i].itemCount)
            {
                itemBoard.Add(i);
            }
        }
        return itemBoard;
    }
    #endregion

    #region BattleCheckCharDisplayState
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static bool isNotNextAtk(byte idx) { return isNotNextAtk(idx, (int)mMecaCtrlDic[idx].CurAtkAniIdx); }
    /// <summary> 判斷第 idx 號角色下一招是否為取消 (Blank) ; 是 = true; </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isNotNextAtk(byte idx, int atkIdx)
    {
        // Only the first two AtkOrder entries can chain, so any atkIdx of 2 or more always reports
        // that there is no next attack.
        if (atkIdx >= 2) { return true; }
        ObscuredByte[] atkList = (idx < BattleConst.MAX_PEOPLE_NUM) ? BattleTeam[idx].AtkOrder : EnemyTeam[modelToTeamIdx(idx)].AtkOrder;
        // The last entry of AtkOrder has no next attack.
        if (atkIdx + 1 >= atkList.Length) { return true; }
        // A zero entry means the next attack is a blank. For example, atkIdx 0 with AtkOrder [4,
        // 0, …] returns true.
        if ((byte)atkList[atkIdx + 1] != 0) { return false; }
        return true;
    }
    /// <summary> 判斷是否被召喚上場了 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isCharExist(byte idx)
    {
        // Indices at or beyond STAND_OVER_FIELD are treated as absent, and so are indices without
        // an entry in mMecaCtrlDic. Only then are the team arrays touched.
        if (idx >= BattleConst.STAND_OVER_FIELD) { return false; }
        if (!mMecaCtrlDic.ContainsKey(idx)) { return false; }
        return idx >= BattleConst.MAX_PEOPLE_NUM ? isCharExist(EnemyTeam[modelToTeamIdx(idx)]) : isCharExist(BattleTeam[idx]);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isCharExist(TCharacter_BattleData charData)
    {
        // An Index of -1 marks an empty slot. A slot counts as present only when it is filled and
        // its HP is above zero.
        if ((int)charData.Index == -1)     { return false; }
        if ((int)charData.Hp_Now <= 0)     { return false; }
        return true;
    }


    /// <summary> 判斷是否死了 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isCharDead(byte idx)
    {
        if (idx >= BattleConst.STAND_OVER_FIELD) { return false; }
        if (!mMecaCtrlDic.ContainsKey(idx)) { return false; }
        return idx >= BattleConst.MAX_PEOPLE_NUM ? isCharDead(EnemyTeam[modelToTeamIdx(idx)]) : isCharDead(BattleTeam[idx]);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static bool isCharDead(TCharacter_BattleData charData)
    {
        // An empty slot is neither present nor dead, so isCharExist and isCharDead can both return
        // false for the same index.
        if ((int)charData.Index == -1)     { return false; }
        if ((int)charData.Hp_Now > 0)      { return false; }
        return true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isSupExist(int idx)
    {
        // Supports are indexed by slot directly, with no mMecaCtrlDic check, unlike the main
        // characters.
        if (idx >= BattleSys.SupTeam.Length) { return false; }
        if (SupTeam[idx].Index == -1)        { return false; }
        if (SupTeam[idx].Hp_Now <= 0)        { return false; }
        return true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isSupDead(int idx)
    {
        if (idx >= BattleSys.SupTeam.Length) { return false; }
        if (SupTeam[idx].Index == -1)        { return false; }
        if (SupTeam[idx].Hp_Now > 0)         { return false; }
        return true;
    }

    #endregion
    #region BattleCainLockCheck
    /// <summary> 是否有任何鎖BtnAtk的行為 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isOnLockButton(byte idx, bool autoClick, bool isPlaySound = false)
    {
        // The checks run in a fixed order. A lost battle locks everything, and a pending
        // attack-buff send blocks only manual clicks, letting automatic clicks through.
        if (mIsLose) { return true; }

        if (ConnectBattle.mIsSendAtkBuff)
        {
            if (!autoClick) { return true; }
        }

        // This existence check must come before any mMecaCtrlDic[idx] access below, because it
        // confirms that the key is present.
        if (!isCharExist(idx)) { return true; }

        if (mUiLockButton) 
        {
            // Setting setAIActDone tells the AI to treat its action as finished for this lock
            // rather than keep retrying. Only some lock reasons set it.
            mMecaCtrlDic[idx].modAI.setAIActDone = true; return true;
        }

        if (mMecaCtrlDic[idx].IsPlaying ())
        {
            return true;
        }

        // Sound 4 plays only for a manual click made with isPlaySound set. Automatic clicks stay
        // silent.
        if (mCharBattleInfo[modelToInfoIdx(idx)].isDefend) { if (!autoClick && isPlaySound) { MonoSingleton<AudioSys>.Inst.PlaySound(4); } mMecaCtrlDic[idx].modAI.setAIActDone = true; return true; }
        if (mCharBattleInfo[modelToInfoIdx(idx)].isOnAttack) { return true; }
        if (mCharBattleInfo[modelToInfoIdx(idx)].isOnDash) { return true; }
        if (mCharBattleInfo[modelToInfoIdx(idx)].isOnFatalSkill) { return true; /* 武鬥大會的死亡技能不能被插手 */ }
        if (mCharBattleInfo[modelToInfoIdx(idx)].isOnSpecialSkill) { return true; }

        if (isSkillEffNow(idx, new ushort[] { (ushort)BUFF_TYPE.NWAY_ATK_END, (ushort)BUFF_TYPE.NWAY_ATK_END_Turn }))
        {
            if (!autoClick && isPlaySound) { MonoSingleton<AudioSys>.Inst.PlaySound(4); }
            mMecaCtrlDic[idx].modAI.setAIActDone = true; return true;
        }

        // When isNoMember(true) holds, the button stays locked and the AI action is closed.
        if (isNoMember(true))              { mMecaCtrlDic[idx].modAI.setAIActDone = true; return true; }
        // The mind and bomb phases in BattleHit lock the button without closing the AI action.
        if (BattleHit.mIsMindPhase || BattleHit.mIsBombPhase) { if (!autoClick && isPlaySound) { MonoSingleton<AudioSys>.Inst.PlaySound(4); } return true; }

        return false;
    }

    /// <summary> 是否在鎖致命 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isOnLockFatalSkill(byte idx, bool autoClick)
    {
        // Adds one condition on top of the general lock: while a FATE_SHUTDOWN_START effect is
        // active, the fatal skill stays locked.
        if (isOnLockButton(idx, autoClick, true)) { return true; }

        if (isSkillEffNow(idx, new ushort[]{ (ushort)BUFF_TYPE.FATE_SHUTDOWN_START }))
        {
            if (!autoClick) { MonoSingleton<AudioSys>.Inst.PlaySound(4); }
            return true;
        }

        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool isOnLockAtk(byte idx, bool autoClick)
    {
        if (isOnLockButton(idx, autoClick, true)) { return true; }
        // While isClickAI is set, manual clicks are blocked but the AI's own clicks pass.
        if (isClickAI && !autoClick) { return true; }

        float cd = idx < BattleConst.MAX_PEOPLE_NUM ? BattleTeam[idx].Attack_Cd_Now : EnemyTeam[modelToTeamIdx(idx)].Attack_Cd_Now;
        // Any remaining attack cooldown locks the attack. Only manual clicks hear the denial
        // sound.
        if (cd > 0)
        {
            if (!autoClick) { MonoSingleton<AudioSys>.Inst.PlaySound(4); }
            return true;
        }
        if (idx < BattleConst.MAX_PEOPLE_NUM ? BattleTeam[idx].MainState == 5 : EnemyTeam[modelToTeamIdx(idx)].MainState == 5) 
        {
            if (!autoClick) { MonoSingleton<AudioSys>.Inst.PlaySound(4); }
            // In MainState 5, the AI action is closed only when isCharCanFatal reports that the
            // character cannot use its fatal skill.
            if (!isCharCanFatal(idx, true)) { mMecaCtrlDic[idx].modAI.setAIActDone = true; }
            return true; 
        }
        if (idx < BattleConst.MAX_PEOPLE_NUM ? BattleTeam[idx].MainState == 2 : EnemyTeam[modelToTeamIdx(idx)].MainState == 2) 
        {
            if (!autoClick) { MonoSingleton<AudioSys>.Inst.PlaySound(4); }
            // In MainState 2, the AI action is closed when no target is in range. If the AI is
            // off, tip 1 is also shown for WORD_SHOW_TIME.
            if (!isAnyInDistance(idx)) { mMecaCtrlDic[idx].modAI.setAIActDone = true; }
            if (!mMecaCtrlDic[idx].modAI.isAiOn)
            {
                MonoSingleton<UI_Battle>.Inst.UIport_TipLable_Ptrint(1, (float)BattleConst.WORD_SHOW_TIME);
            }
            return true;
        }

        return false;
    }
    #endregion
    #endregion
}

/// <summary> Model indices of the player's six team slots (enemies use 6 to 11). </summary>
public enum CHAR_TEAM_IDX : byte
{
    /// <summary>
    /// The declared order gives FIRST through SIXTH the model indices 0 to 5, and getMemberList
    /// relies on that.
    /// </summary>
    FIRST,
    SECOND,
    THIRD,
    FOURTH,
    FIFTH,
    SIXTH
}

/// <summary> Buff and skill-effect IDs that the battle code tests by name. </summary>
public enum BUFF_TYPE : ushort
{
    NWAY_ATK_END_Turn = 59,
    FATE_SHUTDOWN_START = 67,
    NWAY_ATK_END = 68,
    /// <summary>
    /// getBattleWaveTime subtracts the buffVal1 of this buff from the wave time.
    /// </summary>
    FRIENDSHIP_RISE = 84,
    /// <summary>
    /// getBattleWaveTime adds the buffVal1 of this buff to the wave time.
    /// </summary>
    SECOND_ADD = 85,
    /// <summary>
    /// getAtkOccuType looks for this buff in the visible BuffState and uses its buffVal1 as the
    /// attack type.
    /// </summary>
    ATK_OCCU_TYPE = 86,
    /// <summary>
    /// getAtkOccuType looks for this buff in hideBuffState, but only when no visible ATK_OCCU_TYPE
    /// buff is present.
    /// </summary>
    RUN_DASH_TYPE = 87
}
