// Stand-in for UnityEngine's physics queries and colliders: rays and points tested against collider bounds;
// of the simulation only the trigger messages (no bodies move by physics).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			mDirection = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public Vector3 GetPoint(float distance) { return origin + mDirection * distance; }
	}

	public struct RaycastHit
	{
		private Transform mTransform;

		// A hit on an object without a collider, as the NGUI stand-in's UICamera records a touch.
		public RaycastHit(Transform transform, Vector3 point)
		{
			mTransform = transform;
			this.point = point;
		}

		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : mTransform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		// The built-in layers; the project's own layers take the free slots from 8 up as they are first named.
		private static readonly List<string> sNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int layer = sNames.IndexOf(layerName);
			if (layer < 0 && sNames.Count < 32) {
				sNames.Add(layerName);
				layer = sNames.Count - 1;
			}
			return layer;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = NameToLayer(name);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		private bool mIsTrigger;
		public bool isTrigger
		{
			get { return mIsTrigger; }
			set
			{
				mIsTrigger = value;
				if (value && !Physics.s_Triggers.Contains(this)) Physics.s_Triggers.Add(this);
			}
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Rotation is left out: the box is taken as axis-aligned.
		internal override Bounds WorldBounds()
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
				return new Bounds(transform.position, new Vector3(d, d, 0f));
			}
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		public override Bounds bounds
		{
			get
			{
				if (points.Length == 0)
					return base.bounds;
				Vector3 lo = transform.TransformPoint(points[0]), hi = lo;
				foreach (Vector2 p in points) {
					Vector3 w = transform.TransformPoint(p);
					lo = new Vector3(Mathf.Min(lo.x, w.x), Mathf.Min(lo.y, w.y), 0f);
					hi = new Vector3(Mathf.Max(hi.x, w.x), Mathf.Max(hi.y, w.y), 0f);
				}
				Bounds b = new Bounds();
				b.SetMinMax(lo, hi);
				return b;
			}
		}
	}

	public static class Physics
	{
		internal static readonly List<Collider> s_Triggers = new List<Collider>();
		static readonly HashSet<KeyValuePair<Collider, GameObject>> s_Touching = new HashSet<KeyValuePair<Collider, GameObject>>();

		// The physics step's trigger messages, once a frame after FixedUpdate: a trigger collider and
		// another collider of another hierarchy whose bounds come to overlap get OnTriggerEnter (each
		// with the other's collider), and OnTriggerExit when they part. The root of an instantiated
		// placeholder stands for its prefab, whose collider is taken as a point at its position.
		internal static void TriggerStep()
		{
			s_Triggers.RemoveAll(t => t.gameObject == null || t.gameObject.m_Destroyed || !t.isTrigger);
			if (s_Triggers.Count == 0 && s_Touching.Count == 0)
				return;
			HashSet<KeyValuePair<Collider, GameObject>> now = new HashSet<KeyValuePair<Collider, GameObject>>();
			foreach (Collider trigger in s_Triggers.ToArray()) {
				if (!trigger.enabled || !trigger.gameObject.activeInHierarchy)
					continue;
				Bounds box = trigger.WorldBounds();
				// A placeholder counts as a point only for a trigger whose scripts take the message
				// (a hit box), so that no other trigger grows colliders on the screens' placeholders.
				bool listens = false;
				foreach (MonoBehaviour b in trigger.gameObject.GetComponents<MonoBehaviour>())
					listens |= PlayerLoop.FindMethod(b.GetType(), "OnTriggerEnter", true) != null;
				foreach (GameObject go in GameObject.s_Scene.ToArray()) {
					if (go.m_Destroyed || !go.activeInHierarchy || SameHierarchy(go.transform, trigger.transform))
						continue;
					Collider[] colliders = go.GetComponents<Collider>();
					bool overlaps = false;
					foreach (Collider c in colliders)
						overlaps |= c.enabled && box.Intersects(c.WorldBounds());
					if (colliders.Length == 0 && listens && go.m_PrefabRoot && box.Intersects(new Bounds(go.transform.position, Vector3.zero))) {
						go.GetComponent<Collider>();   // the prefab's collider (a placeholder holds it once asked), a point
						overlaps = true;
					}
					if (!overlaps)
						continue;
					KeyValuePair<Collider, GameObject> pair = new KeyValuePair<Collider, GameObject>(trigger, go);
					now.Add(pair);
					if (s_Touching.Add(pair))
						Message(trigger, go, "OnTriggerEnter");
				}
			}
			foreach (KeyValuePair<Collider, GameObject> pair in new List<KeyValuePair<Collider, GameObject>>(s_Touching))
				if (!now.Contains(pair)) {
					s_Touching.Remove(pair);
					if (pair.Key.gameObject != null && !pair.Key.gameObject.m_Destroyed && !pair.Value.m_Destroyed)
						Message(pair.Key, pair.Value, "OnTriggerExit");
				}
		}

		static bool SameHierarchy(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.m_Parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.m_Parent) if (t == a) return true;
			return false;
		}

		// The message to the scripts of both objects, each given the other's collider.
		static void Message(Collider trigger, GameObject other, string name)
		{
			Collider otherCollider = other.GetComponent<Collider>();
			if (otherCollider == null)
				return;
			foreach (MonoBehaviour b in trigger.gameObject.GetComponents<MonoBehaviour>())
				PlayerLoop.Send(b, name, otherCollider);
			foreach (MonoBehaviour b in other.GetComponents<MonoBehaviour>())
				PlayerLoop.Send(b, name, trigger);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity);
		}

		// The nearest enabled collider of an active object whose bounds the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = (Collider)o;
				float distance;
				if (c.enabled && c.gameObject.layer != 2 && EnterDistance(c.WorldBounds(), ray, out distance) && distance <= best) {
					best = distance;
					hitInfo.collider = c;
					hitInfo.distance = distance;
					hitInfo.point = ray.GetPoint(distance);
				}
			}
			return hitInfo.collider != null;
		}

		// The slab test of a ray against a box.
		internal static bool EnterDistance(Bounds b, Ray ray, out float distance)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			distance = tMin;
			return tMin <= tMax;
		}
	}

	public static class Physics2D
	{
		// The enabled 2D colliders of active objects on the layers of layerMask whose bounds hold the point.
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D))) {
				Collider2D c = (Collider2D)o;
				Bounds b = c.bounds;
				if ((layerMask & (1 << c.gameObject.layer)) != 0
					&& point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y)
					found.Add(c);
			}
			return found.ToArray();
		}

		// The nearest 2D collider along the ray (layers other than Ignore Raycast).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.PositiveInfinity;
			Ray ray = new Ray(origin, direction);
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D))) {
				Collider2D c = (Collider2D)o;
				Bounds b = c.bounds;
				b.SetMinMax(new Vector3(b.min.x, b.min.y, -1f), new Vector3(b.max.x, b.max.y, 1f));
				float distance;
				if (c.gameObject.layer != 2 && Physics.EnterDistance(b, ray, out distance) && distance < best) {
					best = distance;
					hit.collider = c;
				}
			}
			return hit;
		}
	}
}
