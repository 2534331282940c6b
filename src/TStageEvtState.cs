/*
 * Holds one component state as a type byte, ushort parameters, a flag byte and at most ten block
 * event index items. The index list grows and shrinks one slot per call, in the same way as
 * TStageEvtComp's state list. Copy takes another state's values field by field, copying array
 * elements rather than references. Enable combines bit 0 of stateFlag with whether any index
 * exists.
 */
using System;
using System.Runtime.CompilerServices;

public struct TStageEvtState {
    public byte stateType;
    public ushort[] praValAy;
    public byte stateFlag;
    public TBlockEvtIdxItem[] blockEvtIdxAy;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TStageEvtState(bool boolFlag) {
        this.stateType = 0;
        this.praValAy = new ushort[0];
        this.stateFlag = 0;
        this.blockEvtIdxAy = new TBlockEvtIdxItem[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPraValAy(int newSize) {
        if (newSize != this.praValAy.Length) {
            // A negative size is clamped to an empty array rather than passed on to Array.Resize.
            if (newSize < 0) {
                Array.Resize<ushort>(ref this.praValAy, 0);
            } else {
                Array.Resize<ushort>(ref this.praValAy, newSize);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddEvtIdx() {
        // Calls made at ten items are ignored.
        if (this.blockEvtIdxAy.Length < 10) {
            Array.Resize<TBlockEvtIdxItem>(ref this.blockEvtIdxAy, this.blockEvtIdxAy.Length + 1);
            TBlockEvtIdxItem item = new TBlockEvtIdxItem(true);
            this.blockEvtIdxAy[this.blockEvtIdxAy.Length - 1] = item;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DelEvtIdx(int aIdx) {
        // Shifts the later items down and drops the last slot, but only when ChkIdxInAyRange
        // accepts aIdx.
        if (GFunction.ChkIdxInAyRange<TBlockEvtIdxItem>(aIdx, this.blockEvtIdxAy)) {
            for (int i = aIdx; i < (this.blockEvtIdxAy.Length - 1); i++) {
                this.blockEvtIdxAy[i] = this.blockEvtIdxAy[i + 1];
            }
            Array.Resize<TBlockEvtIdxItem>(ref this.blockEvtIdxAy, this.blockEvtIdxAy.Length - 1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Copy(TStageEvtState sData) {
        int index;
        this.stateType = sData.stateType;
        this.SetPraValAy(sData.praValAy.Length);
        // After SetPraValAy the two lengths match, so the copy covers the whole array. The copy is
        // skipped when the array is empty.
        if (this.praValAy.Length > 0) {
            Array.Copy(sData.praValAy, this.praValAy, sData.praValAy.Length);
        }
        this.stateFlag = sData.stateFlag;
        Array.Resize<TBlockEvtIdxItem>(ref this.blockEvtIdxAy, sData.blockEvtIdxAy.Length);
        for (index = 0; index < this.blockEvtIdxAy.Length; index++) {
            // A fresh item is stored before its evtIdx is set, so each slot is initialized even
            // when the array has just grown.
            TBlockEvtIdxItem item = new TBlockEvtIdxItem(true);
            this.blockEvtIdxAy[index] = item;
            this.blockEvtIdxAy[index].evtIdx = sData.blockEvtIdxAy[index].evtIdx;
        }
    }

    public bool Enable {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            // Reads true only when GetBit0_7 returns 1 for position 0 and at least one index
            // exists. For example, a stateFlag of 1 with an empty index list still reads false.
            return ((GFunction.GetBit0_7(this.stateFlag, 0) == 1) && (this.blockEvtIdxAy.Length > 0));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            // The setter writes only the flag, so setting true on a state that has no indices
            // leaves Enable reading false.
            GFunction.SetBit0_7(ref this.stateFlag, 0, value ? 1 : 0);
        }
    }
}
