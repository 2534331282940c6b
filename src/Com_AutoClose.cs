/*
 * Counts CloseTime down each frame and, once it reaches zero, hides this object through
 * UI_Battle.Inst.SwiObject and stops counting. Set_CloseTime restarts the countdown, and
 * Set_CancelCloseTime stops it without hiding.
 */
using UnityEngine;
using DG.Tweening;
using System.Xml.Serialization;


public class Com_AutoClose : MonoBehaviour {

    /// <summary>
    /// Starts false, so with CloseTime left at zero the object hides on the first frame.
    /// </summary>
    bool  CloseSwith;
    public float CloseTime;
	void  Update () 
    {
        if (CloseSwith == true)
            return;
        if(CloseTime>0)
            CloseTime -= Time.deltaTime;
        else
        {
            // Set before hiding so the hide runs only once per countdown.
            CloseSwith = true;
            UI_Battle.Inst.SwiObject(false, this.gameObject);
        }
	}
    /// <summary>
    /// 设置关闭时间
    /// </summary>
    /// <param name="Time"></param>
    public void  Set_CloseTime(float Time)
    {
        CloseTime = Time;
        CloseSwith = false;
    }
    /// <summary>
    /// 取消关闭时间
    /// </summary>
    public void  Set_CancelCloseTime()
    {
        CloseSwith = true;
    }
}
