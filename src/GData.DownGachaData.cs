/*
 * Downloads the gacha table through the downloading UI's coroutine runner, then decodes it as one
 * sequential stream into nested machine, home step, step and unit arrays stored in gachaMachineDic
 * by gachaId. Every Get advances a shared read cursor, so the order of reads must match the stored
 * layout exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public partial class GData
{
    #region Gacha
    //---------------------------GACHA PROBABILITY DATA---------------------------

    public static IEnumerator DownGachaData(PacketData packetData)
    {
        packetData = new PacketData();
        yield return MonoSingleton<UI_Downloading>.Inst.StartCoroutine(packetData.LoadTextAstData(GConst.FILE_NAME_GACHA_DATA));

        // The table is replaced before parsing, so a missing or empty file leaves an empty
        // dictionary rather than entries from an earlier load.
        gachaMachineDic = new Dictionary<int, TGachaMachine>();

        if (packetData != null && packetData.GetSize() > 0)
        {
            int startIndex = packetData.Get<int>();

            // A start value of -1 marks a file with no machines: the buffer is cleared and the
            // coroutine ends with the dictionary empty.
            if (startIndex == -1)
            {
                packetData.Clear();
                yield break;
            }

            // The header is three ints: the start marker, then ver, then the machine count.
            int ver, totalCount;
            ver = packetData.Get<int>();
            totalCount = packetData.Get<int>();

            for (int apartIndex = 0; apartIndex < totalCount; ++apartIndex)
            {
                TGachaMachine machine;

                machine.gachaId = packetData.Get<int>();
                // Each array is preceded by its int length; for example, a machine with one home
                // holding two steps of three units reads id, 1, grade, backup, 2, then for each
                // step an id, 3 and three ushorts.
                machine.HomeStepAy = new TGachaHome[packetData.Get<int>()];

                for (int homeStepIndex = 0; homeStepIndex < machine.HomeStepAy.Length; ++homeStepIndex)
                {
                    TGachaHome gachaHome;

                    gachaHome.probGrade = packetData.Get<byte>();
                    gachaHome.probBackUp = packetData.Get<byte>();
                    gachaHome.stepAy = new TGachaStep[packetData.Get<int>()];

                    for (int stepIndex = 0; stepIndex < gachaHome.stepAy.Length; ++stepIndex)
                    {
                        TGachaStep gachaStep;

                        gachaStep.id = packetData.Get<int>();

                        gachaStep.unitAy = new ushort[packetData.Get<int>()];
                        for (int unitIndex = 0; unitIndex < gachaStep.unitAy.Length; ++unitIndex)
                            gachaStep.unitAy[unitIndex] = packetData.Get<ushort>();

                        gachaHome.stepAy[stepIndex] = gachaStep;
                    }

                    machine.HomeStepAy[homeStepIndex] = gachaHome;
                }
                // Dictionary.Add throws if two machines share a gachaId.
                gachaMachineDic.Add(machine.gachaId, machine);
            }
        }
    }
    #endregion
}
