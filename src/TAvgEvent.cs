/*
 * Stores one event as two ushort ids plus an int parameter array. The bool constructor makes praAy
 * empty rather than null, which SetPraAy needs because it reads Length.
 */
using System;
using System.Runtime.CompilerServices;

public struct TAvgEvent {
    public ushort eventID;
    public ushort effID;
    public int[] praAy;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TAvgEvent(bool boolFlag) {
        this.eventID = 0;
        this.effID = 0;
        this.praAy = new int[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPraAy(int praNum) {
        if (praNum != this.praAy.Length) {
            Array.Resize<int>(ref this.praAy, praNum);
        }
    }
}
