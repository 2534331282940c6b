/*
 * Each frame while a positive close time is set, checks it with GFunction.ChkTimeOut, then shrinks
 * the object to zero scale over half a second and destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class Com_TalkObj : MonoBehaviour
{
    private float mCloseTime;

    private float mDTime;

    private void Update()
    {
        if (mCloseTime <= 0f)
        {
            return;
        }
        if (GFunction.ChkTimeOut(ref mDTime, Time.deltaTime, mCloseTime))
        {
            // Zeroing the close time makes Update return early from then on, so the shrink tween
            // starts only once.
            mCloseTime = 0f;
            base.transform.DOScale(Vector3.zero, 0.5f).OnComplete(DestroySelf);
        }
    }

    private void DestroySelf()
    {
        Object.Destroy(base.gameObject);
    }
}
