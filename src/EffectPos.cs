/*
 * Plays one particle effect at a time as a child of this object, chosen by effect id, by preloaded
 * resource name or as a given object, and returns its length.
 */
using UnityEngine;

/// <summary>
/// 任意の位置にエフェクトを再生する
/// </summary>
public class EffectPos : MonoBehaviour {

    private GameObject mGobj;

	public EffectPos() {
	}

    float DoPlayEff(string effName) {
        Object obj = RMSPreLoadMgr.GetResObj(effName);

        if (obj != null) {
            return DoPlayEff(obj);
        }
        return 0f;
    }

    float DoPlayEff(Object effObj) {
        if (effObj != null) {
            // Any effect still shown is removed first, so a new effect replaces the old one.
            EndEff();

            this.mGobj = Instantiate(effObj) as GameObject;

            mGobj.AddComponent<EffectItem>().Init(true);

            mGobj.transform.parent = transform;
            mGobj.transform.localPosition = Vector3.zero;
            mGobj.transform.localEulerAngles = Vector3.zero;
            mGobj.transform.localScale = Vector3.one;

            ParticleSystem ps = mGobj.GetComponent<ParticleSystem>();
            if (ps != null) {
                // The returned length is the root ParticleSystem's duration. It is 0 when the root
                // has none or the effect was not found.
                return ps.duration;
            }
        }
        return 0f;
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public float PlayEff(int effId) {
        string effName = GFunction.GetParticleEffName(effId);

        return DoPlayEff(effName);
    }

    /// <summary>
    /// エフェクト再生　引数のGameObjectのエフェクトを表示
    /// </summary>

    public float PlayEff(Object effObj) {
        if (effObj != null) {
            return DoPlayEff(effObj);
        }
        return 0f;
    }

    public void EndEff()
    {
        if (mGobj != null)
        {
            // Destroyed immediately so IsEffPlaying reads false straight after this call.
            DestroyImmediate(mGobj);
        }
        mGobj = null;
    }

    public bool IsEffPlaying
    {
        get
        {
            return mGobj != null;
        }
    }
}
