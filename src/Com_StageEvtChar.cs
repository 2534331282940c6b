using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

/// <summary>
/// Stage character on a tile grid. Reach searches write into mSearchListDic, and GetPath,
/// GetDashPath, GetLastPos and IsInPathRange all read that last result, so each search replaces
/// what the others see.
/// </summary>
public class Com_StageEvtChar : Com_StageEvtComp
{
    // 게임오브젝트
    GameObject mGobj;
    // Panel
    UIPanel mPanel;

    //--Pos--
    TPoint mLastPos;
    TPoint mLastNowPos;

    TPoint mTargetPos;
    TPoint mTransmissionPos;

    //-----
    System.Action mWalkEndCallBack;

    // 캐릭터 타입 0: 플레이어 조종 --> 1: AI 자동 조종(배틀시 몬스터)
    byte mCharType;
    bool mIsMoved;

    ESkillAnimation mNowIdleAni;

    int mBonusMoveRange;

    // 길찾기 열린 리스트
    Dictionary<string, TPoint> mOpenListDic = new Dictionary<string, TPoint>();
    // 이동 가능 영역(키: 위치, 값: 부모 경로)
    Dictionary<string, string> mSearchListDic = new Dictionary<string, string>();

    // 모델러
    public MecanimController mCharCtrl;
    //
    public static bool mIsNeedResort = true;
    // Whether the character is fighting.
    public bool mIsInBattle;
    List<ushort> mFollowItemList = new List<ushort>();

    // 장애물 여부 체크
    bool CanPassObs()
    {
        // Any npcType other than 0 may stand on tiles that ChkNpcCanWalk accepts.
        return (mBlkEvt.battleData.npcType != 0);
    }

    // 지정한 범위 안의 길찾기
    void AviableRangeFind(int sPosX, int sPosY, int aRange = 0, bool includeDis = false, bool allPass = false)
    {
        // 이전 검색 데이터 초기화
        mOpenListDic.Clear();
        ClearLastPathRange();

        // Breadth-first flood fill: each pass of the loop below expands every open tile by one
        // step, so after N passes the reach is N tiles.
        mOpenListDic.Add(GFunction.GetKeyStr(sPosX, sPosY), new TPoint(sPosX, sPosY));

        // 범위가 명시되어있지 않으면 이동 경로의 길이를 재서 체크
        int mapRangeLen = (aRange == 0 ? GetWalkLength() : aRange);

        // 열린 리스트 키 저장소
        string[] olisArray = new string[0];

        // 이동 경로 길이만큼 돌며 이동 가능 경로 체크
        for (int curRecur = 0; curRecur < mapRangeLen; ++curRecur)
        {
            // 체크할 리스트가 비어있는지 확인
            if(mOpenListDic.Count <= 0)
            {
                // 비어있으면 길찾기 종료
                break;
            }

            // 열린 리스트 검색 개수 체크
            int countIndex = 0;
            // 열린 리스트 크기만큼 배열 크기 조정
            System.Array.Resize(ref olisArray, mOpenListDic.Count);
            // Keys are copied into an array first because the loop below removes entries from
            // mOpenListDic, and a Dictionary cannot change while its keys are being enumerated.
            foreach(string olisKey in mOpenListDic.Keys)
            {
                olisArray[countIndex] = olisKey;
                countIndex++;
            }
            countIndex = 0;

            // 열린리스트 순회
            while(countIndex < olisArray.Length)
            {
                // 검색 유닛 좌표
                TPoint shPos = mOpenListDic[olisArray[countIndex]];

                int curX = (int)shPos.pX;
                int curY = (int)shPos.pY;

                // 체크 이후 merge
                string mergedKey = olisArray[countIndex] + (includeDis ? "," + (curRecur + 1) : string.Empty);

                // 상하좌우를 이동 탐색 영역 저장소에 검색한다.
                ChkPathRange(curX - 1, curY, mergedKey, allPass);
                // Tiles found here are added to mOpenListDic, but olisArray was taken before this
                // pass, so new tiles are only expanded on the next pass.
                ChkPathRange(curX + 1, curY, mergedKey, allPass);
                ChkPathRange(curX, curY - 1, mergedKey, allPass);
                ChkPathRange(curX, curY + 1, mergedKey, allPass);

                // 검색이 끝난 노드는 열린 리스트에서 제거
                mOpenListDic.Remove(olisArray[countIndex]);

                countIndex++;
            }
        }

        // 시작 위치는 이동 가능 영역에서 제외
        string startKey = GFunction.GetKeyStr(sPosX, sPosY);
        // The start tile can come back in through a neighbour's check. Removing it stops the
        // character from treating its own tile as a destination.
        if (mSearchListDic.ContainsKey(startKey))
        {
            mSearchListDic.Remove(startKey);
        }
    }

