/*
 * Drives a skill preview screen over twelve stand slots. On load it records each slot's original
 * local position and panel depth into BattleSys, collapses the slots to zero, and asks
 * FatalSkillEditorScene to show both teams. DeployModel puts a character model into a slot and
 * registers its controller in FatalSkillEditorScene.mMecaCtrlDic. PlayPreviewCoroutine reads that
 * dictionary to build a TFatalSkillObject and start the preview on the primary character. Update
 * runs a real-time step countdown and two ruler overlays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using System;
using System.Linq;

/// <summary>
/// 필살기 미리보기 UI
/// </summary>
public class UI_FatalSkillEdit : UISingleton<UI_FatalSkillEdit>
{
	/// <summary>
	/// 하나의 그룹당 배치 가능한 최대 인원 수
	/// </summary>
	public const byte MAX_PEOPLE_NUM = 6;

	/// <summary>
	/// 공격 후 대쉬 백 타임아웃 시간.
	/// </summary>
	private const float ATK_DASH_BACK_TIMEOUT = 2.5f;


	/// <summary>
	/// 대상에게 명중시 SP증가.
	/// </summary>
	private const uint SP_PLUS_WHEN_ATK = 1;
	/// <summary>
	/// 적 명중당하면 SP증가.
	/// </summary>
	private const uint SP_PLUS_WHEN_HIT = 10;
	/// <summary>
	/// 크리스탈 회수시 SP증가.
	/// </summary>
	private const uint SP_PLUS_GET_CRYSTAL = 10;
	/// <summary>
	/// 캐릭터 최대 액션 파워
	/// </summary>
	private const uint MAX_ACT_POWER = 100;
	/// <summary>
	/// 한 턴에 회복되는 액션 파워.
	/// </summary>
	private const uint ACT_POW_RECOVERY = 10;
	/// <summary>
	/// 한 턴에 회복되는 방어 파워.
	/// </summary>
	private const uint DEF_POW_RECOVERY = 5;

	/// <summary>
	/// 공격 시작 대쉬 이동 거리.
	/// </summary>
	private const uint DIST_START_DASH = 350;
	/// <summary>
	/// 가로방향 검출 거리.
	/// </summary>
	private const uint DIST_X_SIZE = 200;
	/// <summary>
	/// 세로방향 검출 거리.
	/// </summary>
	private const uint DIST_Y_SIZE = 80;
	/// <summary>
	/// 위치 검출 오차 반경.
	/// </summary>
	public const float DIST_ERR_RANGE = 11;

	/// <summary>
	/// 일반공격 쿨타임.
	/// </summary>
	private const uint ATK_CD_TIME = 5;

	/// <summary>
	/// 방어 중일 때, 데미지가 감소되는 비율.
	/// </summary>
	private const float DEF_DAMAGE_DOWN = 0.5f;

	/// <summary>
	/// 몬스터 보스 타입.
	/// </summary>
	private const ushort MONSTER_BOSS = 60003;

	/// <summary>
	/// UI단독 버프 무한 지속.
	/// </summary>
	private const short BUFF_INFINITY = short.MaxValue;

	/// <summary>
	/// 화면 중앙 위치.
	/// </summary>
	private const byte STAND_IDX_CENTER = 0xFF;
	public const byte STAND_IDX_ITEM = 0xCF;
	/// <summary>
	/// 더미위치.
	/// </summary>
	private const byte STAND_IDX_NULL = 0x8F;

	/// <summary>
	/// 공격 할 수 없는 시간.
	/// </summary>
	public const float GLOBAL_ATK_LOCK = 0.1f;

	/// <summary>
	/// 타격 텍스트 보여지는 시간
	/// </summary>
	private const float WORD_SHOW_TIME = 2f;

    /// <summary>
    /// 필살기 무비 재생 카메라.
    /// </summary>
    public static Camera MainCamera = null;
    public GameObject mStandParent;
	/// <summary>
	/// Indexed by stand index, MAX_PEOPLE_NUM * 2 = 12 slots, matched on load to children of
	/// StandParent named "0" to "11".
	/// </summary>
	public GameObject[] mStand = new GameObject[MAX_PEOPLE_NUM * 2];
	/// <summary>
	/// Set only by DeployModel at the deployed index; slots never deployed stay null.
	/// </summary>
	UIPanel[] mStandPanel = new UIPanel[MAX_PEOPLE_NUM * 2];
    GameObject mRuler1;
    GameObject mRuler2;

    /// <summary>
    /// Countdown in real seconds started by Step; CheckStepForward keeps lowering it until it drops
    /// below zero.
    /// </summary>
    public float mTimer = 0;
    /// <summary>
    /// Last Time.realtimeSinceStartup sample, used to measure elapsed time between CheckStepForward
    /// calls.
    /// </summary>
    public float mLastTime = 0;

    protected override void OnLoadComplete()
	{
        // Stored in the static field, so every instance shares the camera found here.
        MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        mStandParent = GameObjectUtil.FindChildGameObjectByName(gameObject, "StandParent");

		for (int i = 0; i < mStand.Length; ++i)
		{
			mStand[i] = GameObjectUtil.FindChildGameObjectByName(mStandParent, i.ToString());

			// Position and depth are captured before the slot is zeroed, so BattleSys keeps the
			// layout offsets that DashToFront later compares against; each stand needs a UIPanel
			// or this line throws.
			BattleSys.mOriginPos[i] = mStand[i].transform.localPosition;
			BattleSys.mOriginDepth[i] = mStand[i].GetComponent<UIPanel>().depth;
			mStand[i].transform.localPosition = Vector3.zero;
		}

        mRuler1 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Ruler00");
        mRuler2 = GameObjectUtil.FindChildGameObjectByName(gameObject, "Ruler01");

        GameObjectUtil.SetGobjActive(mRuler1, false);
        GameObjectUtil.SetGobjActive(mRuler2, false);

        FatalSkillEditorScene.mInst.showMyTeam(0);
        FatalSkillEditorScene.mInst.showEnemyTeam();
    }

    protected override void OnShow( bool isShow )
	{
    }

    #region 모델 배치

    /// <summary>
    /// 모델을 배치한다.
    /// </summary>
    public void DeployModel(byte standIdx, ushort charId, bool isBoss)
    {
        // 해당 위치에 캐릭터가 있다면.
        if (FatalSkillEditorScene.mMecaCtrlDic.ContainsKey(standIdx))
        {
            // 같은 모델은 처리하지 않는다.
            if (FatalSkillEditorScene.mMecaCtrlDic[standIdx].CharID == charId)
                return;

            // 그렇지 않다면, 배치된 캐릭터를 제거한다.
            FatalSkillEditorScene.RemoveModel(standIdx);
        }

        // standIdx indexes mStand directly and keys the dictionary, so it must be below 12;
        // redeploying the same charId to a slot returned early above without changes.
        GameObject cur_stand = mStand[standIdx];

        // 캐릭터를 배치한다.
        TModelInfo mi = new TModelInfo(charId, (ushort)GFunction.GetBattleCharData(charId).wpID, cur_stand, standIdx);

        mi.mWorldTransform = mStandParent.transform;
        mi.mSyncSortOrder = true;

        // The model is created from mi, which targets this stand and syncs sort order under
        // StandParent.
        MecanimController mecanimController = MonoSingleton<MMS>.Inst.InitNewInGameModel(mi);
        mecanimController.mIsAutoIdle = true;

        // Naming the model after the stand gives it the index string as its name.
        mecanimController.gameObject.name = cur_stand.name;
        mecanimController.StandPosIdx = standIdx;

        // The stand transform is reset after the model is created, so the slot sits at its
        // parent's origin.
        cur_stand.transform.localPosition = Vector3.zero;
        cur_stand.transform.localRotation = Quaternion.Euler(Vector3.zero);
        cur_stand.transform.localScale = Vector3.one;

        mStandPanel[standIdx] = cur_stand.GetComponent<UIPanel>();

        // 캐릭터 등록
        FatalSkillEditorScene.mMecaCtrlDic.Add(standIdx, mecanimController);
    }

    #endregion
    #region UI 로직
    /// <summary>
    /// 타겟뒷쪽에서 멈춘다.
    /// </summary>
    private static void DashToFront( byte idx , byte targetIdx, Action<byte> endAction )
	{
		// endAction runs only if idx's current position is within DIST_X_SIZE + DIST_ERR_RANGE =
		// 211 horizontally and 91 vertically of the target's original slot. Example: target x 500,
		// attacker x 300 gives 200, which passes the x test; attacker x 250 gives 250 and returns
		// without calling. If idx is not a key in mMecaCtrlDic, the Dictionary indexer throws
		// KeyNotFoundException.
		float dis = Mathf.Abs(BattleSys.mOriginPos[targetIdx].x - FatalSkillEditorScene.mMecaCtrlDic[idx].Position.x );
		if (dis > ( DIST_X_SIZE + DIST_ERR_RANGE ) ||
			Mathf.Abs(BattleSys.mOriginPos[targetIdx].y - FatalSkillEditorScene.mMecaCtrlDic[idx].Position.y ) > ( DIST_Y_SIZE + DIST_ERR_RANGE ) )
            return;

        endAction(idx);
    }
    #endregion

    #region 테스트 용 로직
    public void PlayReview(TCharSkillData iData, int iIdx, ESkillAnimation iType, bool isSkipDash)
	{
		CoroutineManager.StartCoroutineEx(PlayPreviewCoroutine(iData, iIdx, iType, isSkipDash), false);
	}

	public IEnumerator PlayPreviewCoroutine( TCharSkillData iData, int iIdx, ESkillAnimation iType, bool isSkipDash)
	{
		TFatalSkillObject f = new TFatalSkillObject();

        TSkillEffInfo[] scill_eff_ifs = new TSkillEffInfo[0];

        List<int> effInfoList = new List<int>();

        // Collects distinct skillIDs from events of type 2 or 17 in first-seen order. Example:
        // types 2, 17, 2 with IDs 5, 7, 5 give [5, 7].
        for (int i = 0; i < iData.skillAy[iIdx].eventAy.Length; i++)
        {
            if (iData.skillAy[iIdx].eventAy[i].eventType != 2 && iData.skillAy[iIdx].eventAy[i].eventType != 17)
                continue;

            if (!effInfoList.Contains(iData.skillAy[iIdx].eventAy[i].skillID))
            {
                effInfoList.Add(iData.skillAy[iIdx].eventAy[i].skillID);
            }
        }

        // 0 is appended even if already present, so the example becomes [5, 7, 0].
        effInfoList.Add(0);

        scill_eff_ifs = new TSkillEffInfo[effInfoList.Count];

        // Every effect info gets exactly one target, the editor's primaryTarget; a negative or
        // over-255 value makes Convert.ToByte throw OverflowException.
        for (int i = 0; i < scill_eff_ifs.Length; i++)
        {
            TSkillEffInfo eff_info = new TSkillEffInfo(true);
            eff_info.skillID = effInfoList[i];
            eff_info.target = new List<ObscuredByte>();

            // 스킬 효과 타겟을 넣어준다.
            eff_info.target.Add(Convert.ToByte(FatalSkillEditorScene.mInst.primaryTarget));

            scill_eff_ifs[i] = eff_info;
        }

        f.InitializeForPreview(iData.skillAy[iIdx], iType, scill_eff_ifs);

		f.needDash = !isSkipDash;

		f.movePos = Vector3.zero;

        f.mecaControllersByStand = new MecanimController[MAX_PEOPLE_NUM * 2];

        // Occupied stands are copied into the array at their own index, and empty stands stay
        // null. PreLoadPreviewClip is awaited once per occupied stand with the same iData.
        for (int standIdx = 0; standIdx < MAX_PEOPLE_NUM * 2; ++standIdx)
        {
            if (!FatalSkillEditorScene.mMecaCtrlDic.ContainsKey(Convert.ToByte(standIdx)))
                continue;

            f.mecaControllersByStand[standIdx] = FatalSkillEditorScene.mMecaCtrlDic[Convert.ToByte(standIdx)];

            yield return MonoSingleton<MMS>.Inst.PreLoadPreviewClip(iData);
        }

        // Effects are preloaded once, after all clip loads have finished.
        yield return MonoSingleton<MMS>.Inst.PreLoadFatalSkillPreviewEft(iData);

		// Out-of-range targets leave f.primaryTarget at whatever value TFatalSkillObject already
		// holds.
		if( FatalSkillEditorScene.mInst.primaryTarget >= 0 && FatalSkillEditorScene.mInst.primaryTarget < 12 )
		{
			f.primaryTarget = Convert.ToByte(FatalSkillEditorScene.mInst.primaryTarget);
		}

		// primaryChar must be a deployed stand index, or the dictionary lookup throws
		// KeyNotFoundException.
		f.mecaControllers[0] = FatalSkillEditorScene.mMecaCtrlDic[Convert.ToByte(FatalSkillEditorScene.mInst.primaryChar)];

		// 현재 제작하는 것의 스킬데이타 정보를 넣어준다.
		FatalSkillEditorScene.mMecaCtrlDic[Convert.ToByte(FatalSkillEditorScene.mInst.primaryChar)].SetCharSkillDataForPreview(iData);

		// Runs after SetCharSkillDataForPreview, so the controller receives iData before playing
		// slot iIdx with f.
		FatalSkillEditorScene.mMecaCtrlDic[Convert.ToByte(FatalSkillEditorScene.mInst.primaryChar)].PlayPreview(iIdx, f);

		yield break;
	}

    private void Update()
	{
        // Runs every frame, before input handling, so the step countdown advances even when no key
        // is pressed.
        CheckStepForward();

		// Minus and Alpha0 have the same effect as ToggleRuler1 and ToggleRuler2.
		if (Input.GetKeyDown(KeyCode.Minus))
		{
            GameObjectUtil.SetGobjActive(mRuler1, !mRuler1.activeSelf );
        }

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            GameObjectUtil.SetGobjActive(mRuler2, !mRuler2.activeSelf);
        }
        
        if (mRuler2)
        {
            // Follows the mouse every frame, even while the ruler is hidden. The screen position
            // goes to world space through MainCamera, then into this object's local space.
            mRuler2.transform.localPosition = transform.InverseTransformPoint( MainCamera.ScreenToWorldPoint(Input.mousePosition) );
        }
    }

    public void ToggleRuler1()
    {
        GameObjectUtil.SetGobjActive(mRuler1, !mRuler1.activeSelf);
    }

    public void ToggleRuler2()
    {
        GameObjectUtil.SetGobjActive(mRuler2, !mRuler2.activeSelf);
    }

    public void Step()
    {
        // Opens a 0.05-second real-time window and resets the sample point, so the first decrement
        // measures from now.
        mTimer = 0.05f;
        mLastTime = Time.realtimeSinceStartup;
    }

    private void CheckStepForward()
    {
        if (mTimer >= 0)
        {
            // Example: after Step, 0.02 s later the timer is 0.03; 0.04 s later it is -0.01 and
            // stops updating. Real time is used, so Time.timeScale does not affect the countdown.
            mTimer -= Time.realtimeSinceStartup - mLastTime;

            mLastTime = Time.realtimeSinceStartup;
        }
    }

    public void PlayFatalSkill(int iSkillId)
    {

    }

    private static void PlayAtk(byte idx)
    {

    }
    #endregion
}
