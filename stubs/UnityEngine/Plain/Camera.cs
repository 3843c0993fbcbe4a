// Stand-in for the Unity engine (UnityEngine): a plain camera. Nothing is rendered; the
// conversions between screen, viewport and world points are computed for real (orthographic by
// default, as for this 2D game; perspective from fieldOfView when orthographic is false).
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		private float mAspect = -1f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public float aspect
		{
			get { return mAspect > 0f ? mAspect : pixelWidth / (float)pixelHeight; }
			set { mAspect = value; }
		}

		// Half the view's height at distance z from the camera.
		private float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Quaternion rot = transform.rotation;
			return transform.position
				+ rot * Vector3.right * ((v.x - 0.5f) * 2f * h * aspect)
				+ rot * Vector3.up * ((v.y - 0.5f) * 2f * h)
				+ rot * Vector3.forward * v.z;
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.rotation * Vector3.forward);
			return new Ray(transform.position, (ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position).normalized);
		}

		/// <summary>Copies the other camera's settings and its placement, as the engine does.</summary>
		public void CopyFrom(Camera other)
		{
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			backgroundColor = other.backgroundColor;
			clearFlags = other.clearFlags;
			targetTexture = other.targetTexture;
			mAspect = other.mAspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public void Render() { }

		public void RenderWithShader(Shader shader, string replacementTag) { }
	}
}