    // 이전 경로 검색 범위 체크 및 확인
    void ClearLastPathRange()
    {
        // 현재 검색단계가 비어있을 시 리턴 처리
        if (mSearchListDic.Count == 0)
        {
            return;
        }

        // 열은 곳 데이터 초기화
        mSearchListDic.Clear();
    }

    // 갈수있는 영역 체크
    void ChkPathRange(int posX, int posY, string parentKey, bool allPass = false)
    {
        // A tile that is already searched, or already queued to open, is rejected, so each tile
        // gets exactly one parent. That parent is the first one reached, which is on a shortest
        // step count.
        bool canPass = false;

        // 문열쇠 유무 및 장애물 체크
        if(GStageAdvMgr.mInst.ChkMapPos(posX, posY)
        && !mSearchListDic.ContainsKey(GFunction.GetKeyStr(posX, posY)))
        {
            if (!mOpenListDic.ContainsKey(GFunction.GetKeyStr(posX, posY)))
            {
                // 유닛이면
                if (mCharType == 1)
                {
                    // AI units pass tiles according to their npcType. Players pass only
                    // already-walked tiles that have no obstacle.
                    var npcType = (EStageNpcType)mBlkEvt.battleData.npcType;

                    // 날수 있는 유닛이면 문열쇠, 장애물 체크안함
                    canPass = allPass;
                    if (npcType == EStageNpcType.Fly)
                    {
                        canPass = true;
                    }
                    else if (npcType == EStageNpcType.Dash)
                    {
                        // Dash units only accept tiles in the same row or column as the current
                        // position, which keeps a dash in a straight line.
                        if (posX == (int)mNowPos.pX)
                            canPass = true;
                        else if (posY == (int)mNowPos.pY)
                            canPass = true;
                        else
                            canPass = false;
                    }
                    else
                    {
                        canPass = GStageAdvMgr.mInst.ChkNpcCanWalk(posX, posY);

                        if (canPass)
                        {
                            // On a walkable NPC tile, the result depends on npcType being
                            // non-zero. Otherwise, any tile that has no obstacle may be passed.
                            canPass = CanPassObs();
                        }
                        else
                        {
                            canPass = !GStageAdvMgr.mInst.ChkIsObs(posX, posY);
                        }
                    }
                }
                // 플레이어
                else
                {
                    // A tile still under its cover passes: an obstacle there is found on the walk
                    // (ObsHit, ObsBack). A walked tile passes unless it holds an obstacle.
                    canPass = !GStageAdvMgr.mInst.ChkWalkedPos(posX, posY);
                    if (!canPass)
                    {
                        canPass = !GStageAdvMgr.mInst.ChkIsObs(posX, posY);
                    }
                }
            }
            else
            {
                canPass = false;
            }

            if(canPass)
            {
                // 탐색 시작점일 시 부모키값 통일
                string Key = GFunction.GetKeyStr(posX, posY);
                mSearchListDic.Add(Key, parentKey);
                mOpenListDic.Add(Key, new TPoint(posX, posY));
            }
        }
    }

