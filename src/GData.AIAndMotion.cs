/*
 * Coroutines that fill GData's static lookup dictionaries from packed text assets: AI patterns,
 * player and character level/exp tables, battle setups, character motion data and hometown data.
 * Each loader gets a PacketData, yields on LoadTextAstData until the asset is read, then reads
 * fields with Get<T> in the exact order the asset stores them, since every read moves the reader's
 * Index forward. The first four clear their dictionaries and finish with
 * UI_Downloading.Inst.GoNext(), so they can run as chained download steps. The hometown loader
 * instead reuses a caller-owned PacketData and does not advance the download UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GData
{
    public static IEnumerator LoadAIData()
    {
        PacketData pd = new PacketData();
        // Parsing below starts only after the coroutine resumes, when pd holds the loaded asset.
        yield return pd.LoadTextAstData("server/data/ai");

        // Cleared before the Size check, so an empty asset leaves the dictionary empty rather than
        // holding earlier entries.
        mAIDic.Clear();
        if (pd.Size > 0)
        {
            int count = pd.Get<int>();
            for (int i = 0; i < count; i++)
            {
                TAI tAI = new TAI(true);
                tAI.patternID = pd.Get<ushort>();
                tAI.wpEquip = pd.Get<ushort>();
                tAI.headEquip = (int)pd.Get<ushort>();
                tAI.bodyEquip = (int)pd.Get<ushort>();
                tAI.pantsEquip = (int)pd.Get<ushort>();
                tAI.handEquip = (int)pd.Get<ushort>();
                tAI.otherEquip = (int)pd.Get<ushort>();
                tAI.actTimes = pd.Get<byte>();

                // The skillEft length comes from TAI's constructor, and the asset must hold
                // exactly that many action entries per pattern or every later field shifts.
                for (int j = 0; j < tAI.skillEft.Length; j++)
                {
                    TActDetermine tActDetermine = new TActDetermine(true);
                    tActDetermine.actPattern = pd.Get<ushort>();
                    tActDetermine.actCondition = pd.Get<ushort>();
                    tActDetermine.actPar = pd.Get<byte>();
                    tActDetermine.actTarget = pd.Get<byte>();
                    tActDetermine.actPriority = pd.Get<byte>();
                    tAI.skillEft[j] = tActDetermine;
                }

                // A repeated pattern ID keeps the first record; the later one is still fully read,
                // which keeps the reader aligned for the next record.
                if (!mAIDic.ContainsKey((ushort)tAI.patternID))
                    mAIDic.Add((ushort)tAI.patternID, tAI);
            }
        }

        pd.Clear();
        pd = null;
        UI_Downloading.Inst.GoNext();
    }

    public static IEnumerator LoadLvExpData()
    {
        PacketData pd = new PacketData();
        yield return pd.LoadTextAstData("server/data/charlv");

        mPlayerLvDic.Clear();
        mCharLvDic.Clear();
        mCharExpDic.Clear();
        if (pd.Size > 0)
        {
            // Three tables follow one another, each prefixed by its own uint count; the 1-based
            // loop index only counts records.
            uint count = pd.Get<uint>();
            TPlayerLvData playerLv = new TPlayerLvData(true);
            for (int i = 1; i <= count; ++i)
            {
                playerLv = pd.Get<TPlayerLvData>(playerLv, false);
                // Add throws on a repeated level, which ends the coroutine before GoNext is
                // reached.
                mPlayerLvDic.Add(playerLv.lv, playerLv);
            }

            count = pd.Get<uint>();
            TCharLvData lv = new TCharLvData(true);
            for (int i = 1; i <= count; ++i)
            {
                lv = pd.Get<TCharLvData>(lv, false);
                mCharLvDic.Add(lv.lv, lv);
            }

            count = pd.Get<uint>();
            TCharExpData charExpData = new TCharExpData(true);
            for (int i = 1; i <= count; ++i)
            {
                charExpData = pd.Get<TCharExpData>(charExpData, false);
                mCharExpDic.Add(charExpData.expID, charExpData);
            }
        }

        pd.Clear();
        pd = null;
        UI_Downloading.Inst.GoNext();
    }


    public static IEnumerator LoadBattleData()
    {
        PacketData pd = new PacketData();
        yield return pd.LoadTextAstData("server/data/battle_fix");

        mBattleDic.Clear();

        if (pd.Size > 0)
        {
            int count = pd.Get<int>();
            for (int i = 0; i < count; i++)
            {
                TBattleData tBattleData = new TBattleData(true);
                tBattleData.battleID = pd.Get<ushort>();

                // The map array length is set by TBattleData's constructor, and one ushort is read
                // per slot.
                for (int j = 0; j < tBattleData.map.Length; j++)
                {
                    tBattleData.map[j] = pd.Get<ushort>();
                }

                tBattleData.monsterMusic = pd.Get<ushort>();
                tBattleData.bossMusic = pd.Get<ushort>();
                tBattleData.showWinProp = pd.Get<byte>();
                // Unlike the AI loader, a repeated battleID throws here instead of being skipped.
                mBattleDic.Add((ushort)tBattleData.battleID, tBattleData);
            }
        }

        pd.Clear();
        pd = null;
        UI_Downloading.Inst.GoNext();
    }


    public static IEnumerator LoadMotionData()
    {
        PacketData pd = new PacketData();
        yield return pd.LoadTextAstData("server/data/charani");

        mCharAniDataDic.Clear();

        if (pd.Size > 0)
        {
            // There is no record count, so records are read until Index reaches Size. Each
            // record's length follows from its motionNum and eventNum bytes; with motionNum 2 and
            // eventNums 3 and 0, it reads two motions, three events for the first and none for the
            // second.
            while (pd.Index < pd.Size)
            {
                TCharAniData charAniData = new TCharAniData(true);

                charAniData.charID = pd.Get<ushort>();
                charAniData.modelID = pd.Get<ushort>();
                charAniData.motionNum = pd.Get<byte>();
                // Sizes motionDataAy before it is indexed; SetMotionEventAy does the same for each
                // motion's events.
                charAniData.SetMotionDataAy(charAniData.motionNum);
                for (int i = 0; i < charAniData.motionNum; ++i)
                {
                    charAniData.motionDataAy[i].clipName = pd.Get<string>();
                    charAniData.motionDataAy[i].voiceID = pd.Get<ushort>();
                    charAniData.motionDataAy[i].aniSpeed = pd.Get<float>();
                    charAniData.motionDataAy[i].transDuration = pd.Get<float>();
                    charAniData.motionDataAy[i].eventNum = pd.Get<byte>();
                    charAniData.motionDataAy[i].SetMotionEventAy(charAniData.motionDataAy[i].eventNum);
                    for (int j = 0; j < charAniData.motionDataAy[i].eventNum; ++j)
                    {
                        charAniData.motionDataAy[i].eventAy[j].normalizeTime = pd.Get<float>();
                        charAniData.motionDataAy[i].eventAy[j].effID = pd.Get<ushort>();
                        charAniData.motionDataAy[i].eventAy[j].skillID = pd.Get<ushort>();
                        charAniData.motionDataAy[i].eventAy[j].soundID = pd.Get<ushort>();
                        charAniData.motionDataAy[i].eventAy[j].posKind = pd.Get<byte>();
                        charAniData.motionDataAy[i].eventAy[j].posX = pd.Get<float>();
                        charAniData.motionDataAy[i].eventAy[j].posY = pd.Get<float>();
                        charAniData.motionDataAy[i].eventAy[j].isPlayed = pd.Get<bool>();
                    }
                }

                mCharAniDataDic.Add(charAniData.charID, charAniData);

                // Checked once per character, after it is added, so a failed read stops the loop.
                if (pd.IsGetError)
                {
                    Debug.LogError("캐릭터 애니 데이터 읽기 실패");
                    break;
                }
            }
        }

        pd.Clear();
        pd = null;
        UI_Downloading.Inst.GoNext();
    }


    public static IEnumerator LoadHometownAny(PacketData pd)
    {
        // The caller's reader is reset and refilled, so anything it held before is discarded.
        pd.Clear();
        yield return pd.LoadTextAstData("server/data/town");

        // This loader neither checks Size nor clears the Hometown dictionary, so running it twice
        // throws on the first repeated homeId.
        uint allCount = pd.Get<uint>();
        // Counts down the uint prefix; zero skips the loop.
        while (allCount > 0)
        {
            THometownData tHometownData = new THometownData();
            tHometownData.homeId = pd.Get<ushort>();

            // The data array length comes from THometownData, and one int is read per slot.
            for (int i = 0; i < tHometownData.data.Length; i++)
            {
                tHometownData.data[i] = pd.Get<int>();
            }

            GData.mHometownData.Add(tHometownData.homeId, tHometownData);

            --allCount;
        }
    }
}
