/*
 * Sets the render queue of this object's renderer, found directly or through its ParticleSystem,
 * and also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Com_SetParticleRenderQueue : MonoBehaviour
{
    public int renderQueue;
    Material mMat;
    void Start()
    {
        Renderer mRenderer = GetComponent<Renderer>();
        if (mRenderer == null)
        {
            ParticleSystem mParent = GetComponent<ParticleSystem>();
            if(mParent != null)
                mRenderer = mParent.GetComponent<Renderer>();
        }
        if (mRenderer != null)
        {
            // Copying the shared material changes only this renderer's draw order. The copy is
            // owned here and destroyed in OnDestroy.
            mMat = new Material(mRenderer.sharedMaterial);
            mMat.renderQueue = renderQueue;
            mRenderer.material = mMat;
        }
    }
    void OnDestroy()
    {
        if (mMat != null)
            Destroy(mMat);
    }
}
