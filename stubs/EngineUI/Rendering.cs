// Stand-in for Unity's rendering components (Camera, Canvas, CanvasGroup, SpriteRenderer, Sprite,
// Material, ParticleSystem): not the engine; only the members the game's scripts call. Rendering is not rebuilt:
// they hold their values and draw nothing. A camera maps between screen and world like an orthographic Unity
// camera, and Render clears its target texture to its background colour (sprites are not drawn).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
		// Unity's default background colour.
		[SerializeField] Color m_BackGroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] RenderTexture m_TargetTexture;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in StandIn.Host.AllObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		/// <summary>Half the height of the view in world units.</summary>
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

		/// <summary>Where on the screen (or target texture) the camera draws, from 0 to 1.</summary>
		public Rect rect { get => m_NormalizedViewPortRect; set => m_NormalizedViewPortRect = value; }

		public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

		/// <summary>The viewport in pixels of the target texture, or of the screen when there is none.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				Rect r = m_NormalizedViewPortRect;
				float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y);
				float x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		/// <summary>Width over height of the viewport.</summary>
		float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0 ? p.width / p.height : 1f;
			}
		}

		/// <summary>
		/// A screen point (pixels, z the distance in front of the camera) to world space. For example, an
		/// orthographic camera of size 5 at the origin on a 1080x1920 screen maps the screen centre to (0, 0) and
		/// the top edge to y = 5.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float vx = p.width > 0 ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float vy = p.height > 0 ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			var local = new Vector3(vx * m_OrthographicSize * aspect, vy * m_OrthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>The ray under a screen point, for RectTransformUtility.</summary>
		internal bool ScreenRay(Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
		{
			origin = ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			direction = transform.rotation * Vector3.forward;
			return pixelRect.width > 0 && pixelRect.height > 0;
		}

		/// <summary>A world point to screen pixels, the inverse of ScreenToWorldPoint (for the host's clicks).</summary>
		internal Vector2 WorldToScreen(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float halfHeight = m_OrthographicSize != 0f ? m_OrthographicSize : 1f;
			Rect p = pixelRect;
			float vx = local.x / (halfHeight * aspect), vy = local.y / halfHeight;
			return new Vector2(p.x + (vx + 1f) * 0.5f * p.width, p.y + (vy + 1f) * 0.5f * p.height);
		}

		/// <summary>Draws nothing: clears the viewport of the target texture to the background colour.</summary>
		public void Render()
		{
			if (m_TargetTexture != null)
				m_TargetTexture.Fill(pixelRect, m_BackGroundColor);
		}
	}

	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_Camera;

		/// <summary>The camera of a screen-space-camera canvas; null for a screen overlay.</summary>
		public Camera worldCamera { get => m_Camera; set => m_Camera = value; }

		/// <summary>The canvas area in pixels: its camera's viewport, or the whole screen.</summary>
		public Rect pixelRect => m_Camera != null ? m_Camera.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);

		/// <summary>Nothing is laid out, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;

		public float alpha { get => m_Alpha; set => m_Alpha = value; }
		/// <summary>False turns off the Selectables below it.</summary>
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class SpriteRenderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	/// <summary>Art is a blank placeholder: a sprite is only a named object.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		/// <summary>Nothing is drawn, so the value is not kept.</summary>
		public void SetFloat(string name, float value) { }
	}

	public class ParticleSystem : Component
	{
		/// <summary>No particles are simulated.</summary>
		public void Play() { }
	}
}
