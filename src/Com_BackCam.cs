/*
 * Destroys its own GameObject on wake when screen height divided by width equals 1.5.
 */
using UnityEngine;

// BackCamera Adjuster, to SpineCtrlScene.
public class Com_BackCam : MonoBehaviour {
    void Awake() {
        float WH = 1.5f;
        float HW = (float)Screen.height / (float)Screen.width;

        if (Mathf.Abs(HW - WH) <= float.Epsilon)
            Destroy(gameObject);
    }
}
