/*
 * Serializable attribute entry: a byte kind with short current and maximum values.
 */
using System;

[Serializable]
public struct TAttr
{
	public byte arrtKind;
	public short attrValue;
	public short maxValue;
}
