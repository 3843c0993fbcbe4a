// Stand-in for the Unity engine (UnityEngine): plain renderers, materials, shaders and textures.
// Nothing is drawn; every value set is kept so the game's code (and a test) can read it back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material mMaterial;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get; set; }

		/// <summary>The drawn shape in the object's own space (a unit quad unless set). bounds derives from it.</summary>
		public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		/// <summary>As in the engine, reading it gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				// A clone made by Instantiate still points at the original's copy: it gets its own.
				if (mMaterial == null || mMaterial.InstanceOwner != this)
				{
					mMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					mMaterial.InstanceOwner = this;
					sharedMaterial = mMaterial;
				}
				return mMaterial;
			}
			set { mMaterial = value; sharedMaterial = value; if (value != null) value.InstanceOwner = this; }
		}

		/// <summary>World-space box around localBounds as placed by the transform (position, rotation, scale).</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Vector3 c = local.center, e = local.extents;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }

		internal Renderer InstanceOwner;

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			foreach (var kv in source.mFloats) mFloats[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public void SetFloat(string name, float value) { mFloats[name] = value; }
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		/// <summary>Global textures set by SetGlobalTexture, by property name.</summary>
		public static readonly Dictionary<string, Texture> GlobalTextures = new Dictionary<string, Texture>();

		private Shader() { }

		/// <summary>Every shader name is known: the same name gives the same Shader.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!sShaders.TryGetValue(name, out shader)) sShaders[name] = shader = new Shader();
			return shader;
		}

		public static void SetGlobalTexture(string propertyName, Texture texture) { GlobalTextures[propertyName] = texture; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum RenderTextureFormat { ARGB32 = 0 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Frees the texture's pixels; there are none here.</summary>
		public void Release() { }
	}
}
