/*
 * Drives a short jitter on this GameObject's transform, either on its local Euler angles (camera
 * mode) or its local position (object mode), and then removes this component. Call
 * SetParamsForCamera or SetParamsForGObj first to record the transform and its resting values,
 * then start one effect with SetShakeDuration, SetVibrateSwitch or SetSHMDuration. Each frame,
 * Update switches on the effect kind: shake and SHM run until the timeout check on mDt fires,
 * while tween vibration keeps picking new targets until its duration is zeroed and then eases
 * home. Ending restores the resting values, invokes the stored callback, and destroys the
 * component.
 */
using System;
using UnityEngine;

public class VibrateEff : MonoBehaviour
{
    enum EUpdateType
    {
        Camera,
        GameObject,
    }

    enum EVibrateType
    {
        Shake,
        TweenVibrate,
        SHM,         //simple harmonic motion
    }

    /// <summary>
    /// Optional completion callback and its argument. Every ending path that invokes the callback
    /// also nulls it, so it runs at most once.
    /// </summary>
    Action<int> mFuncCallBack = null;
    int mFuncPra1 = 0;
    /// <summary>
    /// Total length for shake and SHM. For tween vibration it is the interval between new random
    /// targets, and zero there means stop and return home.
    /// </summary>
    float mTimeDuration = 0f;
    /// <summary>
    /// Elapsed-time accumulator passed by reference to the timeout check. SHM also reads it as t in
    /// its cosine.
    /// </summary>
    float mDt = 0f;
    /// <summary>
    /// Resting value recorded by SetParams: local Euler angles in camera mode, local position
    /// otherwise. Every random target and SHM offset is built from it.
    /// </summary>
    Vector3 mOriVector3 = Vector3.zero;
    Quaternion mOriRotation;
    EUpdateType mUpdateType = EUpdateType.Camera;
    EVibrateType mVibrateType = EVibrateType.Shake;

    Vector3 mTweenVibrateTarget = Vector3.zero;
    Quaternion mTweenVibrateTargetRot;
    float mVibrateRange = 0.5f;
    /// <summary>
    /// Index (0 to 7) of the previous random direction, kept so that consecutive picks differ.
    /// </summary>
    int mLastRand = 2;
    int mCurveCount = 4;

    /// <summary>
    /// While this is true Update does nothing. The ending paths set it so no later frame moves the
    /// transform once the ending has begun.
    /// </summary>
    bool mIsPause = false;

    Transform mGobjTransform = null;

    void Update()
    {
        if (!mIsPause)
        {
            switch (mVibrateType)
            {
                case EVibrateType.Shake:
                case EVibrateType.SHM:
                    // A zero duration means there is nothing left to run, so the effect restores
                    // the transform and removes itself without invoking the callback.
                    if (mTimeDuration == 0f)
                    {
                        mIsPause = true;
                        ShakeEnd();
                        Destroy(this);
                    }
                    else if (GFunction.ChkTimeOut(ref mDt, Time.deltaTime, mTimeDuration))
                    {
                        // The timeout check reported that the duration has elapsed. Invoke the
                        // callback once, then zero the duration and pause before ShakeEnd snaps
                        // the transform back.
                        if (mFuncCallBack != null)
                        {
                            mFuncCallBack(mFuncPra1);
                            mFuncCallBack = null;
                        }
                        mTimeDuration = 0f;
                        mIsPause = true;
                        ShakeEnd();
                        Destroy(this);
                    }
                    else if (mVibrateType == EVibrateType.Shake)
                    {
                        UpdateShake();
                    }
                    else
                    {
                        UpdateSHM();
                    }
                    break;
                case EVibrateType.TweenVibrate:
                    // Zero means SetVibrateSwitch turned the effect off. Object mode pauses at
                    // once because VibrateEnd starts a single move home. Camera mode stays
                    // unpaused so VibrateEnd can Slerp a little further every frame.
                    if (mTimeDuration <= 0f)
                    {
                        if (mUpdateType != EUpdateType.Camera)
                        {
                            mIsPause = true;
                        }
                        VibrateEnd();
                    }
                    else
                    {
                        // Each time the interval elapses, a new random target is picked. Camera
                        // mode converts it to a rotation because the target vector holds Euler
                        // angles.
                        if (GFunction.ChkTimeOut(ref mDt, Time.deltaTime, mTimeDuration))
                        {
                            mTweenVibrateTarget = GetRandomVector3();
                            if (mUpdateType == EUpdateType.Camera)
                            {
                                mTweenVibrateTargetRot = Quaternion.Euler(mTweenVibrateTarget);
                            }
                        }
                        // Every frame the transform moves part of the way toward the current
                        // target, whether or not the target was just replaced.
                        UpdateVibrate();
                    }
                    break;
                default:
                    break;
            }
        }
       
    }

    void UpdateShake()
    {
        if (mUpdateType == EUpdateType.Camera)
        {
            UpdateShakeAngles();
        }
        else
        {
            UpdateShakePos();
        }
    }

