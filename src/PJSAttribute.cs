/*
 * Declares an attribute whose constructor takes an UnmanagedType and discards it, and which keeps
 * only a settable SizeConst integer in a private field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public class PJSAttribute : Attribute
{
    private int sizeConst;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PJSAttribute(UnmanagedType umType)
    {
    }

    public int SizeConst
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.sizeConst; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.sizeConst = value; }
    }
}
