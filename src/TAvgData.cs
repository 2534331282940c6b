/*
 * Holds one record made of three ushort ids, an actor id array and an event array. It has helpers
 * that resize those arrays and a CopyFrom that copies another record into this one. CopyFrom
 * resizes each target array through SetActorAy, SetAvgEventAy and SetPraAy before copying. Each
 * parameter array is copied element by element rather than by reference. Both resize helpers read
 * Length on the current array, so Clear must run first, or the arrays must be assigned first,
 * because a new instance leaves them null.
 */
using System;
using System.Runtime.CompilerServices;

public class TAvgData
{
    public ushort avgID;
    public ushort initBgPicID;
    public ushort initBgmID;
    public ushort[] actorAy;
    public TAvgEvent[] avgEventAy;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetActorAy(int actorNum)
    {
        // Resizes only when the count differs; Array.Resize keeps the leading values and
        // zero-fills any added slots.
        if (actorNum != this.actorAy.Length)
        {
            Array.Resize<ushort>(ref this.actorAy, actorNum);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAvgEventAy(int evtNum)
    {
        // The old length is saved before resizing so that only the new slots get initialized. For
        // example, growing from 2 to 5 fills slots 2, 3 and 4. Shrinking skips the loop.
        int index = this.avgEventAy.Length;
        if (evtNum != this.avgEventAy.Length)
        {
            Array.Resize<TAvgEvent>(ref this.avgEventAy, evtNum);
        }
        for (int i = index; i < evtNum; i++)
        {
            // The bool constructor gives each new event an empty praAy instead of null, which
            // SetPraAy and CopyFrom depend on.
            TAvgEvent event2 = new TAvgEvent(true);
            this.avgEventAy[i] = event2;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear()
    {
        this.avgID = 0;
        this.initBgPicID = 0;
        this.initBgmID = 0;
        // Clear uses empty arrays, not null, so later resize calls can read Length.
        this.actorAy = new ushort[0];
        this.avgEventAy = new TAvgEvent[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(TAvgData aSource)
    {
        int j;
        int praNum;
        int i;
        this.avgID = aSource.avgID;
        this.initBgPicID = aSource.initBgPicID;
        this.initBgmID = aSource.initBgmID;
        // Resizing first makes the target length equal the source length, so Array.Copy copies
        // every element.
        this.SetActorAy(aSource.actorAy.Length);
        Array.Copy(aSource.actorAy, this.actorAy, this.actorAy.Length);
        this.SetAvgEventAy(aSource.avgEventAy.Length);
        for (i = 0; i < this.avgEventAy.Length; i++)
        {
            this.avgEventAy[i].eventID = aSource.avgEventAy[i].eventID;
            this.avgEventAy[i].effID = aSource.avgEventAy[i].effID;
            praNum = aSource.avgEventAy[i].praAy.Length;
            this.avgEventAy[i].SetPraAy(praNum);
            for (j = 0; j < this.avgEventAy[i].praAy.Length; j++)
            {
                this.avgEventAy[i].praAy[j] = aSource.avgEventAy[i].praAy[j];
            }
        }
    }
}
