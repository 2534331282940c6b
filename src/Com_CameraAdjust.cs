/*
 * Shrinks the camera's viewport to a centred band with a 1.78 height-to-width ratio, leaving bars
 * on the long side, and then removes only this component.
 */
using UnityEngine;

public class Com_CameraAdjust : MonoBehaviour {
    void Start() {
        // use fix aspect Layout Scale.
        float AdjustWH = 1.78f; // 9:16 == 1.78
        float HW = (float)Screen.height / (float)Screen.width;

        float H_PosVal = 0f, V_PosVal = 0f;
        float H_Val = 1.0f, V_Val = 1.0f;

        // A 1080x2400 screen gives HW 2.222, so V_Val is about 0.801 and V_PosVal about 0.0995.
        if (HW > AdjustWH) {
            V_Val = AdjustWH / HW;
            V_PosVal = (1.0f - V_Val) / 2f;
        }
        if (AdjustWH > HW) {
            H_Val = HW / AdjustWH;
            H_PosVal = (1.0f - H_Val) / 2f;
        }

        Camera sceneCamera = gameObject.GetComponent<Camera>();
        sceneCamera.rect = new Rect(H_PosVal, V_PosVal, H_Val, V_Val);

        Destroy(this);
    }
}
