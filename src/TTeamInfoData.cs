/*
 * Holds one card's data in a team: its slot index, ID, level, hp, attack, defense, heal, skill
 * state, weapon ID and break count.
 */
using System.Runtime.CompilerServices;

public struct TTeamInfoData
{
	public byte cardIdx;

	public ushort cardId;

	public ushort cardLv;

	public ushort cardHp;

	public ushort cardAtk;

	public ushort cardDef;

	public ushort cardHeal;

	public ushort cardSkillState;

	public ushort cardWpId;

	public byte breakcount;

	/// <summary>
	/// Zeroes every field and ignores aFlag, so the result equals default(TTeamInfoData).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TTeamInfoData(bool aFlag)
	{
		cardIdx = 0;
		cardId = 0;
		cardLv = 0;
		cardHp = 0;
		cardAtk = 0;
		cardDef = 0;
		cardHeal = 0;
		cardSkillState = 0;
		cardWpId = 0;
		breakcount = 0;
	}
}
