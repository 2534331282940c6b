/// <summary>
/// Byte-sized enum of three kinds, Temporary, Persistent and Resource, numbered 0 to 2.
/// </summary>
public enum EXMLKind : byte
{
	Temporary,
	Persistent,
	Resource
}
