
/*
 * Declares the touch, sensor-area and expression enums and small private structs used by the
 * model, plus a Start coroutine that Unity runs once: for T2D models it requests preloading of ten
 * particle effects, then yields on the manager's preload wait.
 */
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;
using System.Collections;

public partial class L2DCharacterizedModel : MonoBehaviour
{
    public enum TouchType
    {
        None = 0,
        Touch,
        Tap,
        Brush,
        Total,
    }

    private struct STouchConfig
    {
        public TouchType type;

        public int areaId;

        public float addValue;
    }

    public enum SensorArea
    {
        None = -1,
        Head,
        Mouse,
        Face,
        Chest,
        Belly,
        Groin,
        Leg_R,
        Leg_L,
        Neck,
        Shoulder_R,
        Shoulder_L,
        UpperArm_R,
        UpperArm_L,
        LowerArm_R,
        LowerArm_L,
        Hand_R,
        Hand_L
    }

    private struct CacheValueInfo
    {
        public float currentTotal;

        public float timeStart;

        public float factor;
    }

    public enum T2DExpression
    {
        None = 0,
        Surprised,
        Scared,
        Question,
        Angry,
        Like,
        Happy,
        Shouganai,
        Sleepy,
        Irritated,
        LightBulb,
    }

    private IEnumerator Start()
    {
        // Non-T2D models end the coroutine at once and preload nothing.
        if (!mIsT2D)
            yield break;

        ushort[] EftID = new ushort[]
        {
            3001, 3002, 3003, 3004, 3005,
            3006, 3007, 3008, 3009, 3010,
        };

        for (int i = 0; i < EftID.Length; i++)
        {
			// Each ID is mapped to an effect name and its load is requested without waiting, so
			// all ten requests go out before the single yield below.
			MonoSingleton<MMS>.Inst.PreLoadParticleAsync(GFunction.GetEftName(EftID[i]));
        }
        yield return MonoSingleton<MMS>.Inst.WaitPreLoadAsync();
    }
}
