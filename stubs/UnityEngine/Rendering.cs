// Stand-in for UnityEngine's camera and renderers: state holders and a plain orthographic camera mapping.

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Material source)
		{
			if (source != null) {
				mainTexture = source.mainTexture;
				renderQueue = source.renderQueue;
				color = source.color;
				name = source.name;
			}
		}

		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		private Material mSharedMaterial;
		private Material mMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			// With no material assigned, this stub makes and keeps a blank material, where Unity
			// returns null.
			get { return mSharedMaterial ?? (mSharedMaterial = new Material((Material)null)); }
			set { mSharedMaterial = value; mMaterial = null; }
		}

		// The first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (mMaterial == null) {
					mMaterial = new Material(sharedMaterial);
					mSharedMaterial = mMaterial;
				}
				return mMaterial;
			}
			set { mSharedMaterial = value; mMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Colors, widths and positions are only stored here and nothing is drawn, unlike Unity's line
	/// renderer.
	/// </summary>
	public sealed class LineRenderer : Renderer
	{
		private Vector3[] mPositions = new Vector3[0];
		private Color mStartColor = Color.white, mEndColor = Color.white;
		private float mStartWidth = 1f, mEndWidth = 1f;

		public void SetColors(Color start, Color end) { mStartColor = start; mEndColor = end; }

		public void SetWidth(float start, float end) { mStartWidth = start; mEndWidth = end; }

		public void SetVertexCount(int count) { System.Array.Resize(ref mPositions, count); }

		public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
	}

	// Always orthographic: orthographicSize is half the view's height in world units, centred on the camera.
	public sealed class Camera : Behaviour
	{
		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).CompareTag("MainCamera"))
						return (Camera)o;
				return null;
			}
		}

		private float HalfWidth { get { return orthographicSize * Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * HalfWidth, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * HalfWidth) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = Screen.width * rect.x, y = Screen.height * rect.y, w = Screen.width * rect.width, h = Screen.height * rect.height;
			return ViewportToWorldPoint(new Vector3((position.x - x) / w, (position.y - y) / h, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(Screen.width * (rect.x + v.x * rect.width), Screen.height * (rect.y + v.y * rect.height), v.z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}
	}
}