    /// <summary>
    /// Returns local positions to walk through in order, each one offset by -18 in the same way
    /// SetPos places the model.
    /// </summary>
    Vector3[] GetWalkPath(int tarPosX, int tarPosY)
    {
        string[] result;

        // 대쉬 유닛은 대쉬 경로로 이동
        if (mBlkEvt.battleData.npcType == 3 || mBlkEvt.battleData.npcType == 2)
        {
            // For npcType 2 and 3 the route comes from GetDashPath with isRealWalk set, so it
            // holds only the final tile and the model moves there in one segment.
            result = GetDashPath(tarPosX, tarPosY, 0, true);
        }
        else
        {
            result = GetPath(tarPosX, tarPosY);
        }

        // 자동이동 예약 저장소
        List<Vector3> movPos = new List<Vector3>();

        int movX = 0;
        int movY = 0;

        for (int curCount = 0; curCount < result.Length; curCount++)
        {
            GFunction.GetPosFromStr(result[curCount], ref movX, ref movY);

            movPos.Add(GStageAdvMgr.mInst.GetLocalPosFromXY(movX, movY, 0, -18));
        }

        return movPos.ToArray();
    }

    // 캐릭터 이동 경로 설정
    string[] GetPath(int tarPosX, int tarPosY, int tarLen = 0)
    {
        string nextPath = string.Empty, curPath = string.Empty;
        int curPosX = 0, curPosY = 0;

        List<string> pathArray = new List<string>();

        // 정해진 기본 이동거리 얻어옴
        int pathLen = GetWalkLength();

        // 목표 길이가 없으면 기본 이동거리로 검색
        if (tarLen == 0)
        {
            tarLen = pathLen;
        }

        // 타겟위치부터 부모 경로(parentsKey)를 따라가며 나의 위치가 나올 때까지 경로 찾음
        curPath = GFunction.GetKeyStr(tarPosX, tarPosY);

        // If the target was not reached by the last search, the result is empty and no movement
        // follows.
        if (mSearchListDic.ContainsKey(curPath))
        {
            pathArray.Add(curPath);

            // Walks parent links back from the target. The route is built in reverse by inserting
            // at the front, and the character's own tile is left out.
            for (int totalRecurCount = 0; totalRecurCount < tarLen; totalRecurCount++)
            {
                // 부모 경로 얻어옴
                nextPath = mSearchListDic[curPath];

                // 데이터 분리
                GFunction.GetPosFromStr(nextPath, ref curPosX, ref curPosY);

                // 내 좌표에 도달하면 탐색 종료
                if (curPosX == (int)mNowPos.pX && curPosY == (int)mNowPos.pY)
                {
                    break;
                }

                // 경로를 앞쪽에 추가
                pathArray.Insert(0, nextPath);

                // 다음으로 갈 경로를 현재 검색 경로로 초기화
                curPath = nextPath;
            }
        }

        string[] result = pathArray.ToArray();

        // 이동거리를 넘는 경로는 잘라냄
        if (result.Length > pathLen)
        {
            // Keeps only the first pathLen steps from the start, so a far target stops partway
            // along the route.
            System.Array.Resize(ref result, pathLen);
        }

        return result;
    }

    // 캐릭터 대쉬 이동
    string[] GetDashPath(int tarPosX, int tarPosY, int tarLen = 0, bool isRealWalk = false)
    {
        string[] result;

        // 이동 경로의 길이를 가져옴
        int moveRange = GetWalkLength();

        int pathX = tarPosX, pathY = tarPosY;

        // 경로 분석
        result = GetPath(pathX, pathY, tarLen);
        // 이동 경로 체크
        result = ChkDashPath(result);

        // If no straight path to the target works, the search tries the target's column on the
        // current row, then the current column on the target's row.
        if (result.Length <= 0)
        {
            // 목표 X, 현재 Y 위치로 재검색
            pathX = tarPosX;
            pathY = (int)mNowPos.pY;
            result = GetPath(pathX, pathY, tarLen);
        }

        result = ChkDashPath(result);

        if (result.Length <= 0)
        {
            // 현재 X, 목표 Y 위치로 재검색
            pathX = (int)mNowPos.pX;
            pathY = tarPosY;
            result = GetPath(pathX, pathY, tarLen);
        }

        result = ChkDashPath(result);

        if (result.Length > moveRange)
        {
            // 경로 배열 잘라냄
            System.Array.Resize(ref result, moveRange);
        }

        // 실제 이동이면 최종 위치만 남김
        if (mBlkEvt.battleData.npcType == 2 || isRealWalk)
        {
            if (result.Length > 0)
            {
                string[] lastPath = new string[1];
                lastPath[0] = result[result.Length - 1];
                return lastPath;
            }
        }

        return result;
    }

