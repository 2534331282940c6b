/*
 * Moves a Live2D model's eye-ball, head-angle and body-angle parameters toward a look target and
 * back again. It blends between stored values over time and writes each result to the model with
 * setParamFloat. One path is a four-state machine: setEyeTrackTarget starts a ramp, and repeated
 * updateParam calls ramp to the target (state 1), hold it (state 3), ramp back to the model's
 * current values (state 2) and go idle (state 0). A second path, setEyeFocusMotion with
 * updateParamStyle_0 or updateParamStyle_1, runs a timed focus motion without using the state
 * field. Both paths share the Start, Target, Default and Last fields.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace live2d.framework
{
    public class L2DEyeTrack
    {
        /// <summary>
        /// When true, state 1 never ends on its own, and setEyeTrackTarget keeps the ramp's start
        /// time, so after the first ramp each new target is written at once.
        /// </summary>
        private bool isEyeTracking = false;
        /// <summary>
        /// When set, body channels are written with the model's current values instead of being
        /// blended.
        /// </summary>
        private bool isSkipBody = false;
        private bool isSkipHead = false;
        /// <summary>
        /// 0 idle, 1 ramping to target, 2 ramping back to the model's current values, 3 holding at
        /// the target until waitEndTime.
        /// </summary>
        private int state = 0;
        /// <summary>
        /// Time the current ramp began; t is measured from here in milliseconds.
        /// </summary>
        private long stateStartTime = 0L;
        /// <summary>
        /// Time at which the hold in state 3 ends; set when state 1 reaches t = 1.
        /// </summary>
        private long waitEndTime = 0L;

        /// <summary>
        /// Seven model parameter IDs (eye X/Y, head X/Y/Z, body X/Z) that every update reads and
        /// writes together.
        /// </summary>
        private String eyeID_X = "ParamEyeBallX";
        private String eyeID_Y = "ParamEyeBallY";
        private String headID_X = "ParamAngleX";
        private String headID_Y = "ParamAngleY";
        private String headID_Z = "ParamAngleZ";
        private String bodyID_X = "ParamBodyAngleX";
        private String bodyID_Z = "ParamBodyAngleZ";
        
        /// <summary>
        /// Its meaning depends on the path: a hold duration for the state machine, an absolute end
        /// time in style 0, and a signed direction in style 1.
        /// </summary>
        private long eyeKeepFocusMsec = 0L;
        /// <summary>
        /// Ramp length in milliseconds; every t divides elapsed time by it.
        /// </summary>
        private int eyeMotionMsec = 0;
        /// <summary>
        /// Default fields hold the model's values as read by updateDefaultState at the time of the
        /// last update.
        /// </summary>
        private float eyeParamValueXDefault = 0.0f;
        private float eyeParamValueYDefault = 0.0f;
        /// <summary>
        /// Start fields are where a ramp toward the target begins.
        /// </summary>
        private float eyeParamValueXStart = 0.0f;
        private float eyeParamValueYStart = 0.0f;
        /// <summary>
        /// Last fields hold the values most recently written, so a later ramp can continue from
        /// them.
        /// </summary>
        private float eyeParamValueXLast = 0.0f;
        private float eyeParamValueYLast = 0.0f;
        /// <summary>
        /// Target fields are derived from one clamped x/y pair by fixed factors.
        /// </summary>
        private float eyeParamValueXTarget = 0.0f;
        private float eyeParamValueYTarget = 0.0f;
        private float headParamValueXDefault = 0.0f;
        private float headParamValueYDefault = 0.0f;
        private float headParamValueZDefault = 0.0f;
        private float headParamValueXStart = 0.0f;
        private float headParamValueYStart = 0.0f;
        private float headParamValueZStart = 0.0f;
        private float headParamValueXLast = 0.0f;
        private float headParamValueYLast = 0.0f;
        private float headParamValueZLast = 0.0f;
        private float headParamValueXTarget = 0.0f;
        private float headParamValueYTarget = 0.0f;
        private float headParamValueZTarget = 0.0f;
        private float bodyParamValueXDefault = 0.0f;
        private float bodyParamValueZDefault = 0.0f;
        private float bodyParamValueXStart = 0.0f;
        private float bodyParamValueZStart = 0.0f;
        private float bodyParamValueXLast = 0.0f;
        private float bodyParamValueZLast = 0.0f;
        private float bodyParamValueXTarget = 0.0f;
        private float bodyParamValueZTarget = 0.0f;
        /// <summary>
        /// Set in style 0 when a new focus motion starts before the previous one has ended; it
        /// selects blending from Start instead of from Default.
        /// </summary>
        private bool isContinuous = false;
        /// <summary>
        /// Selects which setEyeFocusMotion branch ran; the update methods do not read it.
        /// </summary>
        private int style = 0;

        #region Update State

        /// <summary>
        /// The update methods call this on each pass, so a ramp back to default aims at whatever
        /// the model holds at that moment, and the value can move while the ramp runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] void updateDefaultState(ALive2DModel model)
        {
            this.eyeParamValueXDefault = model.getParamFloat(this.eyeID_X);
            this.eyeParamValueYDefault = model.getParamFloat(this.eyeID_Y);
            this.headParamValueXDefault = model.getParamFloat(this.headID_X);
            this.headParamValueYDefault = model.getParamFloat(this.headID_Y);
            this.headParamValueZDefault = model.getParamFloat(this.headID_Z);
            this.bodyParamValueXDefault = model.getParamFloat(this.bodyID_X);
            this.bodyParamValueZDefault = model.getParamFloat(this.bodyID_Z);
        }

        /// <summary>
        /// Copies the model's current values into Start, not the Default fields; used only when
        /// leaving idle, so the first ramp begins where the model stands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] void updateStartStateAsDefault(ALive2DModel model)
        {
            this.eyeParamValueXStart = model.getParamFloat(this.eyeID_X);
            this.eyeParamValueYStart = model.getParamFloat(this.eyeID_Y);
            this.headParamValueXStart = model.getParamFloat(this.headID_X);
            this.headParamValueYStart = model.getParamFloat(this.headID_Y);
            this.headParamValueZStart = model.getParamFloat(this.headID_Z);
            this.bodyParamValueXStart = model.getParamFloat(this.bodyID_X);
            this.bodyParamValueZStart = model.getParamFloat(this.bodyID_Z);
        }

        /// <summary>
        /// Makes the next ramp begin from this class's last output, so a retarget mid-ramp carries
        /// on without a jump; the model argument is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] void updateStartStateAsLast(ALive2DModel model)
        {
            this.eyeParamValueXStart = this.eyeParamValueXLast;
            this.eyeParamValueYStart = this.eyeParamValueYLast;
            this.headParamValueXStart = this.headParamValueXLast;
            this.headParamValueYStart = this.headParamValueYLast;
            this.headParamValueZStart = this.headParamValueZLast;
            this.bodyParamValueXStart = this.bodyParamValueXLast;
            this.bodyParamValueZStart = this.bodyParamValueZLast;
        }

        #endregion

        #region Setter

        [MethodImpl(MethodImplOptions.NoInlining)] public void setEyeTrack(bool isTracking)  { this.isEyeTracking = isTracking; }

        [MethodImpl(MethodImplOptions.NoInlining)] public void setSkipBody(bool isSkip)      { this.isSkipBody     = isSkip;    }

        [MethodImpl(MethodImplOptions.NoInlining)] public void setSkipHead(bool isSkip)      { this.isSkipHead     = isSkip;    }

        /// <summary>
        /// Used by the state-machine path, where the keep value is a duration added to the time at
        /// which state 1 finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void setEyeTrackTime(int iMotionMSec, int iKeepMotionMSec)
        { this.eyeMotionMsec = iMotionMSec; this.eyeKeepFocusMsec = (long)iKeepMotionMSec;                  }

        [MethodImpl(MethodImplOptions.NoInlining)] public void setEyeTrackTarget(float iX, float iY, ALive2DModel model)
        {
            // Each accepted call leaves the machine in state 1 with fresh targets; only the start
            // values and start time depend on the previous state.
            switch (this.state)
            {
                case 0:
                    this.state = 1;
                    updateStartStateAsDefault(model);
                    this.stateStartTime = UtSystem.getUserTimeMSec();
                    break;
                case 1:
                    updateStartStateAsLast(model);
                    // While tracking, the old start time makes t already clamped at 1, so the new
                    // target fully replaces the start; without tracking, each target gets a fresh
                    // ramp.
                    if (!this.isEyeTracking)
                    {
                        this.stateStartTime = UtSystem.getUserTimeMSec();
                    }
                    break;
                // A target arriving during the hold or the return ramp restarts a ramp from the
                // last written values.
                case 2:
                case 3:
                    this.state = 1;
                    updateStartStateAsLast(model);
                    this.stateStartTime = UtSystem.getUserTimeMSec();
                    break;
                default:
                    return;
            }

            // Inputs are clamped to [-1, 1]. Head angles scale by 20 and body X by 7, head Z adds
            // both axes and body Z leans opposite to x. For example, x 0.5 and y -0.25 give head
            // 10, -5, 1.75 and body 3.5, -1.5.
            iX = Mathf.Max(-1f, Mathf.Min(1f, iX));
            iY = Mathf.Max(-1f, Mathf.Min(1f, iY));
            this.eyeParamValueXTarget = iX;
            this.eyeParamValueYTarget = iY;
            this.headParamValueXTarget = iX * 20f;
            this.headParamValueYTarget = iY * 20f;
            this.headParamValueZTarget = iX * 7f + iY * 7f;
            this.bodyParamValueXTarget = iX * 7f;
            this.bodyParamValueZTarget = iX * -3f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void setEyeFocusMotion(int iMotionMsec, float iX,float  iY, int iKeepMotionMsec, int iStyle)
        {
            // The two styles share fields but read eyeKeepFocusMsec differently, so mixing them
            // with each other or with the state machine changes its meaning.
            this.style = iStyle;
            if (this.style == 0)
            {
                long num = UtSystem.getUserTimeMSec();
                // A positive remainder means the previous style-0 motion is still running, so the
                // new one starts from the last written values instead of snapping.
                if (this.eyeKeepFocusMsec - num > 0L)
                {
                    this.eyeParamValueXStart = this.eyeParamValueXLast;
                    this.eyeParamValueYStart = this.eyeParamValueYLast;
                    this.headParamValueXStart = this.headParamValueXLast;
                    this.headParamValueYStart = this.headParamValueYLast;
                    this.headParamValueZStart = this.headParamValueZLast;
                    this.bodyParamValueXStart = this.bodyParamValueXLast;
                    this.bodyParamValueZStart = this.bodyParamValueZLast;
                    this.isContinuous = true;
                }
                else
                {
                    // These zero starts are not read while isContinuous is false:
                    // updateParamStyle_0 then ramps in from the Default fields.
                    this.eyeParamValueXStart = 0f;
                    this.eyeParamValueYStart = 0f;
                    this.headParamValueXStart = 0f;
                    this.headParamValueYStart = 0f;
                    this.headParamValueZStart = 0f;
                    this.bodyParamValueXStart = 0f;
                    this.bodyParamValueZStart = 0f;
                    this.isContinuous = false;
                }

                iX = Mathf.Max(-1f, Mathf.Min(1f, iX));
                iY = Mathf.Max(-1f, Mathf.Min(1f, iY));
                this.eyeMotionMsec = iMotionMsec;
                this.eyeParamValueXTarget = iX;
                this.eyeParamValueYTarget = iY;
                this.headParamValueXTarget = iX * 20f;
                this.headParamValueYTarget = iY * 20f;
                this.headParamValueZTarget = iX * 7f + iY * 7f;
                this.bodyParamValueXTarget = iX * 7f;
                this.bodyParamValueZTarget = iX * -3f;

                // The end time covers a ramp in, the hold and a ramp out. With motion 500, keep
                // 1000 and now 10000, the end is 12000 and the ramp out starts at 11500.
                if (iKeepMotionMsec >= 0)
                {
                    this.eyeKeepFocusMsec = (long)iMotionMsec + (long)iKeepMotionMsec + (long)iMotionMsec + UtSystem.getUserTimeMSec();
                }
                else
                {
                    // A negative keep stores 2147483647 as the end time instead of a computed one.
                    this.eyeKeepFocusMsec = 2147483647L;
                }
                this.stateStartTime = UtSystem.getUserTimeMSec();
            }
            else if (this.style == 1)
            {
                // Style 1 changes only targets and duration here; the timer depends on the keep
                // value below.
                iX = Mathf.Max(-1f, Mathf.Min(1f, iX));
                iY = Mathf.Max(-1f, Mathf.Min(1f, iY));
                this.eyeMotionMsec = iMotionMsec;
                this.eyeParamValueXTarget = iX;
                this.eyeParamValueYTarget = iY;
                this.headParamValueXTarget = iX * 20f;
                this.headParamValueYTarget = iY * 20f;
                this.headParamValueZTarget = iX * 7f + iY * 7f;
                this.bodyParamValueXTarget = iX * 7f;
                this.bodyParamValueZTarget = iX * -3f;

                // Only a changed keep value restarts the timer. Repeat calls with the same value
                // swap the targets under the current t, so output jumps to the new blend. In
                // updateParamStyle_1, positive means ramp in, zero means no writes and negative
                // means ramp out.
                if (this.eyeKeepFocusMsec != (long)iKeepMotionMsec)
                {
                    this.eyeKeepFocusMsec = (long)iKeepMotionMsec;
                    this.stateStartTime = UtSystem.getUserTimeMSec();
                }
            }
        }

        #endregion

        #region Update Parameters

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParam(ALive2DModel model)
        {
            // Only the state machine is driven here: state 0 writes nothing, and the style methods
            // are never called from this method.
            switch (this.state)
            {
                case 1:
                    updateParamToTarget(model);
                    break;
                case 2:
                    updateParamToDefault(model);
                    break;
                case 3:
                    updateParamOnTargetWaiting(model);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParamToTarget(ALive2DModel model)
        {
            long num = UtSystem.getUserTimeMSec();
            // With a 500 ms motion, 250 ms after stateStartTime gives t = 0.5. A zero duration
            // with positive elapsed time gives infinity, which clamps to 1.
            float t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
            t = Mathf.Max(0f, Mathf.Min(1f, t));
            // The hold length is eyeKeepFocusMsec read as a duration. This frame still writes the
            // full target values before state 3 takes over.
            if (t == 1f && !this.isEyeTracking)
            {
                this.state = 3;
                this.waitEndTime = num + this.eyeKeepFocusMsec;
            }
            // Refreshed before blending so that skipped head or body channels pass the model's
            // present values through.
            updateDefaultState(model);

            float headX;
            float headY;
            float headZ;
            if (this.isSkipHead)
            {
                headX = this.headParamValueXDefault;
                headY = this.headParamValueYDefault;
                headZ = this.headParamValueZDefault;
            }
            else
            {
                headX = (1f - t) * this.headParamValueXStart + t * this.headParamValueXTarget;
                headY = (1f - t) * this.headParamValueYStart + t * this.headParamValueYTarget;
                headZ = (1f - t) * this.headParamValueZStart + t * this.headParamValueZTarget;
            }

            // The eye target is rotated by half the current head Z angle. At t = 1, target (1, 1)
            // gives head Z 14 and an angle of 45°, so the sine and cosine terms use 52°: eyes 0.79
            // and 0.62. Target (1, 0) with head Z 7 gives eyeX = sin(93.5°) = 0.998.
            float angle = Mathf.Atan2(this.eyeParamValueYTarget, this.eyeParamValueXTarget);
            float eyeX = (1f - t) * this.eyeParamValueXStart + t * this.eyeParamValueXTarget * Mathf.Sin(0.017453292f * (headZ / 2f + 90f) - angle) * Mathf.Sign(this.eyeParamValueXTarget);
            float eyeY = (1f - t) * this.eyeParamValueYStart + t * this.eyeParamValueYTarget * Mathf.Cos(0.017453292f * (headZ / 2f + 90f) - angle) * Mathf.Sign(this.eyeParamValueYTarget);

            float bodyX;
            float bodyZ;
            if (this.isSkipBody)
            {
                bodyX = this.bodyParamValueXDefault;
                bodyZ = this.bodyParamValueZDefault;
            }
            else
            {
                bodyX = (1f - t) * this.bodyParamValueXStart + t * this.bodyParamValueXTarget;
                bodyZ = (1f - t) * this.bodyParamValueZStart + t * this.bodyParamValueZTarget;
            }

            // The Last fields mirror exactly what was written so the next ramp or hold reuses it.
            model.setParamFloat(this.eyeID_X, eyeX);
            model.setParamFloat(this.eyeID_Y, eyeY);
            model.setParamFloat(this.headID_X, headX);
            model.setParamFloat(this.headID_Y, headY);
            model.setParamFloat(this.headID_Z, headZ);
            model.setParamFloat(this.bodyID_X, bodyX);
            model.setParamFloat(this.bodyID_Z, bodyZ);

            this.eyeParamValueXLast = eyeX;
            this.eyeParamValueYLast = eyeY;
            this.headParamValueXLast = headX;
            this.headParamValueYLast = headY;
            this.headParamValueZLast = headZ;
            this.bodyParamValueXLast = bodyX;
            this.bodyParamValueZLast = bodyZ;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParamToDefault(ALive2DModel model)
        {
            long num = UtSystem.getUserTimeMSec();
            float t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
            t = Mathf.Max(0f, Mathf.Min(1f, t));
            // Going idle still writes this frame; at t = 1 the blend equals the freshly read
            // defaults.
            if (t == 1f)
            {
                this.state = 0;
            }
            updateDefaultState(model);

            // Eyes have no skip flag and always blend from Start to the model's current values.
            float eyeX = (1f - t) * this.eyeParamValueXStart + t * this.eyeParamValueXDefault;
            float eyeY = (1f - t) * this.eyeParamValueYStart + t * this.eyeParamValueYDefault;

            float headX;
            float headY;
            float headZ;
            if (this.isSkipHead)
            {
                headX = this.headParamValueXDefault;
                headY = this.headParamValueYDefault;
                headZ = this.headParamValueZDefault;
            }
            else
            {
                headX = (1f - t) * this.headParamValueXStart + t * this.headParamValueXDefault;
                headY = (1f - t) * this.headParamValueYStart + t * this.headParamValueYDefault;
                headZ = (1f - t) * this.headParamValueZStart + t * this.headParamValueZDefault;
            }

            float bodyX;
            float bodyZ;
            if (this.isSkipBody)
            {
                bodyX = this.bodyParamValueXDefault;
                bodyZ = this.bodyParamValueZDefault;
            }
            else
            {
                bodyX = (1f - t) * this.bodyParamValueXStart + t * this.bodyParamValueXDefault;
                bodyZ = (1f - t) * this.bodyParamValueZStart + t * this.bodyParamValueZDefault;
            }

            model.setParamFloat(this.eyeID_X, eyeX);
            model.setParamFloat(this.eyeID_Y, eyeY);
            model.setParamFloat(this.headID_X, headX);
            model.setParamFloat(this.headID_Y, headY);
            model.setParamFloat(this.headID_Z, headZ);
            model.setParamFloat(this.bodyID_X, bodyX);
            model.setParamFloat(this.bodyID_Z, bodyZ);

            this.eyeParamValueXLast = eyeX;
            this.eyeParamValueYLast = eyeY;
            this.headParamValueXLast = headX;
            this.headParamValueYLast = headY;
            this.headParamValueZLast = headZ;
            this.bodyParamValueXLast = bodyX;
            this.bodyParamValueZLast = bodyZ;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParamOnTargetWaiting(ALive2DModel model)
        {
            long num = UtSystem.getUserTimeMSec();
            // Once the hold expires, later calls ramp back from the held values. This call still
            // writes them unchanged.
            if (num >= this.waitEndTime)
            {
                this.state = 2;
                this.stateStartTime = num;
                updateStartStateAsLast(model);
            }

            // Defaults are needed only when a skip flag makes them the written value.
            if (this.isSkipBody || this.isSkipHead)
            {
                updateDefaultState(model);
            }

            // Eyes always hold the last written values during the wait.
            model.setParamFloat(this.eyeID_X, this.eyeParamValueXLast);
            model.setParamFloat(this.eyeID_Y, this.eyeParamValueYLast);

            if (this.isSkipHead)
            {
                model.setParamFloat(this.headID_X, this.headParamValueXDefault);
                model.setParamFloat(this.headID_Y, this.headParamValueYDefault);
                model.setParamFloat(this.headID_Z, this.headParamValueZDefault);
            }
            else
            {
                model.setParamFloat(this.headID_X, this.headParamValueXLast);
                model.setParamFloat(this.headID_Y, this.headParamValueYLast);
                model.setParamFloat(this.headID_Z, this.headParamValueZLast);
            }

            if (this.isSkipBody)
            {
                model.setParamFloat(this.bodyID_X, this.bodyParamValueXDefault);
                model.setParamFloat(this.bodyID_Z, this.bodyParamValueZDefault);
            }
            else
            {
                model.setParamFloat(this.bodyID_X, this.bodyParamValueXLast);
                model.setParamFloat(this.bodyID_Z, this.bodyParamValueZLast);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParamStyle_0(ALive2DModel model)
        {
            long num = UtSystem.getUserTimeMSec();
            // Past the end time nothing is written, leaving the model's values untouched.
            if (this.eyeKeepFocusMsec - num <= 0L)
            {
                return;
            }
            updateDefaultState(model);

            float t = 0f;
            float eyeX;
            float eyeY;
            float headX;
            float headY;
            float headZ;
            float bodyX;
            float bodyZ;
            // The last eyeMotionMsec before the end is the ramp out from target to defaults. At
            // 11750, with end 12000 and motion 500, t = (11750 - 11500) / 500 = 0.5.
            if (num > this.eyeKeepFocusMsec - this.eyeMotionMsec)
            {
                t = (float)(num - (this.eyeKeepFocusMsec - this.eyeMotionMsec)) / (float)this.eyeMotionMsec;
                t = Mathf.Max(-1f, Mathf.Min(1f, t));
                eyeX = (1f - t) * this.eyeParamValueXTarget + t * this.eyeParamValueXDefault;
                eyeY = (1f - t) * this.eyeParamValueYTarget + t * this.eyeParamValueYDefault;
                headX = (1f - t) * this.headParamValueXTarget + t * this.headParamValueXDefault;
                headY = (1f - t) * this.headParamValueYTarget + t * this.headParamValueYDefault;
                headZ = (1f - t) * this.headParamValueZTarget + t * this.headParamValueZDefault;
                bodyX = (1f - t) * this.bodyParamValueXTarget + t * this.bodyParamValueXDefault;
                bodyZ = (1f - t) * this.bodyParamValueZTarget + t * this.bodyParamValueZDefault;
            }
            else if (this.isContinuous)
            {
                // Continuous ramp in from the previous motion's last output. Once t clamps at 1
                // the target is held until the ramp out begins.
                t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
                t = Mathf.Max(-1f, Mathf.Min(1f, t));
                eyeX = t * this.eyeParamValueXTarget + (1f - t) * this.eyeParamValueXStart;
                eyeY = t * this.eyeParamValueYTarget + (1f - t) * this.eyeParamValueYStart;
                headX = t * this.headParamValueXTarget + (1f - t) * this.headParamValueXStart;
                headY = t * this.headParamValueYTarget + (1f - t) * this.headParamValueYStart;
                headZ = t * this.headParamValueZTarget + (1f - t) * this.headParamValueZStart;
                bodyX = t * this.bodyParamValueXTarget + (1f - t) * this.bodyParamValueXStart;
                bodyZ = t * this.bodyParamValueZTarget + (1f - t) * this.bodyParamValueZStart;
            }
            else
            {
                // A fresh ramp in starts from the model's current values. Because those are
                // re-read every call, the blend start can shift while it runs.
                t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
                t = Mathf.Max(-1f, Mathf.Min(1f, t));
                eyeX = t * this.eyeParamValueXTarget + (1f - t) * this.eyeParamValueXDefault;
                eyeY = t * this.eyeParamValueYTarget + (1f - t) * this.eyeParamValueYDefault;
                headX = t * this.headParamValueXTarget + (1f - t) * this.headParamValueXDefault;
                headY = t * this.headParamValueYTarget + (1f - t) * this.headParamValueYDefault;
                headZ = t * this.headParamValueZTarget + (1f - t) * this.headParamValueZDefault;
                bodyX = t * this.bodyParamValueXTarget + (1f - t) * this.bodyParamValueXDefault;
                bodyZ = t * this.bodyParamValueZTarget + (1f - t) * this.bodyParamValueZDefault;
            }

            model.setParamFloat(this.eyeID_X, eyeX);
            model.setParamFloat(this.eyeID_Y, eyeY);
            model.setParamFloat(this.headID_X, headX);
            model.setParamFloat(this.headID_Y, headY);
            model.setParamFloat(this.headID_Z, headZ);
            model.setParamFloat(this.bodyID_X, bodyX);
            model.setParamFloat(this.bodyID_Z, bodyZ);

            this.eyeParamValueXLast = eyeX;
            this.eyeParamValueYLast = eyeY;
            this.headParamValueXLast = headX;
            this.headParamValueYLast = headY;
            this.headParamValueZLast = headZ;
            this.bodyParamValueXLast = bodyX;
            this.bodyParamValueZLast = bodyZ;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void updateParamStyle_1(ALive2DModel model)
        {
            // Zero keep value disables this style; nothing is read or written.
            if (this.eyeKeepFocusMsec == 0L)
            {
                return;
            }
            long num = UtSystem.getUserTimeMSec();
            updateDefaultState(model);

            float t = 0f;
            float eyeX;
            float eyeY;
            float headX;
            float headY;
            float headZ;
            float bodyX;
            float bodyZ;
            if (this.eyeKeepFocusMsec > 0L)
            {
                // Positive keep means ramp in. With motion 400, 100 ms after the timer start gives
                // t = 0.25, a quarter of the way from defaults to target, and the target is held
                // once t clamps at 1.
                t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
                t = Mathf.Max(-1f, Mathf.Min(1f, t));
                eyeX = t * this.eyeParamValueXTarget + (1f - t) * this.eyeParamValueXDefault;
                eyeY = t * this.eyeParamValueYTarget + (1f - t) * this.eyeParamValueYDefault;
                headX = t * this.headParamValueXTarget + (1f - t) * this.headParamValueXDefault;
                headY = t * this.headParamValueYTarget + (1f - t) * this.headParamValueYDefault;
                headZ = t * this.headParamValueZTarget + (1f - t) * this.headParamValueZDefault;
                bodyX = t * this.bodyParamValueXTarget + (1f - t) * this.bodyParamValueXDefault;
                bodyZ = t * this.bodyParamValueZTarget + (1f - t) * this.bodyParamValueZDefault;
            }
            else
            {
                // Negative keep means ramp out: the same t runs from target toward the model's
                // current values, which are held after t reaches 1.
                t = (float)(num - this.stateStartTime) / (float)this.eyeMotionMsec;
                t = Mathf.Max(-1f, Mathf.Min(1f, t));
                eyeX = (1f - t) * this.eyeParamValueXTarget + t * this.eyeParamValueXDefault;
                eyeY = (1f - t) * this.eyeParamValueYTarget + t * this.eyeParamValueYDefault;
                headX = (1f - t) * this.headParamValueXTarget + t * this.headParamValueXDefault;
                headY = (1f - t) * this.headParamValueYTarget + t * this.headParamValueYDefault;
                headZ = (1f - t) * this.headParamValueZTarget + t * this.headParamValueZDefault;
                bodyX = (1f - t) * this.bodyParamValueXTarget + t * this.bodyParamValueXDefault;
                bodyZ = (1f - t) * this.bodyParamValueZTarget + t * this.bodyParamValueZDefault;
            }

            model.setParamFloat(this.eyeID_X, eyeX);
            model.setParamFloat(this.eyeID_Y, eyeY);
            model.setParamFloat(this.headID_X, headX);
            model.setParamFloat(this.headID_Y, headY);
            model.setParamFloat(this.headID_Z, headZ);
            model.setParamFloat(this.bodyID_X, bodyX);
            model.setParamFloat(this.bodyID_Z, bodyZ);

            // Last is kept up to date here too, which lets a later style-0 call start a continuous
            // motion from this output.
            this.eyeParamValueXLast = eyeX;
            this.eyeParamValueYLast = eyeY;
            this.headParamValueXLast = headX;
            this.headParamValueYLast = headY;
            this.headParamValueZLast = headZ;
            this.bodyParamValueXLast = bodyX;
            this.bodyParamValueZLast = bodyZ;
        }

        #endregion
    }
}
