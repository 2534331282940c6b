/*
 * Tags a Unity object with a sensor area index and its priority.
 */
using UnityEngine;
using DG.Tweening;

public class UI_SensorArea : MonoBehaviour
{
    //當前元件所代表的傳感器區域
    public ushort areaIdx;

    //當前區域優先度
    public int priority;
}