    /// <summary>
    /// Trims the path back to its last walkable tile. A null path returns null, and a path with no
    /// walkable tile becomes empty.
    /// </summary>
    string[] ChkDashPath(string[] pathStr)
    {
        if(null == pathStr)
        {
            return null;
        }

        var pathArr = pathStr;

        int posX = 0, posY = 0, chkCount = 0;

        if(0 >= pathArr.Length)
            return pathArr;

        for (int curCount = pathArr.Length - 1; curCount >= 0; curCount--)
        {
            // 해당 경로의 위치 좌표를 가져옴
            GFunction.GetPosFromStr(pathArr[curCount], ref posX, ref posY);

            // 이동 가능한 위치가 나오면 그 위치까지만 남김
            if(GStageAdvMgr.mInst.ChkNpcCanWalk(posX, posY))
            {
                chkCount = curCount + 1;
                break;
            }
        }

        if (pathArr.Length == chkCount)
            return pathArr;

        // 위 체크로 걸러진 배열 길이 재조정
        System.Array.Resize(ref pathArr, chkCount);

        return pathArr;
    }

    /// <summary>
    /// Picks a random reachable tile at a distance between minRange and maxRange. If none
    /// qualifies, it returns the current tile's key.
    /// </summary>
    string GetRndTransPos(int minRange, int maxRange)
    {
        // 내 캐릭터의 현재 좌표를 키형식으로 바꿔준 값 가져옴
        string mainKey = GFunction.GetKeyStr((int)mNowPos.pX, (int)mNowPos.pY);

        string parentKey = string.Empty;

        int posX = 0, posY = 0, countRange = 0;

        // 랜덤 경로 체크를 위한 이동 가능 영역 리스트 생성
        List<string> keyLis = new List<string>();

        // 거리 정보를 포함해 이동 범위 검색
        AviableRangeFind((int)mNowPos.pX, (int)mNowPos.pY, maxRange, true);

        foreach (string key in mSearchListDic.Keys)
        {
            // 부모 경로에서 거리 정보를 가져옴
            parentKey = mSearchListDic[key];

            if (!GFunction.GetPosFromStr(parentKey, ref posX, ref posY, ref countRange))
                continue;

            // 검색 키를 분리해 x, y 좌표로 체크
            if (!GFunction.GetPosFromStr(key, ref posX, ref posY))
                continue;

            // 이동 가능 좌표인지 체크
            if (!GStageAdvMgr.mInst.ChkNpcCanWalk(posX, posY))
                continue;

            // 장애물 체크
            if (GStageAdvMgr.mInst.ChkIsObs(posX, posY))
                continue;

            // 최소 거리 미만은 제외
            if (countRange < minRange)
                continue;

            keyLis.Add(key);
        }

        // 분리된 리스트 카운트 체크
        if (keyLis.Count <= 0)
        {
            return mainKey;
        }

        // 랜덤하게 이동 위치 리턴
        return keyLis[GData.mRandomSeed.Next(keyLis.Count)];
    }

    int GetWalkLength()
    {
        // The base range from battle data plus the bonus. moveRange is set from a byte, so it lies
        // in 0–255.
        return mBlkEvt.battleData.moveRange + mBonusMoveRange;
    }

    // 캐릭터 이동 관련
    void OnWalkEnd(Vector3 endPos)
    {
        // 이동 후 콜백된 행동을 실행시킴
        if (mWalkEndCallBack != null)
        {
            // The callback is cleared before it runs, so it fires only once per walk; one that
            // starts another walk leaves the sound, depth and idle to that walk's end.
            System.Action callBack = mWalkEndCallBack;

            mWalkEndCallBack = null;

            callBack();

            if (mCharCtrl.IsOnMove)
                return;
        }

        // 소리 종료
        PlayWalkSound(true);

        // 레이어 재배치
        SetDepth();

        // 대기
        mCharCtrl.Play(mNowIdleAni);
    }

