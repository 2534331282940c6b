/*
 * Decodes two downloaded binary tables into shared static dictionaries, one coroutine per table,
 * each reading its buffer strictly in order. The character skill reader takes a format version
 * once, then for each character reads nested skills, the actors in each skill and timed events
 * whose field set grows with the version; fields absent from older versions are filled with fixed
 * defaults. The weapon reader fills mWeaponSkeletonDic with byte pairs. Both clear their buffer
 * when done and then call GoNext on UI_Downloading, so the next download step starts only after
 * the table is fully stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

public partial class GData
{
    #region Char Skill
    //---------------------------CHARACTER SKILL EVENT---------------------------

    public static IEnumerator DownCharSkillData(PacketData packetData)
    {
        packetData = new PacketData();

        // Yielding the load enumerator inside a running coroutine makes Unity run it to completion
        // before any Get below executes.
        yield return packetData.LoadTextAstData(GP.GetFileURL(GP.CSKILL_DATA_TEXT64_URL));

        TCharSkillData tCharSkillData;
        // iVer is read once for the whole file, so every record shares one layout, and each
        // version check below decides whether a field is read from the stream or defaulted.
        int iVer = packetData.Get<int>();
        int iCharSkillCount = packetData.Get<int>();

        for (int i = 0; i < iCharSkillCount; i++)
        {
            tCharSkillData = new TCharSkillData();

            // Versions above 0 store charId and modelId as ints; version 0 stores charId as a
            // ushort and has no model, so modelId becomes 0.
            if (iVer > 0)
            {
                tCharSkillData.charId = packetData.Get<int>();
                tCharSkillData.modelId = packetData.Get<int>();
            }

            else
            {
                tCharSkillData.charId = packetData.Get<ushort>();
                tCharSkillData.modelId = 0;
            }

            // Every array in this record is preceded by its int length, read just before the array
            // is built.
            tCharSkillData.skillAy = new TFatalSkillData[packetData.Get<int>()];

            for (int j = 0; j < tCharSkillData.skillAy.Length; j++)
            {
                tCharSkillData.skillAy[j].fatalSkillId = packetData.Get<int>();
                tCharSkillData.skillAy[j].loop = packetData.Get<bool>();

                tCharSkillData.skillAy[j].charAy = new TFatalSkillActor[packetData.Get<int>()];

                // Each actor is a ushort charId followed by a length-prefixed list of ushort sub
                // ids.
                for (int m = 0; m < tCharSkillData.skillAy[j].charAy.Length; m++)
                {
                    tCharSkillData.skillAy[j].charAy[m].charId = packetData.Get<ushort>();
                    tCharSkillData.skillAy[j].charAy[m].subIdAy = new ushort[packetData.Get<int>()];

                    for (int n = 0; n < tCharSkillData.skillAy[j].charAy[m].subIdAy.Length; n++)
                        tCharSkillData.skillAy[j].charAy[m].subIdAy[n] = packetData.Get<ushort>();
                }

                tCharSkillData.skillAy[j].eventAy = new TFatalSkillEvent[packetData.Get<int>()];

                for (int k = 0; k < tCharSkillData.skillAy[j].eventAy.Length; k++)
                {
                    tCharSkillData.skillAy[j].eventAy[k].eventId = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].eventType = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].startTime = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].timeSpan = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].clipName = packetData.Get<string>();
                    tCharSkillData.skillAy[j].eventAy[k].action = packetData.Get<int>();

                    // These four target ints are read in this fixed order for every version.
                    tCharSkillData.skillAy[j].eventAy[k].mainChar = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].targetChar = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].targetType = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].targetTypeParam = packetData.Get<int>();

                    // Below version 7 only an int effect id is stored and the name is its decimal
                    // text, so id 1203 gives the name "1203" and the effect is not overwritable.
                    // Version 7 stores a name and flag with no id; versions above 7 store the id
                    // first, then name and flag.
                    if (iVer < 7)
                    {
                        tCharSkillData.skillAy[j].eventAy[k].effectID = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].effectName = tCharSkillData.skillAy[j].eventAy[k].effectID.ToString();
                        tCharSkillData.skillAy[j].eventAy[k].isEffectOverwritable = false;
                    }

                    else
                    {
                        if (iVer > 7)
                            tCharSkillData.skillAy[j].eventAy[k].effectID = packetData.Get<int>();

                        tCharSkillData.skillAy[j].eventAy[k].effectName = packetData.Get<string>();
                        tCharSkillData.skillAy[j].eventAy[k].isEffectOverwritable = packetData.Get<bool>();
                    }

                    tCharSkillData.skillAy[j].eventAy[k].skillID = packetData.Get<int>();
                    tCharSkillData.skillAy[j].eventAy[k].xPos = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].yPos = packetData.Get<float>();

                    // Below version 3 no z is stored and zPos is 0. Version 3 stores y and z in
                    // swapped order, so they are exchanged after reading: stored y 2 and z 5
                    // become yPos 5 and zPos 2. From version 4 z is read as is.
                    if (iVer < 3)
                    {
                        tCharSkillData.skillAy[j].eventAy[k].zPos = 0f;
                    }

                    else if (iVer < 4)
                    {
                        tCharSkillData.skillAy[j].eventAy[k].zPos = packetData.Get<float>();

                        float fTemp = tCharSkillData.skillAy[j].eventAy[k].yPos;
                        tCharSkillData.skillAy[j].eventAy[k].yPos = tCharSkillData.skillAy[j].eventAy[k].zPos;
                        tCharSkillData.skillAy[j].eventAy[k].zPos = fTemp;
                    }

                    else
                    {
                        tCharSkillData.skillAy[j].eventAy[k].zPos = packetData.Get<float>();
                    }

                    // Rotation, clip timing and the two flags follow the position for every
                    // version.
                    tCharSkillData.skillAy[j].eventAy[k].xRot = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].yRot = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].zRot = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].clipStart = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].clipEnd = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].clipSpeed = packetData.Get<float>();
                    tCharSkillData.skillAy[j].eventAy[k].visible = packetData.Get<bool>();
                    tCharSkillData.skillAy[j].eventAy[k].loop = packetData.Get<bool>();

                    // The on-hit block mirrors the effect rules: from version 7 a name and
                    // overwrite flag are stored, with an int id in front only above 7, followed by
                    // position, rotation and sound id.
                    if (iVer >= 7)
                    {
                        if (iVer > 7)
                            tCharSkillData.skillAy[j].eventAy[k].onHitEffectID = packetData.Get<int>();

                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectName = packetData.Get<string>();
                        tCharSkillData.skillAy[j].eventAy[k].isOnHitEffectOverwritable = packetData.Get<bool>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectxPos = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectyPos = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectzPos = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectXRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectYRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectZRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitSoundID = packetData.Get<int>();
                    }

                    else if (iVer >= 2)
                    {
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectID = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectName = tCharSkillData.skillAy[j].eventAy[k].onHitEffectID.ToString();
                        tCharSkillData.skillAy[j].eventAy[k].isOnHitEffectOverwritable = false;

                        if (iVer >= 4)
                        {
                            tCharSkillData.skillAy[j].eventAy[k].onHitEffectxPos = packetData.Get<float>();
                            tCharSkillData.skillAy[j].eventAy[k].onHitEffectyPos = packetData.Get<float>();
                            tCharSkillData.skillAy[j].eventAy[k].onHitEffectzPos = packetData.Get<float>();
                        }

                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectXRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectYRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectZRot = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].onHitSoundID = packetData.Get<int>();
                    }

                    else
                    {
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectID = 0;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectxPos = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectyPos = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectzPos = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectXRot = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectYRot = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectZRot = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].onHitEffectID = 0;
                    }

                    // Version 5 added end position, scale, movement and layer fields, read in this
                    // fixed order; older files get zeros, which includes a zero scale.
                    if (iVer >= 5)
                    {
                        tCharSkillData.skillAy[j].eventAy[k].posEndChar = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].posEndType = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].xPosEnd = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].yPosEnd = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].zPosEnd = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].xScale = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].yScale = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].zScale = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].moveType = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].moveEaseType = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].moveTime = packetData.Get<float>();
                        tCharSkillData.skillAy[j].eventAy[k].layerType = packetData.Get<int>();
                        tCharSkillData.skillAy[j].eventAy[k].layerOffset = packetData.Get<int>();
                    }

                    else
                    {
                        tCharSkillData.skillAy[j].eventAy[k].xPosEnd = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].yPosEnd = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].zPosEnd = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].xScale = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].yScale = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].zScale = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].moveType = 0;
                        tCharSkillData.skillAy[j].eventAy[k].moveEaseType = 0;
                        tCharSkillData.skillAy[j].eventAy[k].moveTime = 0f;
                        tCharSkillData.skillAy[j].eventAy[k].layerType = 0;
                        tCharSkillData.skillAy[j].eventAy[k].layerOffset = 0;
                    }

                    // freezeTime exists only in versions above 8; earlier files get 0.
                    if (iVer > 8)
                        tCharSkillData.skillAy[j].eventAy[k].freezeTime = packetData.Get<float>();

                    else
                        tCharSkillData.skillAy[j].eventAy[k].freezeTime = 0f;

                    // effectTargetInfo is never read from the stream; each event gets a fresh
                    // instance.
                    tCharSkillData.skillAy[j].eventAy[k].effectTargetInfo = new TSkillEffInfo(true);
                }
            }

            // Dictionary.Add throws if two characters share a charId.
            mCharSkillDataDic.Add(tCharSkillData.charId, tCharSkillData);
        }

        // The buffer is emptied only after every record is parsed; GoNext then hands control back
        // to UI_Downloading.
        packetData.Clear();
        packetData = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    #endregion

    #region Weapon Skeleton
    //---------------------------WEAPON SKELETON MODEL DIC---------------------------

    public static IEnumerator DownWeaponSkeletonModelData(PacketData packetData)
    {
        packetData = new PacketData();
        yield return packetData.LoadTextAstData(GP.GetFileURL(GP.WEAPON_DATA_TEXT64_URL));

        // Clearing first means a reload replaces all pairs, and a file that fails the check below
        // leaves the dictionary empty.
        mWeaponSkeletonDic.Clear();

        // Parsing is skipped when the buffer is empty or its cursor already sits at the end.
        if (packetData.Size > 0 && packetData.Index < packetData.Size)
        {
            // The layout is a uint count followed by that many byte pairs of model id then equip
            // id; for example, count 2 with bytes 1, 3, 2, 5 yields entries 1 to 3 and 2 to 5.
            uint count = packetData.Get<uint>();

            for (int i = 0; i < count; i++)
            {
                byte modelId = packetData.Get<byte>();
                byte equipId = packetData.Get<byte>();
                // A repeated modelId makes Add throw.
                mWeaponSkeletonDic.Add(modelId, equipId);
            }
        }

        // The buffer is cleared and GoNext is called even when nothing was parsed, so the download
        // sequence still moves on after an empty file.
        packetData.Clear();
        packetData = null;

        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
    #endregion
}
