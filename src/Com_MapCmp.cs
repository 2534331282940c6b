// 描述：地图组件
using UnityEngine;

public class Com_MapCmp : MonoBehaviour
{
    /// <summary>
    /// Both sizes are bytes, so each is capped at 255 cells.
    /// </summary>
    public byte mWidth = 64;           //宽度64格
    public byte mHeight = 64;          //高度64格
}