    // 유닛의 앞뒤 깊이
    int GetDepth()
    {
        float posY = 0;

        if (mCharCtrl != null)
        {
            var gPos = mCharCtrl.PositionLocal;
            // Draw order grows by one for each 100 units away from y 396. For example, a local y
            // of 96 gives 300, which maps to depth 7. The minimum is 4.
            posY = Mathf.Abs(gPos.y - 396f);
        }
        else
        {
            return 4;
        }

        return ((int)(posY / 100f) + 4);
    }

    void SetDepth(int offSet = 0)
    {
        mPanel.depth = GetDepth() + offSet;
    }

    void PlayWalkSound(bool isPause = false)
    {
        if (isPause)
        {
            if (GStageAdvMgr.mMoveSound != null)
            {
                GStageAdvMgr.mMoveSound.Pause();
            }
        }
        else
        {
            if (GStageAdvMgr.mMoveSound == null)
            {
                // A single shared looping walk sound is created once and afterwards only paused
                // and resumed.
                GStageAdvMgr.mMoveSound = MonoSingleton<AudioSys>.Inst.PlaySound(GConst.SE_MOVE);
                GStageAdvMgr.mMoveSound.Loop(true);
            }
            else
            {
                GStageAdvMgr.mMoveSound.Resume();
            }
        }
    }

    // 캐릭터의 목표지점으로 갈 수 있는 마지막 지점을 계산함
    void GetLastPos(int tarPosX, int tarPosY, ref ObscuredInt posX, ref ObscuredInt posY)
    {
        // 목표 지점
        string key = GFunction.GetKeyStr(tarPosX, tarPosY);
        string parentKey;

        // 현재 검색리스트 돌면서 갈수 있는 곳 검사
        int searchCount = 0;

        int chkPosX = -1, chkPosY = -1;

        // 최종경로 리턴 위치 초기화(-1로 초기화 처리)
        posX = -1;
        posY = -1;

        // Up to Count+1 tries against the same key. The key never changes, so the loop either
        // finds on the first check or runs through every try without finding.
        while (searchCount <= mSearchListDic.Count)
        {
            if (mSearchListDic.ContainsKey(key))
            {
                // 목표 지점의 이전 경로를 파싱함
                parentKey = mSearchListDic[key];
                GFunction.GetPosFromStr(parentKey, ref chkPosX, ref chkPosY);

                if (GStageAdvMgr.mInst.ChkNpcCanWalk(chkPosX, chkPosY))
                {
                    // 최종 위치 갱신
                    posX = chkPosX;
                    posY = chkPosY;
                    break;
                }
            }

            searchCount++;
        }

        // 갈 수 있는 위치를 찾지 못하면 자신 위치로
        if ((int)posX == -1 && (int)posY == -1)
        {
            posX = mNowPos.pX;
            posY = mNowPos.pY;
        }
    }

    // 캐릭터 초기화 및 업로드
    IEnumerator LoadModel(int charID, int wpID, Transform parentTrans)
    {
        mGobj = new GameObject();

        mGobj.name = "Stage_Char_" + charID;

        mGobj.layer = Layers.ui_2d;

        mGobj.transform.parent = parentTrans;

        mGobj.transform.localPosition = Vector3.zero;
        mGobj.transform.localScale = Vector3.one;

        mPanel = mGobj.AddComponent<UIPanel>();
        mPanel.depth = 0;

        // 디폴트 추가
        mPanel.alpha = (mVisible ? 1f : 0f) ;

        // The model is loaded asynchronously. mCharCtrl is set only after the load completes,
        // which is why methods check it for null.
        yield return MonoSingleton<MMS>.Inst.LoadSimpleModel((ushort)charID, (ushort)wpID, mGobj, true, false, null);

        mCharCtrl = MMS.mLoadedCtrl;

        mCharCtrl.Play(ESkillAnimation.Idle);
    }

