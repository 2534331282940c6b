/*
 * Static helpers that read shared global state (GData role data, level, text and story-city
 * tables) and GConst lookup tables and turn them into values for the UI and game logic. They
 * compute experience and AP display strings, card level caps, per-level stats and strengthening
 * costs, and equipment ATK/DEF plus extra bonuses. They also measure text width and talk time,
 * derive map and city IDs from stage IDs, and build or parse position key strings. Most methods
 * are pure reads of GData. enableInput is the exception: it finds a UICamera in the scene and
 * turns it on or off.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
public partial class GFunction
{
    /// <summary>
    /// 冒険者経験値パーセンテージ
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetRoleExpPercentage()
    {
        // The float cast keeps the division from truncating to 0, so 250 exp toward a 1000-exp
        // level gives 0.25.
        return (float)GData.mRoleData.roleExp / GetRoleLvUpExp(GData.mRoleData.roleLV);
    }
    /// <summary>
    /// 冒険者経験値パーセンテージ文字列
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRoleExpPercentStr()
    {
        // Scales the fraction to hundredths of a percent and floors instead of rounding, so
        // 0.123456 becomes 1234 and then "12.34%".
        int expPercent = Mathf.FloorToInt(GetRoleExpPercentage() * 10000);
        return $"{expPercent / 100f}%";
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetResOilPercent()
    {
        return 1f;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetResOilPercentStr()
    {
        // The value gets a percent sign without being scaled by 100, so a return of 1 shows as
        // "1%".
        return $"{GetResOilPercent()}%";
    }
    /// <summary>
    /// 現在AP回復時間
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPlayerApTime()
    {
        double nowTime = 0;

        // A countdown only appears while AP is below its cap, and the empty string means full.
        // nowTime is set inside the inner condition so the clock is read only once. A recovery
        // time already in the past shows zero, and the rest is floored to whole seconds: 1000.7 −
        // 940.2 = 60.5 gives 60.
        if (GData.mRoleData.nowAct < GData.mRoleData.maxAct)
            if (GData.mRoleData.actRecTime >= (nowTime = GetRealTimeTotalSecs()))
                return GetSimpleTime((uint)Math.Floor(GData.mRoleData.actRecTime - nowTime));
            else
                return GetSimpleTime(0);
        else
            return string.Empty;
    }
    /// <summary>
    /// パーティリーダーカードID
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort GetLeaderCardID(byte teamIdx)
    {
        // Picks the team, reads the slot number stored at leaderIdx in its charIdx list, finds
        // that character and narrows its CardID to ushort. teamIdx and leaderIdx must both be
        // valid indexes.
        return (ushort)FindCharacterByIndex(GData.BattleTeam[teamIdx].charIdx[GData.BattleTeam[teamIdx].leaderIdx]).CardID;
    }
    /// <summary>
    /// カードレベルの最大値を取得
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharLevelMax(int rare, int breakLv)
    {
        // A rarity or break level out of range falls back to 1 or 0 rather than to the top entry.
        // A rare above LV_MAX's length therefore gets the rare-1 cap. With rare 3 and breakLv 2
        // the result is LV_MAX[2] + LV_BREAK_ADD[2].
        if (rare < 1)
            rare = 1;

        if (rare > GConst.LV_MAX.Length)
            rare = 1;

        if (breakLv < 0)
            breakLv = 0;

        if (breakLv >= GConst.LV_BREAK_ADD.Length)
            breakLv = 0;

        return GConst.LV_MAX[rare - 1] + GConst.LV_BREAK_ADD[breakLv];
    }
    /// <summary>
    /// カードレベル毎の経験値
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharLevelExp(ushort roleLV)
    {
        // A level missing from the table yields 1, not 0.
        if (!GData.mCharLvDic.ContainsKey(roleLV))
            return 1;

        return GData.mCharLvDic[roleLV].exp;
    }
    /// <summary>
    /// カードの装備ボーナスの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GetCharEquipBonus(TCharacterData data, TWeaponData weapon, TArmorData[] armor, ref TBonusStats stats)
    {
        // ATK
        stats.atk += GetCharEquipAtk(weapon);

        // DEF
        stats.def += GetCharEquipDef(armor);

        // An EquipmentID of 0 means no weapon, so only a real weapon adds its extra bonus stats.
        // The weapon's NowAtk was already added above whether or not it is real.
        if ((ushort)weapon.EquipmentID != 0)
            weapon.GetEquipBonusStats(data, ref stats);

        // Applies the same zero-ID rule to each armor piece. The DEF total above summed NowDef
        // over the whole array, empty entries included.
        for (int i = 0; i < armor.Length; ++i)
        {
            if ((ushort)armor[i].EquipmentID == 0)
                continue;

            armor[i].GetEquipBonusStats(data, ref stats);
        }
    }
    /// <summary>
    /// This overload resolves equipment through the character's EquipmentIndex slots instead of
    /// taking the objects directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GetCharEquipBonus(TCharacterData data, ref TBonusStats stats)
    {
        // ATK
        stats.atk += GetCharEquipAtk(data);

        // DEF
        stats.def += GetCharEquipDef(data);

        // Slot 0 holds the weapon and every later slot holds armor. Empty slots (-1) are
        // skipped.
        for (int i = 0; i < data.EquipmentIndex.Length; ++i)
        {
            if ((int)data.EquipmentIndex[i] == -1)
                continue;

            if (i == 0)
            {
                var weapon = FindWeaponByIndex(data.EquipmentIndex[i]);
                weapon.GetEquipBonusStats(data, ref stats);
            }
            else
            {
                var armor = FindEquipmentByIndex(data.EquipmentIndex[i]);
                armor.GetEquipBonusStats(data, ref stats);
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharEquipAtk(TCharacterData data)
    {

        // A null slot array or an empty weapon slot (-1) adds no ATK. Otherwise the ATK comes from
        // the weapon looked up from slot 0.
        if (data.EquipmentIndex == null)
        {
            return 0;
        }

        if ((int)data.EquipmentIndex[0] == -1)
        {
            return 0;
        }
        var weapon = FindWeaponByIndex(data.EquipmentIndex[0]);
        return weapon.NowAtk;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharEquipAtk(TWeaponData data)
    {
        return data.NowAtk;
    }
    /// <summary>
    /// カードの装備防御ボーナスの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharEquipDef(TCharacterData data)
    {
        if (data.EquipmentIndex == null)
        {
            return 0;
        }

        int num = 0;
        // Reads armor slots 1 to 4 only, so EquipmentIndex must hold at least five entries. Slots
        // holding -1 add nothing.
        for (int i = 1; i < 5; i++)
        {
            if ((int)data.EquipmentIndex[i] != -1)
            {
                TArmorData tArmorData = FindEquipmentByIndex(data.EquipmentIndex[i]);
                num += tArmorData.NowDef;
            }
        }

        return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharEquipDef(TArmorData[] data)
    {

        if (data == null)
        {
            return 0;
        }

        int num = 0;
        // Every element's NowDef is summed; EquipmentID is not checked here.
        for (int i = 0; i < data.Length; i++)
        {
            num += data[i].NowDef;
        }

        return num;
    }
    /// <summary>
    /// カードのHPの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharHp(TCharAbility hp, int lv, int rare, byte breakCount)
    {
        // Interpolates from baseNum at level 1 to maxNum at level LV_BREAK_MAX[rare-1]. An
        // exponent of power × 0.1 shapes the curve: 10 is linear and below 10 rises faster early.
        // Then breakBonus is added per break. Example: base 100, max 1100, cap 51, level 26, power
        // 10 gives (25/50)^1 = 0.5 and so 600; two breaks at breakBonus 20 make 640. rare is not
        // clamped here and must index the table.
        float val = hp.baseNum + ((hp.maxNum - hp.baseNum) * Mathf.Pow((lv - 1) / (float)(GConst.LV_BREAK_MAX[rare - 1] - 1), hp.power * 0.1f)) + (hp.breakBonus * breakCount);
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのATKの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharAtk(TCharAbility atk, int lv, int rare, byte breakCount)
    {
        // Same curve and break bonus as GetCharHp, applied to the ATK ability.
        float val = atk.baseNum + ((atk.maxNum - atk.baseNum) * Mathf.Pow((lv - 1) / (float)(GConst.LV_BREAK_MAX[rare - 1] - 1), atk.power * 0.1f)) + (atk.breakBonus * breakCount);
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのDEFの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharDef(TCharAbility def, int lv, int rare, byte breakCount)
    {
        // Same curve and break bonus as GetCharHp, applied to the DEF ability.
        float val = def.baseNum + ((def.maxNum - def.baseNum) * Mathf.Pow((lv - 1) / (float)(GConst.LV_BREAK_MAX[rare - 1] - 1), def.power * 0.1f)) + (def.breakBonus * breakCount);
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのHEALの計算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharHeal(TCharAbility heal, int lv, int rare, byte breakCount)
    {
        // Same curve and break bonus as GetCharHp, applied to the HEAL ability.
        float val = heal.baseNum + ((heal.maxNum - heal.baseNum) * Mathf.Pow((lv - 1) / (float)(GConst.LV_BREAK_MAX[rare - 1] - 1), heal.power * 0.1f)) + (heal.breakBonus * breakCount);
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのHPRankBonus 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharHpRankBonus(TCharAbility hp, byte breakCount)
    {
        // Only the break term of the stat formula, floored; breakBonus 20 with breakCount 3 gives
        // 60.
        float val = hp.breakBonus * breakCount;
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのAtkRankBonus 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharAtkRankBonus(TCharAbility atk, byte breakCount)
    {
        // Break term alone for ATK, matching the last term of GetCharAtk.
        float val = atk.breakBonus * breakCount;
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのDefRankBonus 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharDefRankBonus(TCharAbility def, byte breakCount)
    {
        // Break term alone for DEF, matching the last term of GetCharDef.
        float val = def.breakBonus * breakCount;
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カードのHealRankBonus 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharHealRankBonus(TCharAbility heal, byte breakCount)
    {
        // Break term alone for HEAL, matching the last term of GetCharHeal.
        float val = heal.breakBonus * breakCount;
        return (uint)Mathf.FloorToInt(val);
    }
    /// <summary>
    /// カード強化費用
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint GetCharStrengthenCost(int CardIndex, byte Count = 1)
    {
        uint nowMoney = 0;

        // The character is looked up by index twice, once for the check and once for the read. The
        // cost is the per-level money times Count, so 500 × 3 = 1500. A level missing from the
        // table returns int.MaxValue converted to uint, which is 2147483647.
        if (GData.mCharLvDic.ContainsKey(FindCharacterByIndex(CardIndex).Level))
        {
            var info = GData.mCharLvDic[FindCharacterByIndex(CardIndex).Level];
            nowMoney = info.money * Count;

            return nowMoney;
        }
        else
            return int.MaxValue;
    }
    /// <summary>
    /// 使用して、近代クラスを生成する
    /// </summary>
    /// <param name="cardId">力のカードID</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TCharacterData GenerateVirtualCharacterData(ushort cardId, byte level = 1, uint experience = 0, byte rank = 0)
    {
        // Only the ID, level, experience and rank are set; every other field keeps the
        // constructor's empty value (no equipment).
        TCharacterData info = new TCharacterData(true);

        info.CardID = cardId;
        info.Level = level;
        info.Exp = experience;
        info.Rank = rank;
    
        return info;
    }
    /// <summary>
    /// 指定された文字の長さを取得
    /// </summary>
    /// <param name="tempStr">ストリング</param>
    /// <returns>ストリング長</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetStrLength(string tempStr)
    {
        // Counts width: characters above 128 count 2, except 255, which counts 1 like everything
        // at or below 128. Three ASCII letters plus two kanji give 3 + 4 = 7. Any exception, such
        // as a null string's Length, returns 0.
        try
        {
            int n = 0;
            int count = 0;
            int len = tempStr.Length;

            while (len-- > 0)
            {
                char charData = tempStr[n++];

                if (charData > 128)
                {
                    if (charData == 255)
                    {
                        count += 1;
                    }
                    else
                    {
                        count += 2;
                    }
                }
                else
                {
                    count += 1;
                }
            }

            return count;
        }
        catch
        {
            return 0;
        }
    }
    /// <summary>
    /// GetPageText
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string[] GetPageText(string oriText)
    {
        string[] splitStr = { GConst.PageBackSlash };
        // RemoveEmptyEntries drops the blank pieces that back-to-back separators or a separator at
        // either end would make, so no empty pages appear.
        return oriText.Split(splitStr, StringSplitOptions.RemoveEmptyEntries);
    }
    /// <summary>
    /// GetTalkTime
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetTalkTime(int strLength)
    {
        // Ten characters per second, so a length of 25 gives 2.5 seconds.
        return strLength / 10f;
    }
    /// <summary>
    /// GetTalkTimeDemo
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetTalkTimeDemo(int textID)
    {
        float talkTime = 0f;

        // An unknown text ID gives 0. A positive talkTime in the table is treated as milliseconds
        // (1500 gives 1.5 s). Otherwise the raw character count is divided by 10, as in
        // GetTalkTime; GetStrLength's width rule is not used.
        if (GData.mTextDataDic.ContainsKey(textID))
        {
            if (GData.mTextDataDic[textID].talkTime > 0)
            {
                TDemoTextData mDemoText = GData.mTextDataDic[textID];
                talkTime = mDemoText.talkTime / 1000f;
            }
            else
            {
                TDemoTextData mDemoText = GData.mTextDataDic[textID];
                talkTime = mDemoText.textStr.Length / 10f;
            }
        }

        return talkTime;
    }
    /// <summary>
    /// The story index of a map: story maps are keyed by their map number.
    /// </summary>
    public static int GetStoryIdxFromKey2(byte mapId)
    {
        return mapId;
    }
    /// <summary>
    /// Turns the UI camera's touch input on or off.
    /// </summary>
    public static void enableInput(bool isEnable)
    {
        // FindObjectOfType searches the scene on every call and yields a single UICamera. If none
        // exists, nothing changes.
        UICamera uiCamera = UnityEngine.Object.FindObjectOfType<UICamera>();
        if (uiCamera != null)
            uiCamera.enabled = isEnable;
    }
    /// <summary>
    /// GetMapID
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte GetMapID(int pId)
    {
        int mapID = 0;

        // Stage kinds are tested in this order, and the first match decides which digits hold the
        // map number. A free stage 1234567 gives 1234 % 100 = 34, and a road stage 20512 gives 205
        // % 100 = 5. An ID that matches no kind gives 0.
        if (ChkFreeStage(pId))
            mapID = (pId / 1000) % 100;
        else if (ChkRoadStage(pId))
            mapID = (pId / 100) % 100;
        else if (ChkActivityStage(pId))
            mapID = (pId / 10000) % 100;
        else if (ChkIsCity(pId)) // city
            mapID = (pId / 10) % 100;

        return (byte)mapID;
    }
    /// <summary>
    /// GetCityIdForStageId
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort GetCityIdForStageId(int stageId)
    {
        ushort cityId = 0;

        // For story stages, mStoryCityDic is scanned for a key equal to the stage ID. If none is
        // found, the city stays 0.
        if (ChkStoryStage(stageId))
        {
            foreach (var pair in GData.mStoryCityDic)
            {
                if (pair.Key == stageId)
                {
                    cityId = pair.Value;
                    break;
                }
            }
        }
        else if(ChkActivityStage(stageId))
        {
            // For activity stages, the map digits go through GetActCityId, so map 5 gives city
            // 1050.
            var mapId = GetMapID(stageId);
            cityId = GetActCityId(mapId);
        }
        else
            cityId = (ushort)(stageId / 100);

        return cityId;
    }
    /// <summary>
    /// mapIdに使用Map名を返す
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMapName(byte mapId)
    {
        string mapName = string.Empty;

        // The tower map uses the raid title string. Every other map takes the common string offset
        // from StoryMap1001 by mapId, so map 3 reads StoryMap1001 + 3.
        if (mapId == (byte)EStageMapKind.STAGE_MAP_TOWER)
        {
                mapName = GetActStr((int)EActStringKind.Raid_Title);
        }
        else 
            mapName = GetCommStr((int)EOstoryString.StoryMap1001 + mapId);

        return mapName;
    }
    /// <summary>
    /// mapIdに使用CityIDを返す
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort GetActCityId(byte mapId)
    {
        // mapId 5 gives 1050. Even the largest byte, 255, gives 3550, which fits in ushort.
        ushort stageCity = (ushort)(1000 + mapId * 10);
        return stageCity;
    }
    /// <summary>
    /// GetEventIconName
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetEventIconName(EStageEvtKind evtType)
    {
        // Appends the event kind's numeric value to a fixed sprite-name prefix.
        return string.Format("huodongbiaozhao{0}", (int)evtType);
    }
    /// <summary>
    /// GetPosFromStr
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetPosFromStr(string objName, ref int posX, ref int posY)
    {
        // Splits on GConst.POS_SPLIT_STR and drops empty pieces. At least two pieces are needed,
        // and any extra ones are ignored. It returns true only if both parse; a failed TryParse
        // leaves that output at 0, and if X fails, posY keeps its old value.
        string[] splitArray = objName.Split(GConst.POS_SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);
        if (splitArray.Length >= 2)
        {
            if (int.TryParse(splitArray[0], out posX) && int.TryParse(splitArray[1], out posY))
                return true;
            else
                return false;
        }
        return false;
    }
    /// <summary>
    /// GetPosFromStr
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetPosFromStr(string objName, ref int posX, ref int posY, ref int posDistance)
    {
        // Needs at least three pieces. Short-circuiting means a failed earlier parse leaves the
        // later outputs unchanged.
        string[] splitArray = objName.Split(GConst.POS_SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);
        if (splitArray.Length >= 3)
        {
            return (int.TryParse(splitArray[0], out posX) && int.TryParse(splitArray[1], out posY) && int.TryParse(splitArray[2], out posDistance));
        }
        return false;
    }
    /// <summary>
    /// GetKeyStr
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetKeyStr(int posX, int posY, int posDistance = 0)
    {
        // Builds "X_Y" and appends "_distance" only when distance is positive: (3,4,0) gives "3_4"
        // and (3,4,2) gives "3_4_2".
        return posX.ToString() + '_' + posY.ToString() + (posDistance > 0 ? "_" + posDistance.ToString() : string.Empty);
    }
    /// <summary>
    /// GetKeyNum
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetKeyNum(int posX, int PosY)
    {
        // Packs both coordinates into one int, so (12, 7) gives 1207. Keys stay distinct only
        // while PosY is between 0 and 99.
        return posX * 100 + PosY;
    }
}
