using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
	/// <summary>
	/// Guild screen states; NONE is first, so it is the enum's default value.
	/// </summary>
	private enum EGuildPage
	{
		NONE,
		//공대 화면
		MAIN,
		//공대원 상세 정보
		JOB_SET,
		//가입신청 리스트
		APPLYLIST,
		//기지 정보 화면
		BASE,
		//멤버 리스트 화면
		MEMBERLIST,
		DEFEND_BATTLE,

		SETJOB_LIST,
	}

	internal delegate void myFunc();

	// Guild ranks as TGuildMemberData.guildRank holds them: 1 the master (one only), 2 a vice master, 0 a member.
	private enum eGUILDRANK : byte
	{
		MASTER = 1,
		VICE_MASTER = 2
	}

	// Facility slots 1 to 4, in the order of UI_ProgressBase.SetBaseData.
	private enum eGUILDFACILITY
	{
		GVG_OUT = 1,
		ATTACK = 2,
		DEFENSE = 3,
		ENERGY = 4
	}
}