    // 리소스 언로드 후 스스로 파괴
    void UnloadAndDestroy()
    {
        // 현재 오브젝트 메모리 제거
        UnityEngine.Object.Destroy(mGobj);
    }

    public IEnumerator Init(int cmpID, TStageEvtComp cmpData, Transform parentTrans)
    {
        base.Init(cmpID, cmpData, (BlockItem)null);

        // praValAy holds the character index, npcType and moveRange in slots 0, 1 and 2.
        TBattleCharData charData = GFunction.GetBattleCharData(cmpData.praValAy[0]);

        // A character ID of 0 means no model. Init stops here and mCharCtrl stays null.
        if ((ushort)charData.charID == 0)
            yield break;

        yield return LoadModel((ushort)charData.charID, (ushort)charData.wpID, parentTrans);

        // The facing direction is random, either 0 or 1.
        SetPos((int)mNowPos.pX, (int)mNowPos.pY, (byte)GData.mRandomSeed.Next(0, 2));

        mBlkEvt.battleData.npcType = (byte)cmpData.praValAy[1];
        mBlkEvt.battleData.moveRange = (byte)cmpData.praValAy[2];

        Visible = GFunction.GetBit0_7(cmpData.blockFlag, 0) == 1;

        mCharType = 1;
    }

    // Makes a character that already has its model the player.
    public void Init()
    {
        mBlkEvt.battleData.npcType = 0;
        mBlkEvt.battleData.moveRange = 1;

        Visible = true;

        mCharType = 0;
    }

    public IEnumerator Init(int posX, int posY, byte dirKind, Transform parentTrans)
    {
        ushort charID = 0;
        ushort wpID = 0;

        // 리더 정보 가져옴
        GFunction.GetLeaderInfo(ref charID, ref wpID);

        yield return LoadModel(charID, wpID, parentTrans);

        SetPos(posX, posY, dirKind);

        mBlkEvt.battleData.npcType = 0;
        mBlkEvt.battleData.moveRange = 1;

        Visible = true;

        mCharType = 0;
    }
    
    public IEnumerator Init(int cmpID, int posX, int posY, TClientBlockEvt blkEvt, Transform parentTrans)
    {
        base.Init(cmpID, posX, posY, blkEvt, (BlockItem)null);

        TBattleCharData charData = GFunction.GetBattleCharData(blkEvt.battleData.charID);

        yield return LoadModel(blkEvt.battleData.charID, (ushort)charData.wpID, parentTrans);

        SetPos(posX, posY, 0);

        Visible = false;

        mCharType = 1;
    }

    public void WalkTo(int posX, int posY, System.Action callBack = null)
    {
        if (mCharCtrl == null)
            return;

        if (mCharCtrl.IsOnMove)
            return;

        if ((int)mNowPos.pX == posX && (int)mNowPos.pY == posY)
        {
            // 제자리면 콜백만 실행
            if (callBack != null)
                callBack();

            return;
        }

        mIsMoved = true;

        // 이동 사운드
        PlayWalkSound();

        mWalkEndCallBack = callBack;

        // The route is built before mNowPos moves, because GetPath stops at the current position.
        Vector3[] movRoute = GetWalkPath(posX, posY);

        GetLastPos(posX, posY, ref mLastPos.pX, ref mLastPos.pY);

        //** 이동 직전 값
        // 이동 시작 전이라 값이 바뀌지 않은 mNowPos를 변경하기 전에 LastPos 체크(사용하는 쪽에서 자신 좌표 얻어가면 현재 값이 아닌 새로운 좌표값으로 체크됨)
        mLastNowPos.SetPos(mNowPos);

        mNowPos.SetPos(posX, posY);

        // mNowPos already holds the destination while the animation is still playing, so use
        // LastNowPos to get the starting tile.
        mCharCtrl.WalkTo(0.5f, OnWalkEnd, movRoute);
    }

