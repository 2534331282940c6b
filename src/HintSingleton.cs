/*
 * Places a hint window next to the mouse cursor each time it is shown. OnShow hands the root
 * object to ReSetPositision. That method takes the hint's size from a child BoxCollider and shifts
 * the cursor point by half that size in viewport space, so the hint stays inside the screen. It
 * then converts the point to world space through the scene object named Camera.
 */
using UnityEngine;

// <summary>
// 简单的Hint单例
// </summary>
public class HintSingleton<T> : UISingleton<T> where T : HintSingleton<T>
{
    protected override void OnShow(bool isShow)
    {
        base.OnShow(isShow);

        if (isShow)
        {
            ReSetPositision(gameObject);
        }
    }
    /// <summary>
    /// 重新设置Hint位置
    /// </summary>
    /// <param name="UIGameObject">Hint根对象体</param>
    public void ReSetPositision(GameObject UIGameObject)
    {
        GameObject UIForm = UIGameObject;
        Vector3 UISizeSCS = Vector3.zero;
        Vector3 CursorPositionWCS;
        //取得光标在屏幕空间的像素坐标
        CursorPositionWCS = Input.mousePosition;
        // The camera is looked up by name on every call, so the scene needs an object named
        // exactly Camera.
        Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
        //得到UI屏幕空间尺寸
        GameObject hoverHeroNameLabelObj = GameObjectUtil.FindBoxInChildGameObjectByName(UIForm);
        UISizeSCS = hoverHeroNameLabelObj.gameObject.GetComponent<BoxCollider>().size;
        // A zero collider size leaves the hint where it was.
        if (UISizeSCS == Vector3.zero)
            return;
        if (camera != null)
        {
            //转换到相机视口坐标
            CursorPositionWCS.x = Mathf.Clamp01(CursorPositionWCS.x / Screen.width);
            CursorPositionWCS.y = Mathf.Clamp01(CursorPositionWCS.y / Screen.height);
            //使CursorPositionWCS在水平方向不出界
            if (CursorPositionWCS.x + UISizeSCS.x / Screen.width <= 1.0f)
                CursorPositionWCS.x += UISizeSCS.x / (2 * Screen.width);
            else
                CursorPositionWCS.x -= UISizeSCS.x / (2 * Screen.width);
            //使CursorPositionWCS在垂直方向不出界
            if (CursorPositionWCS.y + UISizeSCS.y / Screen.height > 1.0f)
                CursorPositionWCS.y -= UISizeSCS.y / (2 * Screen.height);
            else
                CursorPositionWCS.y += UISizeSCS.y / (2 * Screen.height);
            UIForm.transform.position = camera.ViewportToWorldPoint(CursorPositionWCS);
            //本地坐标取整
            CursorPositionWCS = UIForm.transform.localPosition;
            // Rounding keeps the hint on whole-unit local coordinates after the viewport mapping.
            CursorPositionWCS.x = Mathf.Round(CursorPositionWCS.x);
            CursorPositionWCS.y = Mathf.Round(CursorPositionWCS.y);
            UIForm.transform.localPosition = CursorPositionWCS;
        }
        else
        {
            DLog.Log(this, "未找到摄像机!");
        }
    }
}
