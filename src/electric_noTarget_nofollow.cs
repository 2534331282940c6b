/*
 * Draws a jagged lightning line from the object toward a point jittered around it. Start adds and
 * sets up a LineRenderer and picks a first target. Each Update draws the bolt with Lightning, then
 * picks a new target, so every frame draws to the target chosen the frame before. The line has
 * count evenly spaced points.
 */
using UnityEngine;

public class electric_noTarget_nofollow : MonoBehaviour
{
	public Material mat;
	public int count;
	public Color ColorStart;
	public Color ColorEnd;
	public float startWidth;
	public float endWidth;
	public float rangeMin;
	public float rangeMax;
	public float speed;
	
	LineRenderer lineRender;
	public float ratioMax;
	public float ratioMin;
	
	Vector3 target ;
	float nextTime = 0;
	// Use this for initialization
	void Start ()
	{
		lineRender = (LineRenderer)gameObject.AddComponent (typeof(LineRenderer));
		lineRender.material = mat;
		lineRender.SetWidth (startWidth, endWidth);
		// The target sits below the object on each axis by a random distance between ratioMin and
		// ratioMax.
		target.Set (transform.position.x - Random.Range (ratioMin, ratioMax), transform.position.y - Random.Range (ratioMin, ratioMax), transform.position.z - Random.Range (ratioMin, ratioMax));
		lineRender.SetColors (ColorStart, ColorEnd);
		lineRender.SetVertexCount (count);
	}
	
	// Update is called once per frame
	void Update ()
	{
		nextTime += Time.deltaTime;
		lineRender.SetVertexCount (count);
		Lightning ();
		TargetPosSet ();
	}
	
	void TargetPosSet ()
	{
		target.Set (transform.position.x - Random.Range (ratioMin, ratioMax), transform.position.y - Random.Range (ratioMin, ratioMax), transform.position.z - Random.Range (ratioMin, ratioMax));
	}
	
	void  Lightning ()
	{
		// This is the step between neighbouring points; the division by count - 1 needs count of
		// at least 2.
		Vector3 V = (target - transform.position) / (float)(count - 1);
		Vector3 RandomOffset = Vector3.zero;
		float RangeR = 0;
		float baseOffset = 0;
		Vector3 p = Vector3.zero;
		int mid = count / 2;
		RandomOffset = Vector3.zero;
		for (int i = 0; i < count; i++) {
			// RangeR forms a tent that is zero at both ends, so the end points get no jitter. For
			// example, count 6 (mid 3) gives 0,1,2,2,1,0 and count 5 (mid 2) gives 0,1,2,1,0.
			if (count % 2 == 0) {
				RangeR = i - i / mid * ((i % mid + 1) * 2 - 1);
			} else {
				RangeR = i - i / (mid + 1) * ((i % (mid + 1) + 1) * 2);
			}
			baseOffset = Random.Range (-rangeMin, rangeMin) * RangeR;
			float angle = Mathf.Atan2 (V.y, V.x);
			
			// Jitter along the line's x/y direction, scaled by rangeMin, is added to jitter
			// perpendicular to it, scaled by rangeMax; z is always 0.
			RandomOffset = new Vector3 (Mathf.Cos (angle) * baseOffset, Mathf.Sin (angle) * baseOffset, 0);
			baseOffset = Random.Range (-rangeMax, rangeMax) * RangeR;
			RandomOffset += new Vector3 (Mathf.Sin (angle) * baseOffset, -Mathf.Cos (angle) * baseOffset, 0);
			
			p = transform.position + RandomOffset + V * (float)i;
			lineRender.SetPosition (i, p);
		}
	}
}
