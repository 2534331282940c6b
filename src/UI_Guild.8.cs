using UnityEngine;

public partial class UI_Guild : UISingleton<UI_Guild>
{
	/// <summary>
	/// Guild screen states; NONE is first, so it is the enum's default value.
	/// </summary>
	private enum Step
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

	private delegate void myFunc();
}
