/*
 * Describes a stage component as a byte grid position, a type, a block flag, ushort parameters and
 * a list of at most ten states. AddState and DelState grow or shrink compStateAy by one slot per
 * call. Equality looks only at position, type and blockFlag, not at either array. Because this is
 * a struct, each method changes only the copy it is called on, so callers must call it on a
 * variable or an array element.
 */
using System;
using System.Runtime.CompilerServices;

public struct TStageEvtComp {
    public byte posX;
    public byte posY;
    public byte compType;
    public ushort[] praValAy;
    public byte blockFlag;
    public TStageEvtState[] compStateAy;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TStageEvtComp(bool boolFlag) {
        this.posX = 0;
        this.posY = 0;
        this.compType = 0;
        this.praValAy = new ushort[0];
        this.blockFlag = 0;
        this.compStateAy = new TStageEvtState[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear() {
        this.posX = 0;
        this.posY = 0;
        this.compType = 0;
        this.praValAy = new ushort[0];
        this.blockFlag = 0;
        this.compStateAy = new TStageEvtState[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPraValAy(int newSize) {
        // Unlike the SetPraValAy helpers on the other structs, this one does not clamp negative
        // sizes.
        if (newSize != this.praValAy.Length) {
            Array.Resize<ushort>(ref this.praValAy, newSize);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddState() {
        // At ten states the call does nothing and raises no error.
        if (this.compStateAy.Length < 10) {
            Array.Resize<TStageEvtState>(ref this.compStateAy, this.compStateAy.Length + 1);
            // Each new state comes from the bool constructor, so its own arrays start empty rather
            // than null.
            TStageEvtState state = new TStageEvtState(true);
            this.compStateAy[this.compStateAy.Length - 1] = state;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DelState(int aIdx) {
        // Runs only when ChkIdxInAyRange accepts aIdx. Later entries shift down one place, then
        // the last slot is cut. For example, deleting index 1 of four states moves slots 2 and 3
        // to 1 and 2, leaving three.
        if (GFunction.ChkIdxInAyRange<TStageEvtState>(aIdx, this.compStateAy)) {
            for (int i = aIdx; i < (this.compStateAy.Length - 1); i++) {
                this.compStateAy[i] = this.compStateAy[i + 1];
            }
            Array.Resize<TStageEvtState>(ref this.compStateAy, this.compStateAy.Length - 1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object compareObj) {
        TStageEvtComp comp = (TStageEvtComp) compareObj;
        // Neither praValAy nor compStateAy takes part, so components that differ only in
        // parameters or states compare equal.
        return ((((this.posX == comp.posX) && (this.posY == comp.posY)) && (this.compType == comp.compType)) && (this.blockFlag == comp.blockFlag));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode() {
        return base.GetHashCode();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator ==(TStageEvtComp stageBlock1, TStageEvtComp stageBlock2) {
        return stageBlock1.Equals(stageBlock2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator !=(TStageEvtComp stageBlock1, TStageEvtComp stageBlock2) {
        return !stageBlock1.Equals(stageBlock2);
    }
}