    void UpdateShakeAngles()
    {
        // Snaps straight to a random offset each frame, so the shake is a discrete jitter with no
        // interpolation.
        mGobjTransform.localEulerAngles = GetRandomVector3();
    }

    void UpdateShakePos()
    {
        mGobjTransform.localPosition = GetRandomVector3();
    }

    void ShakeEnd()
    {
        if (mUpdateType == EUpdateType.Camera)
        {
            // In camera mode only the local Euler angles are restored here; mOriRotation is not
            // used.
            mGobjTransform.localEulerAngles = mOriVector3;
        }
        else
        {
            mGobjTransform.localPosition = mOriVector3;
        }
    }

    void UpdateVibrate()
    {
        if (mTimeDuration > 0f && mVibrateType == EVibrateType.TweenVibrate)
        {
            if (mUpdateType == EUpdateType.Camera)
            {
                VibrateTweenAngles();
            }
            else
            {
                VibrateTweenPos();
            }
        }
    }

    void VibrateTweenAngles()
    {
        if (mTimeDuration > 0f && mVibrateType == EVibrateType.TweenVibrate)
        {
            // The factor deltaTime*5 gives an exponential ease. At 60 fps it covers about 8% of
            // the remaining angle per frame, so the transform approaches the target but seldom
            // reaches it before the target changes.
            mGobjTransform.rotation = Quaternion.Slerp(mGobjTransform.rotation, mTweenVibrateTargetRot, Time.deltaTime * 5f);
        }
    }

    void VibrateTweenPos()
    {
        if (mTimeDuration > 0f && mVibrateType == EVibrateType.TweenVibrate)
        {
            mGobjTransform.localPosition = Vector3.Lerp(mGobjTransform.localPosition, mTweenVibrateTarget, Time.deltaTime * 5f);
        }
    }

    void VibrateEnd()
    {
        if (mUpdateType == EUpdateType.Camera)
        {
            // Eases back toward the recorded world rotation with the same factor. It finishes only
            // once the remaining angle is below 0.001 degrees; until then Update calls this again
            // every frame.
            mGobjTransform.rotation = Quaternion.Slerp(mGobjTransform.rotation, mOriRotation, Time.deltaTime * 5f);
            if (Quaternion.Angle(mGobjTransform.rotation, mOriRotation) < 0.001f)
            {
                mIsPause = true;
                if (mFuncCallBack != null)
                {
                    mFuncCallBack(mFuncPra1);
                    mFuncCallBack = null;
                }
                mGobjTransform.localEulerAngles = mOriVector3;
                Destroy(this);
            }
        }
        else
        {
            // Object mode returns in a single 0.1 s move. The lambda passed to it invokes the
            // callback and calls DestroySelf, which snaps the exact resting position back.
            DOTweentUtil.LocalMove(mGobjTransform, mOriVector3, 100f/1000f, () =>
            {
                if (mFuncCallBack != null)
                {
                    mFuncCallBack(mFuncPra1);
                    mFuncCallBack = null;
                }
                DestroySelf();
            });
        }
    }

    //y = Acos(wt+b)
    void UpdateSHM()
    {
        if (mUpdateType == EUpdateType.Camera)
        {
            UpdateSHMAngles();
        }
        else
        {
            UpdateSHMPos();
        }
    }

    void UpdateSHMAngles()
    {
        // The angular frequency fits mCurveCount full cycles into the duration: 1 s with a count
        // of 4 gives a 0.25 s period, so wt = 8π. Because cos(0) = 1, the offset starts at
        // +mVibrateRange, and only x moves.
        float wt = 2f * Mathf.PI / (mTimeDuration / mCurveCount);
        float y = mVibrateRange * Mathf.Cos(wt * mDt);
        mGobjTransform.localEulerAngles = mOriVector3 + new Vector3(y, 0f, 0f);
    }

    void UpdateSHMPos()
    {
        float wt = 2f * Mathf.PI / (mTimeDuration / mCurveCount);
        float y = mVibrateRange * Mathf.Cos(wt * mDt);
        // Same curve as the angle version, applied as an x offset to the local position.
        mGobjTransform.localPosition = mOriVector3 + new Vector3(y, 0f, 0f);
    }

