/*
 * Draws a jittering lightning line along a trail of the object's past positions. Varray starts
 * with every slot at the spawn position. Each time tcount passes time seconds, the history shifts
 * one slot and the current position enters at index 0. Every frame each stored point is then
 * pushed randomly sideways, most near the middle.
 */
using UnityEngine;

public class electric_trail : MonoBehaviour
{
	public Material mat;
	public int count;
	public Color ColorStart;
	public Color ColorEnd;
	public float startWidth;
	public float endWidth;
	public float rangeMin;
	public float rangeMax;
	public float time;
	
	LineRenderer lineRender;
	public float ratioMax;
	public float ratioMin;
	
	float tcount = 0;
	Vector3[] Varray;
	// Use this for initialization
	void Start ()
	{
		lineRender = (LineRenderer)gameObject.AddComponent (typeof(LineRenderer));
		lineRender.material = mat;
		lineRender.SetWidth (startWidth, endWidth);
		
		
		lineRender.SetColors (ColorStart, ColorEnd);
		lineRender.SetVertexCount (count);
		Varray = new Vector3[count];
		for (int i = 0; i < count; i++) {
			Varray [i] = transform.position;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		lineRender.SetVertexCount (count);
		Lightning ();
	
	}
	
	void  Lightning ()
	{
		// This is the direction from the oldest stored point to the object; it is used only for
		// the jitter angle.
		Vector3 V = (Varray [count - 1] - transform.position) / (float)(count - 1);
		if (tcount > time) {
			// The loop walks backward so each slot is copied onward before it is overwritten.
			for (int i = count-1; i >= 0; i--) {
				if (i != 0) {
					Varray [i] = Varray [i - 1];
				} else {
					Varray [i] = transform.position;
				}
			}
			tcount = 0;
		} else {
			tcount += Time.deltaTime;
		}
		Vector3 RandomOffset = Vector3.zero;
		float RangeR = 0;
		float baseOffset = 0;
		Vector3 p = Vector3.zero;
		int mid = count / 2;
		RandomOffset = Vector3.zero;
		for (int i = 0; i < count; i++) {
			p = Varray [i];
			if (count % 2 == 0) {
				// This is the tent weighting again: count 5 gives 0,1,2,1,0, so the first and last
				// stored points are drawn unmoved.
				RangeR = i - i / mid * ((i % mid + 1) * 2 - 1);
			} else {
				RangeR = i - i / (mid + 1) * ((i % (mid + 1) + 1) * 2);
			}
			baseOffset = Random.Range (-rangeMin, rangeMin) * RangeR;
			float angle = Mathf.Atan2 (V.y, V.x);
			
			RandomOffset = new Vector3 (Mathf.Cos (angle) * baseOffset, Mathf.Sin (angle) * baseOffset, 0);
			baseOffset = Random.Range (-rangeMax, rangeMax) * RangeR;
			RandomOffset += new Vector3 (Mathf.Sin (angle) * baseOffset, -Mathf.Cos (angle) * baseOffset, 0);
			
			p += RandomOffset;
			lineRender.SetPosition (i, p);
		}
	}
}
