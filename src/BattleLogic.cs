/*
 * Holds battle state for own team members, enemies and items in obscured anti-cheat types; each
 * struct's bool constructor zeroes the fields and, where present, creates an empty buff list.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 내 정보 (View에 영향을 주지않음)
/// </summary>
public struct TMyTeamMemoryInfo {
    public ObscuredByte standIdx;
    public ObscuredByte bagTeamIdx;
    public ObscuredBool isDefend;
    public ObscuredInt hpNow;
    public ObscuredInt spNow;
    public ObscuredByte atkIdx;
    /// <summary>
    /// A default-constructed struct leaves this list null, so only instances built with the bool
    /// constructor can have buffs added safely.
    /// </summary>
    public List<TBuffInfo> buffState;
    public TMyTeamMemoryInfo(bool boolFlag) {
        standIdx = 0;
        bagTeamIdx = 0;
        isDefend = false;
        hpNow = 0;
        spNow = 0;
        atkIdx = 0;
        // The list is a reference, so copies of this struct share one buff list even though the
        // other fields copy independently.
        buffState = new List<TBuffInfo>();
    }
}


/// <summary>
/// 상대팀 정보 (View에 영향을 주지않음)
/// </summary>
public struct TEnemyMemoryInfo {
    public ObscuredByte standIdx;
    public ObscuredByte originStand;
    public ObscuredUShort cardID;
    public ObscuredUShort aiID;
    public ObscuredByte lv;
    public ObscuredBool isBoss;
    public ObscuredBool isDefend;
    public ObscuredInt hpNow;
    public ObscuredInt spNow;
    public List<TBuffInfo> buffState;
    public TEnemyMemoryInfo(bool boolFlag) {
        standIdx = 0;
        originStand = 0;
        cardID = 0;
        aiID = 0;
        lv = 0;
        isBoss = false;
        isDefend = false;
        hpNow = 0;
        spNow = 0;
        // Same sharing rule as the team struct: copied enemies share this list.
        buffState = new List<TBuffInfo>();
    }
}

/// <summary>
/// 아이템 정보 (View에 영향을 주지않음)
/// </summary>
public struct TItemMemoryInfo {
    public ObscuredInt idx;
    public ObscuredUShort itemCount;
    public TItemMemoryInfo(bool boolFlag) {
        idx = 0;
        itemCount = 0;
    }
}
