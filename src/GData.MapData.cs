/*
 * Two coroutines read binary table assets into static GData dictionaries: map points grouped by
 * map id, and story ids keyed by city id. Each one creates a PacketData, waits for LoadTextAstData
 * to finish, clears its dictionary, reads fields in a fixed order that must match the asset
 * layout, then clears the buffer and calls GoNext on UI_Downloading to move on.
 */
using System.Collections;
using UnityEngine;

public partial class GData
{
    public static IEnumerator LoadMapData()
    {
        PacketData pd = new PacketData();
        yield return pd.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101796));
        GData.mMapDic.Clear();
        if (pd.Size > 0)
        {
            // The file can hold several blocks of maps, read until Index reaches Size; the same
            // mapId appearing twice makes Add throw.
            while (pd.Index < pd.Size)
            {
                int mapCount = pd.Get<int>(false);
                for (int i = 0; i < mapCount; i++)
                {
                    byte mapId = pd.Get<byte>(false);
                    TMapData tmData = new TMapData(true);
                    tmData.MapId = mapId;
                    int pointCount = pd.Get<int>(false);
                    for (int j = 0; j < pointCount; j++)
                    {
                        TMapPointData tmpData = default(TMapPointData);
                        byte changeCnt = pd.Get<byte>(false);
                        // Idx is overwritten for each point, so it keeps the byte of the last
                        // point read.
                        tmData.Idx = changeCnt;
                        tmpData.PointId = pd.Get<ushort>(false);
                        tmpData.MapId = mapId;
                        tmpData.PointCond.PointCond = pd.Get<byte>(false);
                        tmpData.PointCond.CondPar = pd.Get<int>(false);
                        tmpData.CostAP = pd.Get<byte>(false);
                        tmpData.eventType = pd.Get<byte>(false);
                        tmpData.BackPointId = pd.Get<ushort>(false);
                        tmData.MapPoint.Add(tmpData);
                    }
                    GData.mMapDic.Add(mapId, tmData);
                }
                // Read errors are checked only after a whole block, and they stop all further
                // reading.
                if (pd.IsGetError)
                {
                    Debug.LogError(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101818));
                    break;
                }
            }
        }
        pd.Clear();
        pd = null;
        // This runs even when the asset is empty.
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }

    public static IEnumerator LoadStoryCityData()
    {
        PacketData pd = new PacketData();
        yield return pd.LoadTextAstData(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(101868));
        GData.mStoryCityDic.Clear();
        if (pd.Size > 0)
        {
            int count = pd.Get<int>(false);
            for (int i = 0; i < count; i++)
            {
                ushort cityId = pd.Get<ushort>(false);
                ushort storyId = pd.Get<ushort>(false);
                // A repeated city id keeps its last story, so (5,10) then (5,12) leaves 5 mapped
                // to 12.
                if (GData.mStoryCityDic.ContainsKey(cityId))
                {
                    GData.mStoryCityDic.Remove(cityId);
                }
                GData.mStoryCityDic.Add(cityId, storyId);
            }
        }
        pd.Clear();
        pd = null;
        MonoSingleton<UI_Downloading>.Inst.GoNext();
    }
}
