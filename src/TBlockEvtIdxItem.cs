/*
 * Wraps a single ushort index, the item type that TStageEvtState keeps in blockEvtIdxAy.
 */
using System.Runtime.CompilerServices;

public struct TBlockEvtIdxItem {
    public ushort evtIdx;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TBlockEvtIdxItem(bool boolFlag) {
        this.evtIdx = 0;
    }
}
