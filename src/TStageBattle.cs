/*
 * Holds battle settings as ushort ids and bytes. The bool constructor zeroes everything except
 * moveRange, which starts at 1.
 */
using System.Runtime.CompilerServices;

public struct TStageBattle {
    public ushort charID;
    public byte npcType;
    public ushort battleID;
    public byte moveRange;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TStageBattle(bool boolFlag) {
        this.charID = 0;
        this.npcType = 0;
        this.battleID = 0;
        this.moveRange = 1;
    }
}
