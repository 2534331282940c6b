/*
 * Handles touch and brush events on body areas (hand, chest, belly, groin) of the character model.
 * Each handler gets an area's base value from GetAddValue, scales it by
 * GetSensorGroupCooldownFactor, makes it negative for an unwelcome contact, stores it in mLastAdd,
 * and applies it to mood (SetHappyValue), affection and SatisfyValue before recording it with
 * AddTouchHistory. When mIsT2D is true the reaction is mostly a PlayExpression call; otherwise
 * CheckDefaultIdle runs and a PlayAction or mModel.PlayEmo call is picked by mood band (-80, -20,
 * 20, 60), sometimes split by how many entries mSensorHistory holds for the area. Several branches
 * also depend on hkf() and hkg(), and mSensorHistory[areaId] is read only after AddTouchHistory
 * for the same event.
 */
using UnityEngine;

public partial class L2DCharacterizedModel : MonoBehaviour
{
    /// <summary>
    /// A hand touch keeps the base value positive and passes false to the cooldown lookup, while
    /// the chest and groin handlers pass true.
    /// </summary>
    private void OnTouchHand(int areaId)
    {
        float num = GetAddValue(areaId, TouchType.Touch);
        // The gate is read before SetHappyValue. A touch that lifts mood from -25 to -15 still
        // counts as below -20, so it skips both the affection gain and the hkf() check.
        bool flag = GetHappyValue() >= -20f;
        float factor = GetSensorGroupCooldownFactor(areaId, false);
        num *= factor;
        // mLastAdd holds the scaled value. For example, a base of 6 with a factor of 0.5 stores 3.
        mLastAdd = num;
        SetHappyValue(GetHappyValue() + num);
        if (flag)
        {
            // Here affection takes the signed num, whereas every other handler adds
            // Mathf.Abs(num).
            SetAffection(GetAffection() + num);
            // When the prior mood was at or above -20 and hkf() is false, the touch stops here,
            // after the SetAffection update but before satisfaction, history and any reaction.
            if (!hkf())
            {
                return;
            }
        }
        SatisfyValue += num;
        AddTouchHistory(areaId, TouchType.Touch, num);
        // Outside T2D mode each pass returns, except in the top band of the single-entry case when
        // hkg() is true. That case runs CheckDefaultIdle and the same action again.
        while (!mIsT2D)
        {
            CheckDefaultIdle();
            SensorRecord history = mSensorHistory[areaId];
            // Counts other than one play mood-banded actions with a trailing true, or emote 5 at
            // 60 and above. A count of one plays the (4, 8) action. The ninth argument follows the
            // band: 6 below -20, 1 below 20, 2 below 60 and 5 above.
            if (history.typeList.Count != 1)
            {
                if (mHappy < -80f)
                {
                    PlayAction(0, 0, 0, 14, 1.5f, 0, 0, 0, 6, 1.5f, true);
                }
                else if (mHappy < -20f)
                {
                    PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f, true);
                }
                else if (mHappy < 20f)
                {
                    PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f, true);
                }
                else if (mHappy < 60f)
                {
                    PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f, true);
                }
                else
                {
                    mModel.PlayEmo(5);
                }
                return;
            }
            if (mHappy < -20f)
            {
                PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 6, 1.5f);
                return;
            }
            if (mHappy < 20f)
            {
                PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 1, 1.5f);
                return;
            }
            if (mHappy < 60f)
            {
                PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 2, 1.5f);
                return;
            }
            PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 5, 1.5f);
            if (!hkg())
            {
                return;
            }
        }
        // Between -20 and 60 the only expression is Happy.
        if (mHappy < -80f)
        {
            // Reached when mIsT2D is true. Below -80 Question always plays, while between -80 and
            // -20 it plays only when hkg() is false.
            PlayExpression(T2DExpression.Question);
        }
        else if (mHappy < -20f)
        {
            if (!hkg())
            {
                PlayExpression(T2DExpression.Question);
            }
        }
        else if (mHappy < 60f)
        {
            PlayExpression(T2DExpression.Happy);
        }
        else
        {
            PlayExpression(T2DExpression.Like);
        }
    }

    /// <summary>
    /// Whether a chest brush counts against the character depends on hkg() at the start: when it is
    /// false the value is negated.
    /// </summary>
    private void OnBrushChest(int areaId)
    {
        float num = GetAddValue(areaId, TouchType.Brush);
        if (!hkg())
        {
            num = 0f - num;
        }
        float factor = GetSensorGroupCooldownFactor(areaId, true);
        num *= factor;
        mLastAdd = num;
        SetHappyValue(GetHappyValue() + num);
        // In T2D mode, with mood below -20 and hkf() false, the loop runs again and re-adds the
        // same num to affection, satisfaction and history. A num of -4 lowers SatisfyValue by
        // another 4 on each pass.
        while (true)
        {
            // SetAffection accumulates the magnitude, so negative scores still add to it. For
            // example, a score of -4 adds 4.
            SetAffection(GetAffection() + Mathf.Abs(num));
            SatisfyValue += num;
            AddTouchHistory(areaId, TouchType.Brush, num);
            if (!mIsT2D)
            {
                break;
            }
            // At or above -20 the T2D path ends here. Below 60 it shows Scared only when hkf() is
            // true, and from 60 up it shows Surprised.
            if (!(mHappy < -20f))
            {
                if (mHappy < 60f)
                {
                    if (hkf())
                    {
                        PlayExpression(T2DExpression.Scared);
                    }
                }
                else
                {
                    PlayExpression(T2DExpression.Surprised);
                }
                return;
            }
            if (hkf())
            {
                PlayExpression(T2DExpression.Angry);
                return;
            }
        }
        // The pose timer is reduced by the frame time before the hkg() check, so it drops even
        // when hkg() then ends the handler with no action.
        mPoseChangeTimer -= Time.deltaTime;
        if (hkg())
        {
            return;
        }
        CheckDefaultIdle();
        SensorRecord history = mSensorHistory[areaId];
        // A single history entry plays the (4, 7) action for every band. Otherwise the bands
        // resemble PlayNegativeAction, but between -20 and 20 nothing plays when hkf() is false,
        // and between 20 and 60 the (4, 7) action replaces it.
        if (history.typeList.Count == 1)
        {
            if (mHappy < -20f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f);
            }
            else if (mHappy < 20f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 1, 1.5f);
            }
            else if (mHappy < 60f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f);
            }
            else
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 5, 1.5f);
            }
        }
        else if (mHappy < -20f)
        {
            PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f);
        }
        else if (mHappy < 20f)
        {
            if (hkf())
            {
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true);
            }
        }
        else if (mHappy < 60f)
        {
            if (hkf())
            {
                PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true);
            }
            else
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f);
            }
        }
        else
        {
            PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true);
        }
    }

    /// <summary>
    /// A chest touch is always negative. With a base of 5 and a factor of 1, mood falls by 5,
    /// affection rises by 5 and satisfaction falls by 5, all before the hkg() check can end the
    /// handler.
    /// </summary>
    private void OnTouchChest(int areaId)
    {
        float num = GetAddValue(areaId, TouchType.Touch);
        num = 0f - num;
        float factor = GetSensorGroupCooldownFactor(areaId, true);
        num *= factor;
        mLastAdd = num;
        SetHappyValue(GetHappyValue() + num);
        SetAffection(GetAffection() + Mathf.Abs(num));
        SatisfyValue += num;
        AddTouchHistory(areaId, TouchType.Touch, num);
        if (hkg())
        {
            return;
        }
        // In T2D mode, below -20 the Angry expression plays and then, unless hkf() is true,
        // control continues into the action selection below. This means T2D mode can also play
        // actions here.
        if (mIsT2D)
        {
            if (!(mHappy < -20f))
            {
                if (mHappy < 60f)
                {
                    PlayExpression(T2DExpression.Scared);
                }
                else
                {
                    PlayExpression(T2DExpression.Surprised);
                }
                return;
            }
            PlayExpression(T2DExpression.Angry);
            if (hkf())
            {
                return;
            }
        }
        else
        {
            mPoseChangeTimer -= Time.deltaTime;
            CheckDefaultIdle();
        }
        SensorRecord history = mSensorHistory[areaId];
        if (history.typeList.Count == 1)
        {
            // While mHappy stays below -20, this repeats the action until hkf() returns true. If
            // mHappy reaches -20 or more between passes, the bands below take over.
            while (mHappy < -20f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 6, 1.5f);
                if (hkf())
                {
                    return;
                }
            }
            if (mHappy < 20f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 1, 1.5f);
            }
            else if (mHappy < 60f)
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f);
            }
            else
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 5, 1.5f);
            }
        }
        else if (mHappy < -20f)
        {
            // Below -20 with other history counts, the (2, 14) action plays first, followed by a
            // (4, 7) action when hkf() is false.
            PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f);
            if (!hkf())
            {
                PlayAction(4, 7, 0, 0, 1f, 0, 0, 0, 2, 1.5f);
            }
        }
        else if (mHappy < 20f)
        {
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true);
        }
        else if (mHappy < 60f)
        {
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true);
        }
        else
        {
            PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true);
        }
    }

    /// <summary>
    /// A belly brush is welcome only if mSatisfyValue is already 80 or more before it. A value of
    /// 79 makes it unwelcome, even if this brush would raise satisfaction past 80. The cooldown
    /// lookup gets !flag, so a welcome brush passes false, as the hand does.
    /// </summary>
    private void OnBrushBelly(int areaId)
    {
        float num = GetAddValue(areaId, TouchType.Brush);
        bool flag = mSatisfyValue >= 80f;
        while (true)
        {
            // Each outer pass scales num again and, when unwelcome, negates it again. For example,
            // -3 with a factor of 0.5 becomes 1.5 on the second pass.
            float factor = GetSensorGroupCooldownFactor(areaId, !flag);
            num *= factor;
            if (!flag)
            {
                num = 0f - num;
            }
            mLastAdd = num;
            // Every pass of the inner loop applies num to mood, affection, satisfaction and
            // history once more.
            while (true)
            {
                SetHappyValue(GetHappyValue() + num);
                SetAffection(GetAffection() + Mathf.Abs(num));
                SatisfyValue += num;
                AddTouchHistory(areaId, TouchType.Brush, num);
                if (!mIsT2D)
                {
                    mPoseChangeTimer -= Time.deltaTime;
                    CheckDefaultIdle();
                    // Outside T2D mode a welcome brush uses the same bands as the hand's
                    // multi-entry case, and an unwelcome one the bands of PlayNegativeAction.
                    if (flag)
                    {
                        // This method bands reactions on GetHappyValue(), read after the update, while the
                        // hand and chest reactions band on mHappy.
                        if (GetHappyValue() < -80f)
                        {
                            PlayAction(0, 0, 0, 14, 1.5f, 0, 0, 0, 6, 1.5f, true);
                        }
                        else if (GetHappyValue() < -20f)
                        {
                            PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f, true);
                        }
                        else if (GetHappyValue() < 20f)
                        {
                            PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f, true);
                        }
                        else if (GetHappyValue() < 60f)
                        {
                            PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f, true);
                        }
                        else
                        {
                            mModel.PlayEmo(5);
                        }
                    }
                    else if (GetHappyValue() < -20f)
                    {
                        PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f);
                    }
                    else if (GetHappyValue() < 20f)
                    {
                        PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true);
                    }
                    else if (GetHappyValue() < 60f)
                    {
                        PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true);
                    }
                    else
                    {
                        PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true);
                    }
                    return;
                }
                // An unwelcome brush in T2D mode leaves the inner loop for the expressions after
                // it.
                if (!flag)
                {
                    break;
                }
                // A welcome T2D brush shows Question below -20 only when hkf() is true, and Happy
                // below 60. From 60 up it shows Like, and a true hkg() repeats the inner loop.
                if (GetHappyValue() < -20f)
                {
                    if (hkf())
                    {
                        PlayExpression(T2DExpression.Question);
                    }
                    return;
                }
                if (GetHappyValue() < 60f)
                {
                    PlayExpression(T2DExpression.Happy);
                    return;
                }
                PlayExpression(T2DExpression.Like);
                if (!hkg())
                {
                    return;
                }
            }
            // An unwelcome T2D brush shows Scared, Shouganai or Question by band. In the top band,
            // a false hkf() restarts the outer loop.
            if (GetHappyValue() < -20f)
            {
                PlayExpression(T2DExpression.Scared);
                return;
            }
            if (GetHappyValue() < 60f)
            {
                PlayExpression(T2DExpression.Shouganai);
                return;
            }
            PlayExpression(T2DExpression.Question);
            if (hkf())
            {
                return;
            }
        }
    }

    /// <summary>
    /// A belly touch, welcome like a belly brush only when satisfaction is already at 80 or more.
    /// </summary>
    private void OnTouchBelly(int areaId)
    {
        float num = GetAddValue(areaId, TouchType.Touch);
        // The gate is the same pre-update satisfaction check as for the belly brush, and it drives
        // both the sign and the cooldown argument.
        bool flag = mSatisfyValue >= 80f;
        num *= GetSensorGroupCooldownFactor(areaId, !flag);
        if (!flag)
        {
            num = 0f - num;
        }
        mLastAdd = num;
        SetHappyValue(GetHappyValue() + num);
        SetAffection(GetAffection() + Mathf.Abs(num));
        SatisfyValue += num;
        AddTouchHistory(areaId, TouchType.Touch, num);
        // The expressions match the belly brush by band, but with no hkf() or hkg() conditions.
        if (mIsT2D)
        {
            if (!flag)
            {
                PlayExpression(GetHappyValue() < -20f ? T2DExpression.Scared : (GetHappyValue() < 60f ? T2DExpression.Shouganai : T2DExpression.Question));
            }
            else
            {
                PlayExpression(GetHappyValue() < -20f ? T2DExpression.Question : (GetHappyValue() < 60f ? T2DExpression.Happy : T2DExpression.Like));
            }
            return;
        }
        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        // The welcome bands start with action 1 below -20, with no separate band below -80 as the
        // belly brush has.
        if (!flag)
        {
            PlayNegativeAction();
        }
        else if (GetHappyValue() < -20f)
        {
            PlayAction(0, 0, 0, 1, 1.5f, 0, 0, 0, 6, 1.5f, true);
        }
        else if (GetHappyValue() < 20f)
        {
            PlayAction(0, 0, 0, 2, 1.5f, 0, 0, 0, 1, 1.5f, true);
        }
        else if (GetHappyValue() < 60f)
        {
            PlayAction(0, 0, 0, 5, 1.5f, 0, 0, 0, 2, 1.5f, true);
        }
        else
        {
            mModel.PlayEmo(5);
        }
    }

    /// <summary>
    /// The groin is never welcome: touches and brushes there count against the character like
    /// chest touches.
    /// </summary>
    private void OnTouchGroin(int areaId)
    {
        OnGroin(areaId, TouchType.Touch);
    }

    private void OnBrushGroin(int areaId)
    {
        OnGroin(areaId, TouchType.Brush);
    }

    /// <summary>
    /// Touch and brush share this body, differing only in the type passed to GetAddValue and
    /// AddTouchHistory. The value is always negative, the cooldown lookup gets true, and neither
    /// hkf() nor hkg() is consulted.
    /// </summary>
    private void OnGroin(int areaId, TouchType type)
    {
        float num = 0f - GetAddValue(areaId, type);
        num *= GetSensorGroupCooldownFactor(areaId, true);
        mLastAdd = num;
        SetHappyValue(GetHappyValue() + num);
        SetAffection(GetAffection() + Mathf.Abs(num));
        SatisfyValue += num;
        AddTouchHistory(areaId, type, num);
        if (mIsT2D)
        {
            // The T2D expression is Angry below -20, Scared below 60 and Surprised from 60 up,
            // read after this handler's mood update.
            PlayExpression(GetHappyValue() < -20f ? T2DExpression.Angry : (GetHappyValue() < 60f ? T2DExpression.Scared : T2DExpression.Surprised));
            return;
        }
        mPoseChangeTimer -= Time.deltaTime;
        CheckDefaultIdle();
        PlayNegativeAction();
    }

    // The reaction to an unwelcome touch, by mood band, as the chest handlers play it.
    private void PlayNegativeAction()
    {
        // Reads GetHappyValue() after each caller's SetHappyValue, so the band reflects the touch
        // just applied. The ninth argument follows the band: 6, 1, 2 and 5.
        if (GetHappyValue() < -20f)
        {
            PlayAction(2, 14, 0, 0, 2f, 0, 0, 0, 6, 1.5f);
        }
        else if (GetHappyValue() < 20f)
        {
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 1, 1.5f, true);
        }
        else if (GetHappyValue() < 60f)
        {
            PlayAction(0, 0, 0, 9, 1.5f, 0, 0, 0, 2, 1.5f, true);
        }
        else
        {
            PlayAction(0, 0, 0, 10, 1.5f, 0, 0, 0, 5, 1.5f, true);
        }
    }
}
