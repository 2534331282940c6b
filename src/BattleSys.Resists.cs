/*
 * Computes a combatant's effective heal, critical and four resist values: each getter starts from
 * the combatant's current stat in BattleTeam or EnemyTeam and applies every matching entry in its
 * BuffState. Indices below BattleConst.MAX_PEOPLE_NUM read BattleTeam directly, and higher indices
 * are mapped through modelToTeamIdx into EnemyTeam. Percentage buffs scale a base value by
 * buffVal1 in units of 0.01%, while flat buffs add or subtract buffVal1 as it stands. Each getter
 * clamps its result to its own range before returning, so callers never see negative resists or a
 * heal of zero.
 */
using System.Collections.Generic;


using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class BattleSys : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharHeal(byte idx)
    {
        TBattleCharData charData = getBattleCharData(idx);
        // The base used for percentage buffs is recomputed from the character data, level, rarity
        // and break, not taken from the current heal, so stacking percentage buffs do not compound
        // on each other.
        float baseHeal = (float)GFunction.GetCharHeal(charData.heal, getCharLv(idx), (byte)charData.rareVal, getCharBreak(idx));
        float heal;
        // The running total starts from the team slot's current heal, and only buff adjustments
        // are layered on top of it.
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            heal = (int)BattleTeam[idx].heal;
        else
            heal = (int)EnemyTeam[modelToTeamIdx(idx)].heal;

        // The loop walks a copy of BuffState, so it reads a fixed snapshot of the buffs.
        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            // For example, baseHeal 200, current heal 150 and buff 17 with buffVal1 2500 give 150
            // + 2500 * 200 * 0.0001 = 200.
            if (buffId == 17)
                heal += (ushort)buff.buffVal1 * baseHeal * 0.0001f;
            if (buffId == 43)
                heal -= (ushort)buff.buffVal1 * baseHeal * 0.0001f;
            // IDs 160 and 210 are flat adjustments, so buffVal1 is added or subtracted directly
            // without scaling by baseHeal.
            if (buffId == 160)
                heal += (ushort)buff.buffVal1;
            if (buffId == 210)
                heal -= (ushort)buff.buffVal1;
        }
        // The value is floored and then held at a minimum of 1, so heavy debuffs cannot drive
        // healing to zero or below.
        return Mathf.Max(Mathf.FloorToInt(heal), 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharCritical(byte idx)
    {
        int critical;
        // Critical has no base value, so every buff here is a flat adjustment to the current
        // critical.
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            critical = (int)BattleTeam[idx].critical;
        else
            critical = (int)EnemyTeam[modelToTeamIdx(idx)].critical;

        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            if (buffId == 8)
                critical += (ushort)buff.buffVal1;
            if (buffId == 34)
                critical -= (ushort)buff.buffVal1;
        }
        // The result is clamped to 0..10000, the same 0.01% scale that buffVal1 uses for
        // percentages.
        return Mathf.Max(Mathf.Min(critical, 10000), 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharFireResist(byte idx)
    {
        TBattleCharData charData = getBattleCharData(idx);
        // The character data's fire resist is the base that percentage buffs scale, while the team
        // slot's value is the starting total.
        float baseResist = (byte)charData.fireResist;
        float resist;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            resist = (int)BattleTeam[idx].fireResist;
        else
            resist = (int)EnemyTeam[modelToTeamIdx(idx)].fireResist;

        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            // IDs 15, 41, 158 and 208 also appear in the cold, mind and fear getters, so one such
            // buff shifts all four resists together.
            if (buffId == 9 || buffId == 15)
                resist += (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 35 || buffId == 41)
                resist -= (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 152 || buffId == 158)
                resist += (ushort)buff.buffVal1;
            if (buffId == 202 || buffId == 208)
                resist -= (ushort)buff.buffVal1;
        }
        // Resists are floored and clamped to 0..100; for example, a current value of 30 plus flat
        // buff 152 with buffVal1 80 gives 110, which is returned as 100.
        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(resist), 100), 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharColdResist(byte idx)
    {
        TBattleCharData charData = getBattleCharData(idx);
        // Cold resist follows the same rules as fire, using IDs 10/36/153/203 plus the shared IDs.
        float baseResist = (byte)charData.coldResist;
        float resist;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            resist = (int)BattleTeam[idx].coldResist;
        else
            resist = (int)EnemyTeam[modelToTeamIdx(idx)].coldResist;

        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            if (buffId == 10 || buffId == 15)
                resist += (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 36 || buffId == 41)
                resist -= (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 153 || buffId == 158)
                resist += (ushort)buff.buffVal1;
            if (buffId == 203 || buffId == 208)
                resist -= (ushort)buff.buffVal1;
        }
        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(resist), 100), 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharMindResist(byte idx)
    {
        TBattleCharData charData = getBattleCharData(idx);
        // Mind resist uses IDs 11/37/154/204 plus the shared IDs, scaled against the character
        // data's mind resist.
        float baseResist = (byte)charData.mindResist;
        float resist;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            resist = (int)BattleTeam[idx].mindResist;
        else
            resist = (int)EnemyTeam[modelToTeamIdx(idx)].mindResist;

        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            if (buffId == 11 || buffId == 15)
                resist += (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 37 || buffId == 41)
                resist -= (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 154 || buffId == 158)
                resist += (ushort)buff.buffVal1;
            if (buffId == 204 || buffId == 208)
                resist -= (ushort)buff.buffVal1;
        }
        // A negative total, such as 10 minus a flat buff 204 of 25, is returned as 0.
        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(resist), 100), 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int getCharFearResist(byte idx)
    {
        TBattleCharData charData = getBattleCharData(idx);
        // Fear resist uses IDs 12/38/155/205 plus the shared IDs, scaled against the character
        // data's fear resist.
        float baseResist = (byte)charData.fearResist;
        float resist;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            resist = (int)BattleTeam[idx].fearResist;
        else
            resist = (int)EnemyTeam[modelToTeamIdx(idx)].fearResist;

        List<TBuffInfo> buffs;
        if (idx < (byte)BattleConst.MAX_PEOPLE_NUM)
            buffs = new List<TBuffInfo>(BattleTeam[idx].BuffState);
        else
            buffs = new List<TBuffInfo>(EnemyTeam[modelToTeamIdx(idx)].BuffState);

        for (int i = 0; i < buffs.Count; i++)
        {
            TBuffInfo buff = buffs[i];
            ushort buffId = (ushort)buff.buffID;
            if (buffId == 12 || buffId == 15)
                resist += (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 38 || buffId == 41)
                resist -= (ushort)buff.buffVal1 * baseResist * 0.0001f;
            if (buffId == 155 || buffId == 158)
                resist += (ushort)buff.buffVal1;
            if (buffId == 205 || buffId == 208)
                resist -= (ushort)buff.buffVal1;
        }
        // This uses the same floor and 0..100 clamp as the other three resist getters.
        return Mathf.Max(Mathf.Min(Mathf.FloorToInt(resist), 100), 0);
    }
}
