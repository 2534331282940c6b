/*
 * Serializable set of four ints: phase limit, x and y position, default exp.
 */
using System;

[Serializable]
public struct TChatCharCoordDataEdit
{
    public int phaseLimit;
    public int xPos;
    public int yPos;
    public int defaultExp;
}
