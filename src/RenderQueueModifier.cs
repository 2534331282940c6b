/*
 * Each fixed step, sets the queue of every child renderer's material to the target widget's
 * draw-call queue plus m_type. This sorts the renderers relative to that widget.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
    public UIWidget m_target;
    public ERenderLayer m_type;

    Renderer[] _renderers;
    private int _lastQueue;

    void Start()
    {
        _renderers = GetComponentsInChildren<Renderer>();
    }

    void FixedUpdate()
    {
        if (m_target == null) return;

        int renderQueue;
        if (m_target.drawCall == null) return;

        renderQueue = m_target.drawCall.renderQueue;

        renderQueue += (int)m_type;
        // Skips when nothing changed, since writing renderer.material makes a per-renderer
        // material copy. For example, queue 3000 with m_type cast to 1 gives 3001.
        if (_lastQueue == renderQueue) return;

        _lastQueue = renderQueue;
        for (int i = 0; i < _renderers.Length; ++i)
        {
            Renderer renderer = _renderers[i];
            renderer.material.renderQueue = _lastQueue;
        }
    }

}
