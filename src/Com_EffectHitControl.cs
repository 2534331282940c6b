/*
 * Each time the object is enabled, turns its BoxCollider off and turns it back on after delay
 * seconds.
 */
using UnityEngine;

public class Com_EffectHitControl : MonoBehaviour {
    public float delay;

    private void OnEnable() {
        var collider = GetComponent<BoxCollider>();
        if (collider != null) {
            collider.enabled = false;
            Invoke("ColliderOn", delay);
        }
    }

    private void ColliderOn() {
        var collider = GetComponent<BoxCollider>();
        if (collider != null)
            collider.enabled = true;
    }
}
