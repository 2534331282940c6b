/*
 * Holds a public AnimationCurve array, editable in the inspector, with no logic.
 */
using UnityEngine;

public class Com_HotTweenCurve : MonoBehaviour {
    public AnimationCurve[] mTweenEaseCurveAy;
}
