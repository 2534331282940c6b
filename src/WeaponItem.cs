/*
 * Runs a timed item object that destroys its whole GameObject once mTimeOutTime elapses. It draws
 * through a UIPanel whose sorting order follows the base class's mCurrentSortOrder. MoveTo tweens
 * the planar position and can also tween a float toward endPos.z. JumpTo pairs a planar move with
 * a two-stage arc that rises for half the time and then falls to endPos.z.
 */
using UnityEngine;
using DG.Tweening;

public class WeaponItem : WorldObject2D
{
    float mDeltaTime;
    public float mTimeOutTime;

    Tween mMoveTween;       //移动
    Tween mJumpTween;       //跳跃
    float mJumpTime;        //跳跃时间
    float mLandHeight;      //落地高度

    UIPanel mPanel;
    public  WeaponItem()
    {
        
    }

    void Awake()
    {
        // Added in Awake so the panel exists before UpdateSortOrder writes to it.
        mPanel = gameObject.AddComponent<UIPanel>();
    }

    void Update()
    {
        if (GFunction.ChkTimeOut(ref mDeltaTime, Time.deltaTime, mTimeOutTime))
        {
            GameObject.Destroy(gameObject);
        }
    }

    protected override void UpdateSortOrder()
    {
        mPanel.sortingOrder = mCurrentSortOrder;
    }

    public void MoveTo(TMoveTo moveTo, Ease easeType, bool isMoveHeight)
    {
        if (mMoveTween != null)
        {
            // Kill(false) stops the running tween without snapping it to its end, so the new move
            // starts from the current position.
            mMoveTween.Kill(false);
        }
        mMoveTween = DOTweentUtil.LocalMove(this, new Vector2(moveTo.endPos.x, moveTo.endPos.y), moveTo.spendSecs, easeType, null);
        if (isMoveHeight)
        {
            if (mJumpTween == null)
            {
                mJumpTween = DOTweentUtil.LocalFloat(this, moveTo.endPos.z, moveTo.spendSecs, easeType, null);
            }
            else
            {
                mJumpTween.Kill(false);
                mJumpTween = DOTweentUtil.LocalFloat(this, moveTo.endPos.z, moveTo.spendSecs, easeType, null);
            }
        }
    }

    public void JumpTo(TMoveTo moveTo, float jumpPower, Ease easeType)
    {
        MoveTo(moveTo, easeType, false);
        // Passing false above stops MoveTo from starting a competing float tween. The peak is
        // jumpPower above HeightLocal: spendSecs 1, power 2 and HeightLocal 0.5 rise to 2.5 in 0.5
        // s, then fall to endPos.z in 0.5 s.
        JumpTo(moveTo.spendSecs, jumpPower + HeightLocal, moveTo.endPos.z);
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    private void JumpTo(float time, float height, float landHeight)
    {
        // Each half of the arc takes half the total, so rise plus fall matches the duration of the
        // planar move.
        mJumpTime = (time / 2);
        if (mJumpTween != null)
        {
            mJumpTween.Kill(false);
        }
        mJumpTween = DOTweentUtil.LocalFloat(this, height, mJumpTime, Ease.OutSine, OnJumpReachTop);
        mLandHeight = landHeight;
    }

    //跳到顶点
    void OnJumpReachTop()
    {
        if (mJumpTween != null)
        {
            mJumpTween.Kill(false);
        }
        // The second half eases in toward the stored landing value over the same half time,
        // mirroring the OutSine rise.
        mJumpTween = DOTweentUtil.LocalFloat(this, mLandHeight, mJumpTime, Ease.InSine, null);
    }


}
