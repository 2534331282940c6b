/*
 * Counts an integer from startNum to endNum over roughly totalTime, passing each value reached to
 * objAction. The minus methods count down and the plus methods count up. Each method is an
 * iterator for a Unity coroutine, so its body, including startedAction, starts only on the first
 * step after StartCoroutine. The same-speed variants jump by a fixed step with a fixed wait. The
 * three-speed and S-curve variants move by one each step, grow the wait as they go and batch short
 * waits; finishedAction runs after the last value.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectAscOrDes : MonoBehaviour {
    /// <summary>
    /// Shortest wait ever yielded. In the stepped variants, delays below this build up, and several
    /// values are passed within one frame until their sum reaches it.
    /// </summary>
    private const float ACTION_MIN_TIME = 0.02f;

    /// <summary>
    /// 速度为0时操作
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 结束数字
    /// <param name="totalTime"></param> 总计时间
    /// <param name="objAction"></param> 动作
    /// <returns></returns>
	public static IEnumerator minusActionSameSpeed(int startNum, int endNum, float totalTime, Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();
        int allNum = startNum - endNum; //总共是数字变化,用来后面算出最大次数

        // Mathf.Max(1, …) keeps a zero span from dividing by zero.
        float deltime = Mathf.Max(ACTION_MIN_TIME, totalTime / Mathf.Max(1, allNum));//每次调用间隔时间

        // Step size that makes the waits fit totalTime: for 100 to 0 over 1 s, deltime = max(0.02,
        // 0.01) = 0.02, totalTime/deltime = 50, so interval = ceil(100/50) = 2.
        int interval = Mathf.CeilToInt(allNum / (totalTime / deltime));//每次间隔数

        int currentNumber = startNum;

        // Loops one step past endNum so the last value is clamped to endNum even when the step
        // skips it: 100 to 1 with interval 2 ends at 0, which is passed as 1. With equal numbers
        // and a positive totalTime, interval is 0 and no value is passed.
        while (currentNumber > (endNum - interval))
        {
            objAction(Mathf.Max(currentNumber, endNum));
            yield return new WaitForSeconds(deltime);
            currentNumber -= interval;
        }
        if (finishedAction != null) finishedAction();
    }
    private const int FAST_TO_MIDDLE = 2;//三种速度倍数
    private const int MIDDLE_TO_SLOW = 2;
    /// <summary>
    /// Phase limits on the step count: fast up to 4/7 of the span, middle up to 6/7 (the 0.8571429
    /// literal), slow after that; FAST_TO_MIDDLE and MIDDLE_TO_SLOW give per-step weights 1, 2 and
    /// 4.
    /// </summary>
    private const float FAST_RANGE = 0.5714286f;//三种速度时间占比
    private const float MIDDLE_RANGE =0.2857143f;

    /// <summary>
    /// 三种速度,依次递减
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 结束数字
    /// <param name="totalTime"></param> 总计时间
    /// <param name="objAction"></param> 动作
    /// <returns></returns>
	public static IEnumerator minusActionThreeSpeed(int startNum, int endNum, float totalTime,Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();

        int allNum = startNum - endNum; //总共是数字变化,用来后面算出最大次数

        // The weighted phases sum to 4/7·1 + 2/7·2 + 1/7·4 = 12/7 ≈ 1.7142856, so the total wait
        // lands near totalTime. For a span of 7 over 1.2 s the base delay is 0.1: steps 0–4 add
        // 0.1, 5–6 add 0.2 and 7 adds 0.4, for 1.3 s in all.
        float deltimePlus = totalTime / (1.7142856f * Mathf.Max(1, allNum));//每次调用增加间隔时间

        float middleTimePlus = deltimePlus * FAST_TO_MIDDLE;

        float lastTimePlus = middleTimePlus * MIDDLE_TO_SLOW;//最后变慢时间间隔

        float deltime = 0;   //每次延时时间 //间隔时间

        int currentNumber = 0;

        // Inclusive bounds pass allNum + 1 values, from startNum before any wait through endNum.
        while (currentNumber <= allNum)
        {
            objAction(Mathf.Max(startNum - currentNumber, endNum));
            //高速阶段
            if (currentNumber <= (allNum * FAST_RANGE))
            {
                deltime += deltimePlus;
            }//中速阶段
            else if (currentNumber <= (allNum * 0.8571429f))
            {
                deltime += middleTimePlus;
            }//低速阶段
            else
            {
                deltime += lastTimePlus;
            }

            // Short delays are not waited alone; they add up until the sum reaches
            // ACTION_MIN_TIME, and then the whole sum is waited and reset.
            if (deltime >= ACTION_MIN_TIME)
            {
                yield return new WaitForSeconds(deltime);
                deltime = 0;
            }
            currentNumber++;
        }
        if (finishedAction != null) finishedAction();
    }
    /// <summary>
    /// 平滑(ease-inout)过度
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 结束数字
    /// <param name="totalTime"></param> 总计时间
    /// <param name="objAction"></param> 动作
    /// <returns></returns>

    public static IEnumerator minusActionSCurveSpeed(int startNum, int endNum, float totalTime,Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();

        int allNum = startNum - endNum; //总共是数字变化,用来后面算出最大次数

        float speed = totalTime/(5*(allNum/2f+1));

        float deltime = 0;//间隔时间

        int currentNumber = 0;

        while (currentNumber <= allNum)
        {//加速阶段
            // allNum / 2 is integer division. Past that midpoint, the delay climbs from 2.5·speed
            // toward 4·speed and halves the remaining gap each step.
            if (currentNumber > allNum / 2)
            {
                deltime += Mathf.Lerp((speed + speed * 2 * 2) / 2f, speed * 2 * 2, 1 - Mathf.Pow(0.5f, (currentNumber - allNum / 2)));
            }//减速阶段
            else
            {
                // Before the midpoint, the delay climbs from near speed to exactly 2.5·speed at
                // the midpoint, so delays grow across the whole run. With a span of 4 over 1.5 s,
                // speed = 0.1 and the delays are 0.1375, 0.175, 0.25, 0.325 and 0.3625, 1.25 s in
                // all.
                deltime += Mathf.Lerp(speed, (speed + speed * 2 * 2) / 2f, Mathf.Pow(0.5f, (allNum / 2 - currentNumber)));
            }
            objAction(Mathf.Max(startNum-currentNumber,endNum));
            if (deltime >= ACTION_MIN_TIME)
            {
                yield return new WaitForSeconds(deltime);
                deltime = 0;
            }
            currentNumber++;
        }
        if (finishedAction != null) finishedAction();
    }
    /// <summary>
    /// plus速度为0时操作
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 目标数字
    /// <param name="totalTime"></param> 总计时间
    /// <returns></returns>

    public static IEnumerator plusActionSameSpeed(int startNum, int endNum, float totalTime, Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();

        int allNum = endNum - startNum; //增加总数字

        float deltime = Mathf.Max(ACTION_MIN_TIME, totalTime / Mathf.Max(1, allNum));//每次调用增加间隔时间

        // Same step sizing as minusActionSameSpeed; Mathf.Min below clamps any overshoot to
        // endNum.
        int interval= Mathf.CeilToInt(allNum / (totalTime / deltime));

        int currentNumber = startNum;

        // Going from 0 to 100 in steps of 2 passes 51 values, the last being 100; the loop stops
        // at 102.
        while (currentNumber < (endNum + interval))
        {
            objAction(Mathf.Min(currentNumber,endNum));
            yield return new WaitForSeconds(deltime);
            currentNumber+=interval;
        }
        if (finishedAction != null) finishedAction();  
    }

    /// <summary>
    /// plus速度有变化。
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 目标数字
    /// <param name="totalTime"></param> 总计时间
    /// <returns></returns>

    public static IEnumerator plusActionThreeSpeed(int startNum, int endNum, float totalTime,Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();

        int allNum = endNum - startNum; //增加总计数字

        // Same 12/7 phase weighting as minusActionThreeSpeed, with nowNumber counting up from
        // startNum.
        float deltimePlus = totalTime / (1.7142856f * Mathf.Max(1, allNum));//每次调用增加间隔时间

        float middleTimePlus = deltimePlus * FAST_TO_MIDDLE;//增量

        float lastTimePlus = middleTimePlus * MIDDLE_TO_SLOW;

        float deltime = 0;             //每次延时时间 //间隔时间

        int nowNumber = 0;

        while (nowNumber <= allNum)
        {
            objAction(Mathf.Min(startNum + nowNumber, endNum));
            //高速阶段
            if (nowNumber <= (allNum * FAST_RANGE))
            {
                deltime += deltimePlus;
            }//中速阶段
            else if (nowNumber <= (allNum * 0.8571429f))
            {
                deltime += middleTimePlus;
            }//低速阶段
            else
            {
                deltime += lastTimePlus;
            }

            if (deltime >= ACTION_MIN_TIME)
            {
                yield return new WaitForSeconds(deltime);
                deltime = 0;
            }
            nowNumber++;
        }
        if (finishedAction != null) finishedAction();
    }
    /// <summary>
    /// plus速度有变化。
    /// </summary>
    /// <param name="startNum"></param> 开始数字
    /// <param name="endNum"></param> 目标数字
    /// <param name="totalTime"></param> 总计时间
    /// <returns></returns>

    public static IEnumerator plusActionSCurveSpeed(int startNum, int endNum, float totalTime, Action<int> objAction, Action finishedAction = null, Action startedAction = null)
    {
        if (startedAction != null) startedAction();

        int allNum = endNum - startNum; //增加总计数字

        // Same S-curve as minusActionSCurveSpeed: TimeGrowthPlus is the 4× ceiling, and the
        // midpoint delay is the average of the two.
        float timeGrowth = totalTime / (5 * (allNum / 2f + 1));//时间增量

        float TimeGrowthPlus = timeGrowth * 2 * 2;

        float deltime = 0;             //每次延时时间 //间隔时间

        int nowNumber = 0;

        while (nowNumber <= allNum)
        {
            //加速阶段
            if (nowNumber > (allNum / 2))
            {
                deltime += Mathf.Lerp((timeGrowth + TimeGrowthPlus) / 2f, TimeGrowthPlus, 1 - Mathf.Pow(0.5f, (nowNumber-(allNum / 2))));
            }//减速阶段
            else
            {
                deltime += Mathf.Lerp(timeGrowth, (timeGrowth + TimeGrowthPlus) / 2f, Mathf.Pow(0.5f, ( (allNum / 2) - nowNumber )));
            }
            objAction(Mathf.Min((startNum + nowNumber),endNum));
            if (deltime >= ACTION_MIN_TIME)
            {
                yield return new WaitForSeconds(deltime);
                deltime = 0;
            }
            nowNumber++;
        }
        if (finishedAction != null) finishedAction();
    }
}