    Vector3 GetRandomVector3()
    {
        // Picks one of eight directions. If it equals the previous pick, it steps to the next
        // index, wrapping 7 to 0, so two successive calls never return the same direction.
        int rand = GData.mRandomSeed.Next(65535) % 8;
        if (rand == mLastRand)
        {
            rand++;
            if (rand > 7)
            {
                rand = 0;
            }
        }
        mLastRand = rand;

        // Offsets lie in x and y only; z keeps its resting value. Diagonals move by range on each
        // axis and straight moves by 2×range. With range 0.5, case 1 gives x − 1.0 and case 0
        // gives x + 0.5, y + 0.5.
        Vector3 targetPos = mOriVector3;
        switch (rand)
        {
            case 0:
                targetPos.x += mVibrateRange;
                targetPos.y += mVibrateRange;
                break;
            case 1:
                targetPos.x -= (mVibrateRange * 2);
                break;
            case 2:
                targetPos.x += (mVibrateRange * 2);
                break;
            case 3:
                targetPos.x += mVibrateRange;
                targetPos.y -= mVibrateRange;
                break;
            case 4:
                targetPos.y += (mVibrateRange * 2);
                break;
            case 5:
                targetPos.y -= (mVibrateRange * 2);
                break;
            case 6:
                targetPos.x -= mVibrateRange;
                targetPos.y += mVibrateRange;
                break;
            case 7:
                targetPos.x -= mVibrateRange;
                targetPos.y -= mVibrateRange;
                break;
            default:
                break;
        }
        return targetPos;
    }

    public void SetParamsForCamera()
    {
        mUpdateType = EUpdateType.Camera;
        // Must run before any start call, since mGobjTransform starts null. Both values are kept:
        // shake and SHM restore the Euler angles, while tween vibration returns to the world
        // rotation.
        mGobjTransform = gameObject.transform;
        mOriVector3 = mGobjTransform.localEulerAngles;
        mOriRotation = mGobjTransform.rotation;
    }

    public void SetParamsForGObj()
    {
        mUpdateType = EUpdateType.GameObject;
        mGobjTransform = gameObject.transform;
        // Object mode captures only the local position; its paths never read mOriRotation.
        mOriVector3 = mGobjTransform.localPosition;
    }

    public void SetShakeDuration(float timeDuration, float vibRange, Action<int> funcCallBack = null, int funcPra1 = (int)0)
    {
        // Non-positive inputs fall back to 0.2 s and range 0.5, so Update never sees a zero
        // duration and end at once.
        if (timeDuration > 0f)
        {
            mTimeDuration = timeDuration;
        }
        else
        {
            mTimeDuration = 0.2f;
        }

        if (vibRange > 0f)
        {
            mVibrateRange = vibRange;
        }
        else
        {
            mVibrateRange = 0.5f;
        }
        mVibrateType = EVibrateType.Shake;
        mFuncCallBack = funcCallBack;
        mFuncPra1 = funcPra1;
        mDt = 0f;
    }

    public void SetVibrateSwitch(float vibRange, Action<int> funcCallBack = null, int funcPra1 = (int)0)
    {
        // Acts as a toggle. A stopped effect starts with 0.2 s between retargets; a running one
        // gets zero, so the next Update begins the return home. The callback passed on the
        // stopping call is the one invoked.
        if (mTimeDuration <= 0f)
        {
            mTimeDuration = 0.2f;
        }
        else
        {
            mTimeDuration = 0f;
        }

        if (vibRange > 0f)
        {
            mVibrateRange = vibRange;
        }
        else
        {
            mVibrateRange = 0.2f;
        }
        mVibrateType = EVibrateType.TweenVibrate;
        mFuncCallBack = funcCallBack;
        mFuncPra1 = funcPra1;
        mDt = 0f;
        // A first target is chosen now, so movement begins on the next frame instead of after the
        // first interval.
        mTweenVibrateTarget = GetRandomVector3();
        if (mUpdateType == EUpdateType.Camera)
        {
            mTweenVibrateTargetRot = Quaternion.Euler(mTweenVibrateTarget);
        }
    }

    public void SetSHMDuration(float timeDuration, float vibRange, int curveCount, Action<int> funcCallBack = null, int funcPra1 = (int)0)
    {
        if (timeDuration > 0f)
        {
            mTimeDuration = timeDuration;
        }
        else
        {
            mTimeDuration = 0.2f;
        }
        if (vibRange > 0f)
        {
            mVibrateRange = vibRange;
        }
        else
        {
            mVibrateRange = 0.2f;
        }
        // Counts below one fall back to 4 cycles per duration.
        if (curveCount >= 1)
        {
            mCurveCount = curveCount;
        }
        else
        {
            mCurveCount = 4;
        }
        mVibrateType = EVibrateType.SHM;
        mFuncCallBack = funcCallBack;
        mFuncPra1 = funcPra1;
        mDt = 0f;
    }

    public void ResetTime()
    {
        // Restarts the elapsed time without touching other settings, so shake or SHM runs its full
        // duration again, and SHM restarts its phase.
        mDt = 0f;
    }

    public void SetPause(bool isPause)
    {
        // Update skips the timeout check while paused, so mDt does not advance and unpausing
        // resumes from the same point.
        mIsPause = isPause;
    }

    public void DestroySelf()
    {
        // Pauses first so Update cannot move the transform again. Then restores the resting value
        // and removes only this component, leaving the GameObject in place.
        mIsPause = true;
        ShakeEnd();
        Destroy(this);
    }
}
