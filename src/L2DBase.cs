/// <summary>
/// The home screen's Live2D groups: a group is a hometown talk group, whose character a room shows.
/// </summary>
public class L2DBase
{
	public static readonly L2DBase Inst = new L2DBase();

	/// <summary>The number of groups that a class draws from: the hometown talk groups.</summary>
	public int GetGroupMaxUnitCnt(ushort classId)
	{
		return GData.mHometownTalkData.Count;
	}
}
