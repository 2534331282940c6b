/*
 * Manages a timed touch hotspot on the character and routes brush, touch, flick and drag input on
 * its body areas to per-area handlers. Every branch picks the Touch2D or the Live2D model by
 * mIsT2D, and asks that model for sensor positions and hit areas. OnStartSkinship arms a random
 * countdown that UpdateSweetPoint lowers by Time.deltaTime on each call. When it expires, a
 * hotspot is placed on a random body sensor and follows it until its own timer runs out, it is
 * tapped (OnSweetPont), or OnEndSkinship stops both timers. Skirt handling shares mIsDragSkirt
 * between OnDragStart, UpdateDragDelta and OnDragEnd, so a drag on area 25 ends in at most one
 * OnDragSkirt call.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class L2DCharacterizedModel : MonoBehaviour
{
    /// <summary>
    /// Sets the lifetime and target first and shows the hotspot object even when refId is negative
    /// or names no sensor; in those cases the early returns leave its position and the UI effect
    /// unchanged. The visible spot is the sensor centre plus mRelativePos, and the same point is
    /// sent to UI_Home.
    /// </summary>
    private void SetSweetPoint(int refId, float time)
    {
        this.mSweetPointTimer = time;
        this.mReferenceId = refId;
        this.mSweetPoint.gameObject.SetGobjActive(true);
        if (this.mReferenceId < 0)
        {
            return;
        }
        Vector3 vector;
        if (this.mIsT2D)
        {
            if (!this.mT2DModel.IsSensorPartExist(this.mReferenceId))
            {
                return;
            }
            vector = this.mT2DModel.GetSensorCenterPosition(this.mReferenceId);
        }
        else
        {
            if (!this.mModel.IsSensorPartExist(this.mReferenceId))
            {
                return;
            }
            vector = this.mModel.GetSensorCenterPosition(this.mReferenceId);
        }
        this.mSweetPoint.transform.position = vector + this.mRelativePos;
        UI_Home.Inst.SetSweetPointEf(true, vector + this.mRelativePos);
    }

    /// <summary>
    /// Timer -1 and id -1 are the idle state: UpdateSweetPoint only counts down a positive timer,
    /// IsTouchedSweetPoint returns false for it, and a negative id skips position tracking.
    /// </summary>
    private void DisableSweetPoint()
    {
        this.mSweetPointTimer = -1f;
        this.mReferenceId = -1;
        this.mSweetPoint.gameObject.SetGobjActive(false);
        UI_Home.Inst.SetSweetPointEf(false, Vector3.zero);
    }

    private void UpdateSweetPoint()
    {
        // The position is refreshed on every call while the timer runs, so the spot follows the
        // sensor as the model moves. Example: timer 0.05 and deltaTime 0.1 give -0.05, which hides
        // the spot this frame instead of moving it.
        if (this.mSweetPointTimer > 0f)
        {
            this.mSweetPointTimer -= Time.deltaTime;
            if (this.mSweetPointTimer <= 0f)
            {
                this.DisableSweetPoint();
            }
            else if (this.mReferenceId >= 0)
            {
                if (this.mIsT2D)
                {
                    if (this.mT2DModel.IsSensorPartExist(this.mReferenceId))
                    {
                        Vector3 vector = this.mT2DModel.GetSensorCenterPosition(this.mReferenceId);
                        this.mSweetPoint.transform.position = vector + this.mRelativePos;
                        UI_Home.Inst.SetSweetPointEf(true, vector + this.mRelativePos);
                    }
                }
                else if (this.mModel.IsSensorPartExist(this.mReferenceId))
                {
                    Vector3 vector2 = this.mModel.GetSensorCenterPosition(this.mReferenceId);
                    this.mSweetPoint.transform.position = vector2 + this.mRelativePos;
                    UI_Home.Inst.SetSweetPointEf(true, vector2 + this.mRelativePos);
                }
            }
        }
        // The generation countdown is separate from the lifetime, and a non-positive value means
        // it is stopped. On expiry a new hotspot is placed and the countdown is re-armed. The
        // lifetime passed is the minimum interval, and both timers start in the same call and lose
        // the same deltaTime, so a hotspot has expired by the time the next one is generated.
        if (this.mSweetPointGenerateTimer > 0f)
        {
            this.mSweetPointGenerateTimer -= Time.deltaTime;
            if (this.mSweetPointGenerateTimer <= 0f)
            {
                this.SetRandomSweetPoint();
                this.SetSweetPointGenerateTimer();
            }
        }
    }

    public virtual bool IsTouchedSweetPoint(Camera iCamera, float iXPos, float iYPos)
    {
        // A non-positive timer means no hotspot is shown, so no physics query is made.
        if (this.mSweetPointTimer <= 0f)
        {
            return false;
        }
        int num = LayerMask.GetMask(new string[]
        {
            X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(2428)
        });
        // The screen point becomes a world point, and every 2D collider on the one named layer
        // under it is collected. A hit counts only when it is this model's own hotspot object
        // under this transform, so colliders of any other object on that layer are ignored.
        Vector3 vector = iCamera.ScreenToWorldPoint(new Vector3(iXPos, iYPos, 0f));
        Collider2D[] array = Physics2D.OverlapPointAll(new Vector2(vector.x, vector.y), num);
        for (int i = 0; i < array.Length; i++)
        {
            GameObject gameObject = array[i].gameObject;
            if (gameObject.transform.IsChildOf(base.transform) && gameObject == this.mSweetPoint.gameObject)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The hit areas are those of the model this character drives, Live2D or Touch2D.
    /// </summary>
    public bool GetTouchIndex(Camera iCamera, float iXPos, float iYPos, out int oIdx)
    {
        if (this.mIsT2D)
        {
            return this.mT2DModel.GetTouchIndex(iCamera, iXPos, iYPos, out oIdx);
        }
        return this.mModel.GetTouchIndex(iCamera, iXPos, iYPos, out oIdx);
    }

    /// <summary>
    /// Shows the hotspot on a random body area of the model until the next one may appear.
    /// </summary>
    private void SetRandomSweetPoint()
    {
        // Only sensors present on the active model are candidates.
        List<int> areaList = new List<int>();
        if (this.mIsT2D)
        {
            for (int i = 0; i < this.mT2DModel.mSensorList.Count; i++)
            {
                areaList.Add(this.mT2DModel.mSensorList[i].sensorId);
            }
        }
        else
        {
            for (int i = 0; i < this.mModel.mSensorList.Count; i++)
            {
                areaList.Add(this.mModel.mSensorList[i].sensorId);
            }
        }
        // Held objects are not part of the body.
        areaList.RemoveAll(areaId => areaId >= TouchArea_PositiveObject_Start);
        // With no body sensor left, nothing is shown and the lifetime timer is left as it was.
        if (areaList.Count == 0)
        {
            return;
        }
        // Random.Range with ints excludes the upper bound, so for three candidates it picks index
        // 0, 1 or 2. The hotspot lives for SWEET_POINT_GENERATE_TIME_MIN seconds.
        this.SetSweetPoint(areaList[Random.Range(0, areaList.Count)], SWEET_POINT_GENERATE_TIME_MIN);
    }

    private void SetSweetPointGenerateTimer()
    {
        // The float overload of Random.Range includes both bounds, so the next hotspot comes MIN
        // to MAX seconds after this call.
        this.mSweetPointGenerateTimer = Random.Range(SWEET_POINT_GENERATE_TIME_MIN, SWEET_POINT_GENERATE_TIME_MAX);
    }

    public void OnStartSkinship()
    {
        // Arming this countdown is what starts hotspot generation; UpdateSweetPoint does not start
        // it on its own.
        this.SetSweetPointGenerateTimer();
        this.mNoTouchTime = 0f;
    }

    public void OnEndSkinship()
    {
        // Cancels any skirt drag without calling OnDragSkirt, stops generation with the -1
        // sentinel and hides a hotspot that is still shown.
        this.mIsDragSkirt = false;
        this.mSweetPointGenerateTimer = -1f;
        this.DisableSweetPoint();
    }

    public void OnBrush(int areaId)
    {
        // mLastAdd is zeroed on every brush, including the early returns below, so a value left by
        // an earlier reaction does not survive this call.
        this.mLastAdd = 0f;
        if (!this.IsSensorPartExist(areaId))
        {
            return;
        }
        // Areas without coordinate data are logged and ignored before mNoTouchTime is reset, so
        // they do not count as contact.
        if (!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
        {
            Debug.Log(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(60586));
            return;
        }
        this.mNoTouchTime = 0f;
        // A non-reacting area is still recorded in the touch history, with type Brush and a zero
        // amount, before the no-reaction response.
        if (!this.IsReact(areaId))
        {
            this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Brush, 0f);
            this.OnNoReAct();
            return;
        }
        // This switch tests the raw area ids, unlike OnTouch, which maps them through
        // GetSensorAreaById first. Ids 8 to 10 get no reaction and 11 to 16 share the hand
        // handler. Other ids are checked against the positive object range and then the negative
        // one.
        switch (areaId)
        {
            case 0:
                this.OnBrushHead(areaId);
                break;
            case 1:
                this.OnBrushMouse(areaId);
                break;
            case 2:
                this.OnBrushFace(areaId);
                break;
            case 3:
                this.OnBrushChest(areaId);
                break;
            case 4:
                this.OnBrushBelly(areaId);
                break;
            case 5:
                this.OnBrushGroin(areaId);
                break;
            case 6:
            case 7:
                this.OnBrushLeg(areaId);
                break;
            case 8:
            case 9:
            case 10:
                this.OnNoReAct();
                break;
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                this.OnBrushHand(areaId);
                break;
            default:
                if (areaId >= TouchArea_PositiveObject_Start && areaId <= TouchArea_PositiveObject_End)
                {
                    this.OnBrushPositive(areaId);
                }
                else if (areaId >= TouchArea_NegativeObject_Start && areaId <= TouchArea_NegativeObject_End)
                {
                    this.OnBrushNegative(areaId);
                }
                else
                {
                    this.OnNoReAct();
                }
                break;
        }
    }

    public void OnTouch(int areaId)
    {
        this.mLastAdd = 0f;
        // Same guards and order as OnBrush, but a non-reacting area is recorded with type Touch.
        if (!this.IsSensorPartExist(areaId))
        {
            return;
        }
        if (!GData.mTouchAreaCoordInfo.ContainsKey(areaId))
        {
            Debug.Log(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(60586));
            return;
        }
        this.mNoTouchTime = 0f;
        if (!this.IsReact(areaId))
        {
            this.AddTouchHistory(areaId, L2DCharacterizedModel.TouchType.Touch, 0f);
            this.OnNoReAct();
            return;
        }
        // This switch runs only when the area reacts, because the no-reaction branch above
        // returns.
        L2DCharacterizedModel.SensorArea sensorAreaById = this.GetSensorAreaById(areaId);
        switch (sensorAreaById)
        {
            case L2DCharacterizedModel.SensorArea.Head:
                this.OnTouchHead(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Mouse:
                this.OnTouchMouse(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Face:
                this.OnTouchFace(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Chest:
                this.OnTouchChest(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Belly:
                this.OnTouchBelly(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Groin:
                this.OnTouchGroin(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Leg_R:
            case L2DCharacterizedModel.SensorArea.Leg_L:
                this.OnTouchLeg(areaId);
                break;
            case L2DCharacterizedModel.SensorArea.Neck:
            case L2DCharacterizedModel.SensorArea.Shoulder_R:
            case L2DCharacterizedModel.SensorArea.Shoulder_L:
                this.OnNoReAct();
                break;
            case L2DCharacterizedModel.SensorArea.UpperArm_R:
            case L2DCharacterizedModel.SensorArea.UpperArm_L:
            case L2DCharacterizedModel.SensorArea.LowerArm_R:
            case L2DCharacterizedModel.SensorArea.LowerArm_L:
            case L2DCharacterizedModel.SensorArea.Hand_R:
            case L2DCharacterizedModel.SensorArea.Hand_L:
                this.OnTouchHand(areaId);
                break;
            default:
                // The object ranges are tested on the raw id rather than the mapped area, so any
                // id that maps to none of the listed areas can still reach the object handlers.
                if (areaId >= TouchArea_PositiveObject_Start && areaId <= TouchArea_PositiveObject_End)
                {
                    this.OnTouchPositive(areaId);
                }
                else if (areaId >= TouchArea_NegativeObject_Start && areaId <= TouchArea_NegativeObject_End)
                {
                    this.OnTouchNegative(areaId);
                }
                else
                {
                    this.OnNoReAct();
                }
                break;
        }
    }

    public bool OnFlick(int areaId)
    {
        // Only area 25 on a model with a skirt consumes the flick; false tells the caller it was
        // not handled here.
        if (!this.mIsSkirt)
        {
            return false;
        }
        if (areaId != 25)
        {
            return false;
        }
        this.OnFlickSkirt(areaId);
        return true;
    }

    public void OnSweetPont()
    {
        // A tap on the hotspot adds 5 to affection, happiness and satisfaction, and mLastAdd
        // records the 5.
        float num = 5f;
        this.mLastAdd = num;
        this.SetAffection(this.GetAffection() + num);
        this.SetHappyValue(this.GetHappyValue() + num);
        this.SatisfyValue += num;
        if (this.mIsT2D)
        {
            this.PlayExpression(L2DCharacterizedModel.T2DExpression.Like);
        }
        else
        {
            this.CheckDefaultIdle();
            // The Live2D branch picks the ninth PlayAction argument from mHappy: below -20 gives
            // 6, -20 up to 20 gives 1, 20 up to 60 gives 2, and 60 or more gives 5. For example,
            // mHappy 30 gives 2.
            if (this.mHappy < -20f)
            {
                this.PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 6, 1.5f, false, false);
            }
            else if (this.mHappy < 20f)
            {
                this.PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 1, 1.5f, false, false);
            }
            else if (this.mHappy < 60f)
            {
                this.PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 2, 1.5f, false, false);
            }
            else
            {
                this.PlayAction(4, 8, 0, 0, 1f, 0, 0, 0, 5, 1.5f, false, false);
            }
        }
        // The hotspot is consumed, and every entry in mTouchCooldownDic is cleared.
        this.DisableSweetPoint();
        this.mTouchCooldownDic.Clear();
    }

    public void OnRelease()
    {
        // Only these two flags are reset on release; drag and hotspot state are left as they are.
        this.mIsAlreadyHeadDown = false;
        this.mIsAlreadyLooked = false;
    }

    public void OnDragStart(int areaId)
    {
        if (!this.mIsSkirt)
        {
            return;
        }
        if (areaId != 25)
        {
            return;
        }
        // While mIsUpskirt is set, no drag is started, so neither UpdateDragDelta nor OnDragEnd
        // calls OnDragSkirt for it.
        if (!this.mIsUpskirt)
        {
            this.mIsDragSkirt = true;
        }
    }

    public void UpdateDragDelta(Vector2 delta)
    {
        if (!this.mIsDragSkirt)
        {
            return;
        }
        // The vertical drag amount is written to mModel.SkirtUpVal on each call. Example: delta.y
        // 4 only updates SkirtUpVal, while delta.y 12 reaches the 10 threshold, ends the drag and
        // calls OnDragSkirt once.
        this.mSkirtVal = delta.y;
        this.mModel.SkirtUpVal = this.mSkirtVal;
        if (this.mSkirtVal >= 10f)
        {
            this.mIsDragSkirt = false;
            this.OnDragSkirt(25);
        }
    }

    public void OnDragEnd()
    {
        if (!this.mIsSkirt)
        {
            return;
        }
        // If UpdateDragDelta already reached the threshold, the flag is false and nothing happens,
        // so OnDragSkirt is not called twice. A drag released below the threshold still ends with
        // OnDragSkirt.
        if (!this.mIsDragSkirt)
        {
            return;
        }
        this.mIsDragSkirt = false;
        this.OnDragSkirt(25);
    }
}