    public void WalkTo(int fromX, int fromY, int toX, int toY, System.Action callBack = null)
    {
        // 이동 사운드
        PlayWalkSound();

        mWalkEndCallBack = callBack;

        // Faces direction 0 when moving right and 1 otherwise.
        byte dirKind = (byte)(fromX < toX ? 0 : 1) ;

        mCharCtrl.AttachTo(GStageAdvMgr.mInst.GetLocalPosFromXY(fromX, fromY, 0, -18), dirKind);

        Vector3[] aPath = new Vector3[1];

        aPath[0] = GStageAdvMgr.mInst.GetLocalPosFromXY(toX, toY, 0, -18);

        SetDepth();

        mCharCtrl.WalkTo(0.7f, OnWalkEnd, aPath);
    }

    // 자동 이동 경로 검색
    public string[] FindAutoMovePath(int tarPosX, int tarPosY, int mapRange = 0)
    {
        // A mapRange of 0 falls back to the walk length.
        AviableRangeFind((int)mNowPos.pX, (int)mNowPos.pY, mapRange);

        if (mBlkEvt.battleData.npcType == 3 || mBlkEvt.battleData.npcType == 2)
        {
            return GetDashPath(tarPosX, tarPosY, mapRange);
        }

        return GetPath(tarPosX, tarPosY, mapRange);
    }

    // 랜덤 이동 위치 검색
    public string FindRandomTransPos(int minRange, int maxRange)
    {
        return GetRndTransPos(minRange, maxRange);
    }

    // 마지막 위치로 이동
    public void GoLastPos()
    {
        if ((int)mNowPos.pX != (int)mLastPos.pX || (int)mNowPos.pY != (int)mLastPos.pY)
        {
            SetPos((int)mLastPos.pX, (int)mLastPos.pY, DirKind);
        }
    }

    // 전송 위치로 이동
    public void GoTransmissionPos()
    {
        if ((int)mNowPos.pX != (int)mTransmissionPos.pX || (int)mNowPos.pY != (int)mTransmissionPos.pY)
        {
            SetPos((int)mTransmissionPos.pX, (int)mTransmissionPos.pY, DirKind);
        }
    }

    // 이동 번위 등록 위치 얻어오기
    public Dictionary<string, string> GetPathRange(int aRange = 0, bool allPass = false)
    {
        AviableRangeFind((int)mNowPos.pX, (int)mNowPos.pY, aRange, false, allPass);

        // Returns the live dictionary, which the next search overwrites.
        return mSearchListDic;
    }

    // 이동 범위영역안에 좌표가 있는지 체크
    public bool IsInPathRange(int posX, int posY)
    {
        // 검색좌표
        string searchKey = GFunction.GetKeyStr(posX, posY);

        return mSearchListDic.ContainsKey(searchKey);
    }

    // 현재 위치와 같은지 체크
    public bool IsSamePos(int posX, int posY)
    {
        return (int)mNowPos.pX == posX && (int)mNowPos.pY == posY;
    }

    public void SetTargetPos(int posX, int posY)
    {
        mTargetPos.SetPos(posX, posY);
    }

    public void SetTransmissionPos(int posX, int posY)
    {
        mTransmissionPos.SetPos(posX, posY);
    }

    public void SetLastPos(int posX, int posY)
    {
        mLastPos.SetPos(posX, posY);
    }

    public bool IsOnMove
    {
        get { return ( mCharCtrl != null && mCharCtrl.IsOnMove ); }
    }

    public bool IsMoved
    {
        get { return mIsMoved; }
        set { mIsMoved = value; }
    }

    // 캐릭터 방향 얻기
    public byte DirKind
    {
        get
        {
            // 회전되어 있을 때
            if(Mathf.Abs(180 - mCharCtrl.Rotation.y) <= 1)
            {
                return 0;
            }

            return 1;
        }
    }

    public TPoint TargetPos
    {
        get { return mTargetPos; }
    }

    public ref TPoint LastNowPos
    {
        get { return ref mLastNowPos; }
    }

    // A character whose event can still be set off: enabled and shown.
    public bool IsEvtUsable
    {
        get { return Actable; }
    }

    // Its tiles per move.
    public int Speed
    {
        get { return mBlkEvt.battleData.moveRange; }
    }

