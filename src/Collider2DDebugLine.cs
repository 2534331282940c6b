/*
 * Draws the attached 2D collider's world-space bounding box in cyan every physics step, after
 * moving the object onto the layer named "Debug" on wake.
 */
using UnityEngine;

public class Collider2DDebugLine : MonoBehaviour {
    private void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("Debug");
    }

	void FixedUpdate () {
        // p1 and p2 are the two corners the bounds lack (top-left, bottom-right), so the lines
        // below trace all four edges plus the min-to-max diagonal.
        Vector2 p1 = new Vector2(GetComponent<Collider2D>().bounds.min.x, GetComponent<Collider2D>().bounds.max.y);
        Vector2 p2 = new Vector2(GetComponent<Collider2D>().bounds.max.x, GetComponent<Collider2D>().bounds.min.y);

        Debug.DrawLine(GetComponent<Collider2D>().bounds.min, GetComponent<Collider2D>().bounds.max, Color.cyan);

        Debug.DrawLine(GetComponent<Collider2D>().bounds.min, p1, Color.cyan);
        Debug.DrawLine(p1, GetComponent<Collider2D>().bounds.max, Color.cyan);

        Debug.DrawLine(GetComponent<Collider2D>().bounds.max, p2, Color.cyan);
        Debug.DrawLine(p2, GetComponent<Collider2D>().bounds.min, Color.cyan);
    }
}
