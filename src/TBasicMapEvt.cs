/*
 * Represents a map event as a type byte and an int parameter array, with a size-clamping resize
 * helper. Equals compares the parameters element by element and then the type. The == and !=
 * operators both go through Equals.
 */
using System;
using System.Runtime.CompilerServices;

public struct TBasicMapEvt {
    public byte evtType;
    public int[] praValAy;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TBasicMapEvt(bool boolFlag) {
        this.evtType = 0;
        this.praValAy = new int[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPraValAy(int newSize) {
        if (newSize != this.praValAy.Length) {
            // A negative size is clamped to an empty array, because Array.Resize rejects negative
            // lengths.
            if (newSize < 0) {
                Array.Resize<int>(ref this.praValAy, 0);
            } else {
                Array.Resize<int>(ref this.praValAy, newSize);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object compareObj) {
        // compareObj must be a boxed TBasicMapEvt, since this unboxing cast throws otherwise. Both
        // praValAy arrays must be non-null.
        TBasicMapEvt evt = (TBasicMapEvt) compareObj;
        // Parameters are checked before the type. For example, [1,2] against [1,2,3] is unequal
        // without looking at evtType, while [1,2] against [1,2] still needs equal evtType values.
        if (this.praValAy.Length == evt.praValAy.Length) {
            for (int i = 0; i < this.praValAy.Length; i++) {
                if (this.praValAy[i] != evt.praValAy[i]) {
                    return false;
                }
            }
        } else {
            return false;
        }
        if (this.evtType == evt.evtType) {
            return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode() {
        return base.GetHashCode();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator ==(TBasicMapEvt mapEvt1, TBasicMapEvt mapEvt2) {
        return mapEvt1.Equals(mapEvt2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator !=(TBasicMapEvt mapEvt1, TBasicMapEvt mapEvt2) {
        return !mapEvt1.Equals(mapEvt2);
    }
}
