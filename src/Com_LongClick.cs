/*
 * Detects long presses on this object. OnPress receives the press state, records the press time
 * and pointer position, and arms one or both timers, which Update checks every frame. The single
 * long click fires onLongClick once after mOnLongClick_Duration. The repeating variant fires
 * onLongClick_Continued after one second, then every 0.1 s with a rising count. Both share ATime
 * and Pos, and moving the pointer more than ErrorValue pixels from the press point cancels either
 * one.
 */
using UnityEngine;

public class Com_LongClick : MonoBehaviour
{
    public delegate void TouchFunction(GameObject go);

    public delegate void TouchFunction2(GameObject go, int Count);

    public TouchFunction onLongClick;

    public TouchFunction onLongClick_False;

    public TouchFunction2 onLongClick_Continued;

    private float mOnLongClick_Duration = 1f;

    /// <summary>
    /// Delay until the next repeat. A press sets it to 1 s, and after the first repeat it becomes
    /// _onLongClick_Continued_Again_Duration.
    /// </summary>
    private float _onLongClick_Continued_Duration = 0.5f;

    private float _onLongClick_Continued_Again_Duration = 0.1f;

    /// <summary>
    /// Real-time stamp shared by both timers. It is set on press and reset after every repeat.
    /// </summary>
    private float ATime;

    private bool Run_onLongClick;

    private bool Run_onLongClick_Continued;

    private bool mCheck_FuncTrue;

    private Vector3 Pos;

    private int onLongClick_Continued_Count;

    /// <summary>
    /// Largest allowed pointer drift, in screen pixels, before a hold is cancelled.
    /// </summary>
    private int ErrorValue = 10;

    private bool mIsEnable = true;

    /// <summary>
    /// True once onLongClick has fired during the current press; it is cleared at the next enabled
    /// press.
    /// </summary>
    public bool mCheckSuccess
    {
        get { return mCheck_FuncTrue; }
    }

    public bool IsEnable
    {
        get { return mIsEnable; }
        set { mIsEnable = value; }
    }

    private void OnPress(bool pressed)
    {
        // When disabled, new presses are ignored but releases still run, so a hold begun while
        // enabled is still disarmed.
        if (!IsEnable && pressed)
        {
            return;
        }

        if (pressed)
        {
            mCheck_FuncTrue = false;
        }

        if (onLongClick != null)
        {
            if (pressed)
            {
                // Real time is unaffected by Time.timeScale, so holds still time out while the
                // game is paused.
                ATime = Time.realtimeSinceStartup;
                Pos = Input.mousePosition;
                Pos.z = 0;
                Run_onLongClick = true;
            }
            else
            {
                Run_onLongClick = false;
            }
        }

        if (onLongClick_Continued != null)
        {
            if (pressed)
            {
                onLongClick_Continued_Count = 1;
                ATime = Time.realtimeSinceStartup;
                Pos = Input.mousePosition;
                _onLongClick_Continued_Duration = 1f;
                Run_onLongClick_Continued = true;
            }
            else
            {
                onLongClick_Continued_Count = 1;
                Run_onLongClick_Continued = false;
                _onLongClick_Continued_Duration = 0.5f;
            }
        }
    }

    private void Update()
    {
        if (Run_onLongClick == true)
        {
            // With ErrorValue 10, moving from (100,100) to (108,107) is about 10.6 px, which
            // cancels the hold.
            if (Vector3.Distance(Pos, Input.mousePosition) > ErrorValue)
            {
                Run_onLongClick = false;
            }
            else if (ATime + mOnLongClick_Duration < Time.realtimeSinceStartup)
            {
                if (UICamera.currentTouch != null)
                {
                    // Clearing the click notification keeps the release from also counting as a
                    // normal click.
                    UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
                }

                onLongClick.Invoke(gameObject);
                Run_onLongClick = false;
                mCheck_FuncTrue = true;
            }
        }

        if (Run_onLongClick_Continued == true)
        {
            if (Vector3.Distance(Pos, Input.mousePosition) > ErrorValue)
            {
                onLongClick_Continued_Count = 1;
                Run_onLongClick_Continued = false;
                _onLongClick_Continued_Duration = 0.5f;
                return;
            }

            // The cancel above returns, so no further repeat fires in the same frame.
            if (ATime + _onLongClick_Continued_Duration < Time.realtimeSinceStartup)
            {
                if (UICamera.currentTouch != null)
                {
                    UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
                }

                // Count starts at 1. For a press at t=2.0, the first call gets 1 on the first
                // frame after t=3.0, and the next gets 2 about 0.1 s later, because ATime resets
                // on each repeat.
                onLongClick_Continued.Invoke(gameObject, onLongClick_Continued_Count);
                ATime = Time.realtimeSinceStartup;
                _onLongClick_Continued_Duration = _onLongClick_Continued_Again_Duration;
                onLongClick_Continued_Count++;
            }
        }
    }

    /// <summary>
    /// Sets the drift tolerance in pixels for both timers.
    /// </summary>
    public void SetErrorValue(int value)
    {
        ErrorValue = value;
    }

    /// <summary>
    /// Update reads this each frame, so a change made during a hold applies at once.
    /// </summary>
    public void SetOnLongClick_Duration(float timeA)
    {
        mOnLongClick_Duration = timeA;
    }
}
