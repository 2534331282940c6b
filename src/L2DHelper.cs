using System.Collections.Generic;

/// <summary>
/// Puts a Live2D group's character on a model.
/// </summary>
public static class L2DHelper
{
	/// <summary>
	/// The model takes the talk of the group at index group (the hometown talk groups in table
	/// order) and plays the motion, then the mode's expression when one is named. The home has one
	/// set of groups, so classId and dataIdx choose nothing more.
	/// </summary>
	public static void SetNewChar(L2DModel model, ushort classId, ushort group, ushort dataIdx, string motionName, string modeName)
	{
		List<THometownTalkData> groups = new List<THometownTalkData>(GData.mHometownTalkData.Values);
		if (model == null || group >= groups.Count)
			return;
		model.SetTalkInfo(groups[group]);
		model.PlayMotion(motionName, 0);
		if (modeName != string.Empty)
			model.PlayExpression(modeName);
	}
}
