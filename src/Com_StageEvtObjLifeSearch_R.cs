using UnityEngine;
using DG.Tweening;

public class Com_StageEvtObjLifeSearch_R:Com_StageEvtComp
{
    Com_StageEvtObjLife mCom_ObjLife;
    Com_StageEvtChar mCom_EvtChar;

    string mSkillPath;

    // 기본 고정 공격자
    int mDefDepPosX;

    // 현재까지 검색된 경로 순서
    int mCountPath;

    float mStartPos;

    // 배열 검색 횟수 체크
    int mCountStep;

    // 시야 범위 취소
    public bool mIsSearchCancel;

    bool mIsVisible;

    /// <summary>
    /// Only the visibility flag changes here. When it does change, the callback is not invoked.
    /// </summary>
    public override void FadeVisible(bool isVisible, TweenCallback callBack)
    {
        if (mVisible != isVisible)
        {
            mVisible = isVisible;
        }
        else
        {
            // When the state is unchanged, callBack runs immediately.
            if (callBack != null)
                callBack();
        }
    }

    public override void Clear()
    {
        base.Clear();

        mCom_EvtChar = null;
    }
}