    public override bool Visible
    {
        get { return mVisible; }
        set
        {
            mVisible = value;

            if (mPanel != null)
            {
                mPanel.alpha = (mVisible ? 1f : 0f);
            }

            if (mVisible)
            {
                mIsNeedResort = true;
            }
        }
    }

    // Places the model on its tile again and shows it as the fields now stand.
    public override void UpdateAll()
    {
        if (mCharCtrl != null)
        {
            mCharCtrl.AttachTo(GStageAdvMgr.mInst.GetLocalPosFromXY((int)mNowPos.pX, (int)mNowPos.pY, 0, -18), DirKind);
        }

        Visible = mVisible;
    }

    // Items that the character carries.
    public void FollowItemAdd(ushort itemID)
    {
        mFollowItemList.Add(itemID);
    }

    public void SetPos(int posX, int posY, byte dirKind)
    {
        if (mCharCtrl == null)
            return;

        mCharCtrl.AttachTo(GStageAdvMgr.mInst.GetLocalPosFromXY(posX, posY, 0, -18), dirKind);

        mNowPos.SetPos(posX, posY);
        mLastNowPos.SetPos(posX, posY);
        mLastPos.SetPos(posX, posY);

        mTargetPos.SetPos(posX, posY);

        // 길찾기 경로초기화
        AviableRangeFind(posX, posY);

        SetDepth();
    }

    // 캐릭터 각도 조절(오른쪽이면 0, 왼쪽이면 1 방향으로)
    public void DirTo(int posX)
    {
        // 반전 처리
        int rvsDir;

        if (posX < (int)mNowPos.pX)
        {
            rvsDir = 0;
        }
        else
        {
            rvsDir = 1;
        }

        // DirTo sets direction 0 as 0 degrees, while DirKind reads 180 degrees as 0.
        mCharCtrl.Rotation = new Vector3(0, ( rvsDir == 0 ? 0 : 180 )  , 0);
    }

    // 보였다 사라지는 효과
    public override void FadeVisible(bool isVisible, TweenCallback callBack)
    {
        // When the state is unchanged, the callback runs immediately, so callers always get it.
        if (mVisible != isVisible)
        {
            mVisible = isVisible;

            // 보이게 처리
            if (mVisible)
            {
                DOTweentUtil.FadeAlpha(mPanel, mPanel.alpha, 1, 0.8f, 0, Ease.Linear, callBack);

                mIsNeedResort = true;
            }
            // 반대인 경우
            else
            {
                DOTweentUtil.FadeAlpha(mPanel, mPanel.alpha, 0, 0.8f, 0, Ease.Linear, callBack);
            }
        }
        else
        {
            if (callBack != null)
                callBack();
        }
    }

    // 유닛이 죽을 때의 페이드 연출 처리
    public void Dead()
    {
        // 죽는 애니 실행
        mCharCtrl.Play(ESkillAnimation.Down);

        // The object is destroyed only after the fade-out finishes.
        FadeVisible(false, UnloadAndDestroy);
    }

    public void SetIdleAni(ESkillAnimation idleAni)
    {
        mNowIdleAni = idleAni;
    }

    public void PlayIdleAni()
    {
        mCharCtrl.Play(mNowIdleAni);
    }

    public int BonusMoveRange
    {
        get { return mBonusMoveRange; }
        set { mBonusMoveRange = value; }
    }

    public override void Clear()
    {
        base.Clear();

        mCharCtrl = null;

        if(mOpenListDic != null)
        {
            mOpenListDic.Clear();
            mOpenListDic = null;
        }
        
        if(mSearchListDic != null)
        {
            mSearchListDic.Clear();
            // After Clear, the search dictionaries are null, so any search call will throw.
            mSearchListDic = null;
        }

        mPanel = null;
    }

    public void Update()
    {
        if (mCharCtrl == null)
            return;

        // 이동 중에는 레이어 재배치
        if (mCharCtrl.IsOnMove)
        {
            // Depth is updated every frame while moving, because the y position keeps changing.
            SetDepth();
        }
    }
}
