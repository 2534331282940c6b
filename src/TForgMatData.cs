/// <summary>
/// A ushort material id paired with a ushort count of it.
/// </summary>
public struct TForgMatData
{
	public ushort matID;
	public ushort matNum;
}
