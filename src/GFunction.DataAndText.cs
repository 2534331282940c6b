/*
 * Looks up game records and display strings in GData's loaded tables and builds asset names from
 * ids. Each record getter checks ContainsKey first and, when the id is missing, returns a new
 * default record built with the true argument, so callers get a value instead of an exception.
 * String getters return an empty string on a miss, except GetText and GetStageName, which return
 * visible marker text. Item ids are routed by numeric band to one of six tables, and
 * GetItemHeadPicName and GetItemRarity share these bands.
 */
using System;
using System.Runtime.CompilerServices;

public partial class GFunction
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetItemHeadPicName(int cardID)
    {
        // A band whose id is missing from its table gets a default record, so the name is built
        // from that record's picID instead of failing.
        ushort num = 0;
        TItem titem = new TItem();
        TMatItem tmatItem = new TMatItem();
        TSpItem tspItem = new TSpItem();
        TPlusItem tplusItem = new TPlusItem();
        TTraffic ttraffic = new TTraffic();
        TRobItem trobItem = new TRobItem();
        // Bands are checked in ascending order, so each branch covers the range from the previous
        // limit up: 15000 reads the material table and 26000 the plus table. Negative ids fall
        // into the first band.
        if (cardID < 10000)
        {
            titem = GetItemData(cardID);
            num = titem.picID;
        }
        else if (cardID < 20000)
        {
            tmatItem = GetMatItemData(cardID);
            num = tmatItem.picID;
        }
        else if (cardID < 25000)
        {
            tspItem = GetSpItemData(cardID);
            num = tspItem.picID;
        }
        else if (cardID < 30000)
        {
            tplusItem = GetPlusItemData(cardID);
            num = tplusItem.picID;
        }
        else if (cardID < 35000)
        {
            ttraffic = GetTrafficData(cardID);
            num = ttraffic.picID;
        }
        else if (cardID < 40000)
        {
            // Ids from 35000 to 39999 have no icon, and the caller gets an empty string rather
            // than an "item" name.
            return string.Empty;
        }
        else if (cardID < 50000)
        {
            trobItem = GetRobItemData(cardID);
            num = trobItem.picID;
        }
        else
        {
            // The cast keeps only the low 16 bits of the id, so 50000 gives "item50000" but 70000
            // gives "item4464" (70000 - 65536).
            num = (ushort)cardID;
        }
        // The picID is appended as a plain number, so picID 12 gives "item12".
        return "item" + num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetL2DIdleMtnName(int idleID)
    {
        // Zero or negative ids mean no motion and give an empty string; 3 gives "idle_3".
        if (idleID > 0)
        {
            return string.Format("idle_{0}", idleID);
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetL2DActMtnName(int actID)
    {
        // As with idle motions, only positive ids are formatted: 2 gives "act_2".
        if (actID > 0)
        {
            return string.Format("act_{0}", actID);
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetL2DFaceExpName(int emoID)
    {
        // Only positive ids are formatted, so 0 gives an empty string and 5 gives "emo_5".
        if (emoID > 0)
        {
            return string.Format("emo_{0}", emoID);
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMapBlockGrpName(int grpID)
    {
        // No range check is made here: any id, including 0 or a negative one, is formatted, so -1
        // gives "stage_grp_-1".
        return string.Format("stage_grp_{0}", grpID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMapBlockPic(int picID)
    {
        return string.Format("stage_{0}", picID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMapCompFileName(int compID)
    {
        return string.Format("component_{0}", compID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStageMapFileName(int mapID)
    {
        return string.Format("stage_map_{0}", mapID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TLuckyBagData GetLuckyBagData(ushort luckyBagId)
    {
        // The default record made on a miss is not added to the dictionary, so each later lookup
        // of the same id misses again and gets another new record.
        if (GData.mLuckyBagDic.ContainsKey(luckyBagId))
        {
            return GData.mLuckyBagDic[luckyBagId];
        }
        return new TLuckyBagData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TPackage GetPackageData(ushort packageID)
    {
        if (GData.mPackageDic.ContainsKey(packageID))
        {
            return GData.mPackageDic[packageID];
        }
        return new TPackage(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TStageData GetStageData(int stageID)
    {
        if (GData.mStageDic.ContainsKey(stageID))
        {
            return GData.mStageDic[stageID];
        }
        return new TStageData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TSkill GetSkillData(int skillID)
    {
        // The int id is cast to ushort as the table key, so ids at or above 65536 wrap around. For
        // example, 65537 reads the entry for 1.
        if (GData.mSkillDic.ContainsKey((ushort)skillID))
        {
            return GData.mSkillDic[(ushort)skillID];
        }
        return new TSkill(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TPlayerLvData GetPlayerUpperLimitData(int Level)
    {
        // Level is cast to ushort, so a negative level wraps around: -1 looks up 65535.
        if (GData.mPlayerLvDic.ContainsKey((ushort)Level))
        {
            return GData.mPlayerLvDic[(ushort)Level];
        }
        return new TPlayerLvData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TItem GetItemData(int itemID)
    {
        if (GData.mItemDic.ContainsKey(itemID))
        {
            return GData.mItemDic[itemID];
        }
        return new TItem(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TMatItem GetMatItemData(int itemID)
    {
        if (GData.mMatItemDic.ContainsKey(itemID))
        {
            return GData.mMatItemDic[itemID];
        }
        return new TMatItem(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TSpItem GetSpItemData(int itemID)
    {
        if (GData.mSpItemDic.ContainsKey(itemID))
        {
            return GData.mSpItemDic[itemID];
        }
        return new TSpItem(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TPlusItem GetPlusItemData(int itemID)
    {
        if (GData.mPlusItemDic.ContainsKey(itemID))
        {
            return GData.mPlusItemDic[itemID];
        }
        return new TPlusItem(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TTraffic GetTrafficData(int itemID)
    {
        if (GData.mTrafficDic.ContainsKey(itemID))
        {
            return GData.mTrafficDic[itemID];
        }
        return new TTraffic(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TRobItem GetRobItemData(int itemID)
    {
        if (GData.mRobItemDic.ContainsKey(itemID))
        {
            // GetItemHeadPicName and GetItemRarity route on these same id bands; a table added to
            // one must also be added to the other.
            return GData.mRobItemDic[itemID];
        }
        return new TRobItem(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TCharExceed GetCharExceedData(ushort charID)
    {
        if (GData.mCharExceedDic.ContainsKey(charID))
        {
            return GData.mCharExceedDic[charID];
        }
        return new TCharExceed(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharData(byte GetKind, TBattleCharData CharData, int Level, byte breakCount)
    {
        // Kind 0 gives HP, 1 attack, 2 defence and 3 heal; any other kind returns 0. rareVal is
        // cut to a byte for the stat formulas, and each result is truncated to int.
        byte b = GetKind;
        if (b != 0)
        {
            if (b != 1)
            {
                if (b != 2)
                {
                    if (b != 3)
                    {
                        return 0;
                    }
                    return (int)GetCharHeal(CharData.heal, Level, (byte)CharData.rareVal, breakCount);
                }
                else
                {
                    return (int)GetCharDef(CharData.def, Level, (byte)CharData.rareVal, breakCount);
                }
            }
            else
            {
                return (int)GetCharAtk(CharData.atk, Level, (byte)CharData.rareVal, breakCount);
            }
        }
        else
        {
            return (int)GetCharHp(CharData.hp, Level, (byte)CharData.rareVal, breakCount);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCharDataRankBonus(byte GetKind, TBattleCharData CharData, byte breakCount)
    {
        // Uses the same kind codes as GetCharData, but the rank bonus is computed from the base
        // stat and breakCount only, without level or rarity.
        byte b = GetKind;
        if (b != 0)
        {
            if (b != 1)
            {
                if (b != 2)
                {
                    if (b != 3)
                    {
                        return 0;
                    }
                    return (int)GetCharHealRankBonus(CharData.heal, breakCount);
                }
                else
                {
                    return (int)GetCharDefRankBonus(CharData.def, breakCount);
                }
            }
            else
            {
                return (int)GetCharAtkRankBonus(CharData.atk, breakCount);
            }
        }
        else
        {
            return (int)GetCharHpRankBonus(CharData.hp, breakCount);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TReformData GetReformData(ushort reformID)
    {
        if (GData.mReformDataDic.ContainsKey(reformID))
        {
            return GData.mReformDataDic[reformID];
        }
        return new TReformData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TForgingData GetForgingData(ushort mainWpID)
    {
        if (GData.mForgingDataDic.ContainsKey(mainWpID))
        {
            return GData.mForgingDataDic[mainWpID];
        }
        return new TForgingData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TRobbery GetRobberyData(ushort robID)
    {
        if (GData.mRobberyDic.ContainsKey(robID))
        {
            return GData.mRobberyDic[robID];
        }
        return new TRobbery(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetEquipmentAbleGrow(byte growKind, ushort strengthenMax, byte level)
    {
        float num = strengthenMax;
        float num2 = 0f;
        // An unknown growKind or a level outside 1 to 5 leaves the factor at 0, so the result is 0
        // whatever strengthenMax is.
        if (GData.mEquipmentAbleGrow.ContainsKey(growKind) && level >= 1 && level <= 5)
        {
            TAbleGrow tableGrow = GData.mEquipmentAbleGrow[growKind];
            // The array index is level - 1, so level 1 reads growable[0]. The range check above
            // keeps this index inside 0 to 4.
            byte b = tableGrow.growable[(int)level - 1];
            // The table stores percentages as bytes, so 35 becomes 0.35, and the highest factor
            // possible is 2.55.
            num2 = b / 100f;
        }
        else
        {
            num2 = 0f;
        }
        num *= num2;
        // The cast drops the fraction, so 0.35 * 333 = 116.55 becomes 116.
        return (int)num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TConnectBattle GetConnectBattleData(ushort connectID)
    {
        if (GData.mConnectBattleDic.ContainsKey(connectID))
        {
            return GData.mConnectBattleDic[connectID];
        }
        return new TConnectBattle(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TDefence GetDefenceData(ushort defenceID)
    {
        if (GData.mDefenceDic.ContainsKey(defenceID))
        {
            return GData.mDefenceDic[defenceID];
        }
        return new TDefence(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRandomAlphaNumericStr(int len)
    {
        // The pool holds only the ten digits, so len 4 gives a string such as "3071", and a len of
        // 0 or less gives an empty string.
        string chars = "1234567890";
        string text = string.Empty;
        for (int i = 0; i < len; i++)
        {
            // Next(0, 10) returns 0 to 9, which covers every index of the pool. All draws share
            // the GData.mRandomSeed generator, so its sequence advances once per character.
            text += chars[GData.mRandomSeed.Next(0, chars.Length)];
        }
        return text;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCityNameStr(ushort cityId)
    {
        if (GData.mCityStrDic.ContainsKey(cityId))
        {
            return GData.mCityStrDic[cityId].textStr;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TTwoTextData GetSystemSayStr(byte sysId)
    {
        // The byte id is widened to the table's ushort key, so only ids 0 to 255 can ever be
        // reached.
        if (GData.mSystemSayContentDic.ContainsKey((ushort)sysId))
        {
            return GData.mSystemSayContentDic[(ushort)sysId];
        }
        return new TTwoTextData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetUIStr(int idKey)
    {
        if (GData.mUIStrDic.ContainsKey(idKey))
        {
            return GData.mUIStrDic[idKey].textStr;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCommStr(int idKey)
    {
        if (GData.mCommonStrDic.ContainsKey(idKey))
        {
            return GData.mCommonStrDic[idKey].textStr;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetFormatCommStr(int idKey, params object[] strArgs)
    {
        // A missing id gives an empty pattern, so the result is empty whatever the arguments are.
        // A pattern with more placeholders than arguments makes string.Format throw
        // FormatException.
        string pattern = GetCommStr(idKey);
        return string.Format(pattern, strArgs);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStrengthenStr(ushort npcId)
    {
        if (GData.mStrengthenStrDic.ContainsKey(npcId))
        {
            return GData.mStrengthenStrDic[npcId].textStr;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetText(int idKey)
    {
        if (GData.mTextDataDic.ContainsKey(idKey))
        {
            return GData.mTextDataDic[idKey].textStr;
        }
        // Unlike the other text getters, a missing id gives a fixed run of F characters instead of
        // an empty string.
        return "FFFFFFFFFFFFFFFFFFFFFFFF";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStageNpcTalk(ushort idKey)
    {
        if (GData.mStageNpcTalkStrDic.ContainsKey(idKey))
        {
            return GData.mStageNpcTalkStrDic[idKey].textStr;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCharName(ushort charID, bool ignoreSelf = false)
    {
        // The battle record is read only for the npcID check; the name itself comes from
        // mCharStrDic, and a missing entry gives an empty string.
        TBattleCharData battleCharData = GetBattleCharData(charID);
        // The npcID is cast to ushort before the comparison, so only its low 16 bits are checked
        // against 10001.
        if (!ignoreSelf && (ushort)battleCharData.npcID == 10001)
        {
            return GData.mRoleData.roleName;
        }
        if (GData.mCharStrDic.ContainsKey(charID))
        {
            TCharStrData tcharStrData = GData.mCharStrDic[charID];
            return tcharStrData.charName;
        }
        else
        {
            return string.Empty;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCharInfo(ushort charID)
    {
        if (GData.mCharStrDic.ContainsKey(charID))
        {
            return GData.mCharStrDic[charID].charInfo;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TCharStrData GetCharStringData(ushort charID)
    {
        if (GData.mCharStrDic.ContainsKey(charID))
        {
            return GData.mCharStrDic[charID];
        }
        return new TCharStrData(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStageName(int stageID)
    {
        string text = string.Empty;
        if (GData.mStageNameDic.ContainsKey(stageID))
        {
            TTextData ttextData = GData.mStageNameDic[stageID];
            text = ttextData.textStr;
        }
        else
        {
            // A missing stage yields "ERR_" followed by the id, for example "ERR_1203". It
            // contains no '@', so it is returned whole.
            text = "ERR_" + stageID;
        }
        // Only the part before the first '@' is returned: "Forest@Hard" gives "Forest", and a text
        // without '@' is returned unchanged.
        string[] array = text.Split(new char[]
        {
            '@'
        });
        return array[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetChanceEvtTitle(ushort chanceEvtID)
    {
        if (GData.mChanceStrDic.ContainsKey(chanceEvtID))
        {
            // The title and the content of a chance event are two fields of one entry, textStr1
            // and textStr2, so both getters miss together.
            return GData.mChanceStrDic[chanceEvtID].textStr1;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetChanceEvtContent(ushort chanceEvtID)
    {
        if (GData.mChanceStrDic.ContainsKey(chanceEvtID))
        {
            return GData.mChanceStrDic[chanceEvtID].textStr2;
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetLive2DTalkStr(int iMessageId)
    {
        if (GData.mLive2DTalkStrDic.ContainsKey(iMessageId))
        {
            return GData.mLive2DTalkStrDic[iMessageId].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// A random talk line of the home character for the sensor, as "voiceId,messageId"; null when it
    /// has no voice.
    /// </summary>
    public static string GetL2DRandomMessageWithVoice(int iSensorIdx)
    {
        TTalkMessage tMessage = MonoSingleton<UI_Home>.Inst.GetRandomTalkMessage(iSensorIdx);
        if (tMessage.voiceId == 0)
        {
            return null;
        }
        // The voice id comes first, so voice 12 with message 340 gives "12,340".
        return tMessage.voiceId + "," + tMessage.messageId;
    }

    /// <summary>
    /// A talk line as it is typed out: its tags ("\\n", colours, "{...}" speed marks) stay in for the
    /// typing to read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetParseText(string text, ushort charId = 0)
    {
        // Null becomes an empty string; every other text is returned as given, tags included.
        return text ?? string.Empty;
    }

    /// <summary>
    /// A talk line shown at once: the "{...}" speed marks that the typing would read are removed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetAndClearParseText(string text)
    {
        // The pattern removes each '{' up to the next '}', braces included, so "Hi{w3}!" becomes
        // "Hi!". A '{' with no closing '}' is left in place.
        return System.Text.RegularExpressions.Regex.Replace(text ?? string.Empty, "\\{[^}]*\\}", string.Empty);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCharacterProfessionStr(int Profession)
    {
        int num = Profession;
        // Professions 1 to 6 map to common-string ids, and 0 or any other value gives an empty
        // string. The ids are not in order: 2 reads 27998 and 3 reads 27996.
        switch (num)
        {
            case 0:
                return string.Empty;
            case 1:
                return GetCommStr(27995);
            case 2:
                return GetCommStr(27998);
            case 3:
                return GetCommStr(27996);
            case 4:
                return GetCommStr(27997);
            case 5:
                return GetCommStr(27999);
            case 6:
                return GetCommStr(60071);
            default:
                return string.Empty;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetProfessionPic(int Profession)
    {
        int num = Profession;
        // Uses the same profession codes as GetCharacterProfessionStr, and 0 or an unknown code
        // gives an empty string.
        switch (num)
        {
            case 0:
                return string.Empty;
            case 1:
                return "com_profess_57";
            case 2:
                return "com_profess_51";
            case 3:
                return "com_profess_56";
            case 4:
                return "com_profess_54";
            case 5:
                return "com_profess_55";
            case 6:
                return "com_profess_52";
            default:
                return string.Empty;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetProfessionPic2(byte profession)
    {
        if (profession != 0)
        {
            // D3 pads the code to three digits, so profession 4 gives
            // "commonPic_001_a_x2_profession_004".
            return "commonPic_001_a_x2_profession_" + string.Format("{0:D3}", profession);
        }
        return string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCharacterProfessionPic(ushort charID)
    {
        TBattleCharData battleCharData = GetBattleCharData(charID);
        // occuType is cut to a byte before lookup, so only values 1 to 6 after truncation give a
        // picture.
        return GetProfessionPic((byte)battleCharData.occuType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCharacterRarityPic(ushort charID)
    {
        TBattleCharData battleCharData = GetBattleCharData(charID);
        // rareVal is cut to a byte before it is widened back to int.
        return GetRarityFrame((int)(byte)battleCharData.rareVal, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte GetItemRarity(int itemID)
    {
        byte result = 0;
        // Uses the same bands as GetItemHeadPicName, but ids from 35000 to 39999 and from 50000 up
        // have no table here and keep a rarity of 0.
        if (itemID < 10000)
        {
            TItem titem = GetItemData(itemID);
            result = titem.rareVal;
        }
        else if (itemID < 20000)
        {
            TMatItem tmatItem = GetMatItemData(itemID);
            result = tmatItem.rareVal;
        }
        else if (itemID < 25000)
        {
            TSpItem tspItem = GetSpItemData(itemID);
            result = tspItem.rareVal;
        }
        else if (itemID < 30000)
        {
            TPlusItem tplusItem = GetPlusItemData(itemID);
            result = tplusItem.rareVal;
        }
        else if (itemID < 35000)
        {
            TTraffic ttraffic = GetTrafficData(itemID);
            result = ttraffic.rareVal;
        }
        else if (itemID >= 40000 && itemID < 50000)
        {
            TRobItem trobItem = GetRobItemData(itemID);
            result = trobItem.rareVal;
        }
        return result;
    }

    // A random whole number from min up to, not including, max.
    public static int RandomRange(int min, int max)
    {
        // When min equals max, Unity's int overload returns min.
        return UnityEngine.Random.Range(min, max);
    }
}
