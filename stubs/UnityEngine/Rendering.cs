// Stand-in for UnityEngine (Unity 4): renderers, meshes, materials, cameras, particles and resources; state only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;

		// The renderer's own copy of its material, made on first use as Unity does.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material(Shader.Find("Diffuse")) : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					instanced = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool instanced;

		public Mesh mesh
		{
			get
			{
				if (!instanced && sharedMesh != null) sharedMesh = (Mesh)sharedMesh.CloneAsset();
				instanced = true;
				return sharedMesh;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];

		public Bounds bounds;

		// Setting the vertices recomputes the bounds.
		public Vector3[] vertices
		{
			get { return (Vector3[])mVertices.Clone(); }
			set
			{
				mVertices = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(mVertices[0], Vector3.zero);
			foreach (Vector3 v in mVertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		// Every shader name is known: the same Shader object for the same name.
		public static Shader Find(string name)
		{
			// Unlike Unity, where Find gives null for a shader it cannot locate, this stub makes
			// and caches a Shader for any name, so a misspelled name still yields a non-null
			// shader.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		internal static readonly List<Material> all = new List<Material>();

		Shader mShader;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			mShader = shader;
			all.Add(this);
		}

		public Material(Material source)
		{
			name = source.name;
			mShader = source.mShader;
			CopyProperties(source);
			all.Add(this);
		}

		void CopyProperties(Material s)
		{
			floats = new Dictionary<string, float>(s.floats);
			vectors = new Dictionary<string, Vector4>(s.vectors);

			offsets = new Dictionary<string, Vector2>(s.offsets);
			scales = new Dictionary<string, Vector2>(s.scales);
		}

		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.CopyProperties(this);
			all.Add(m);
			return m;
		}

		public Shader shader { get { return mShader ?? (mShader = Shader.Find("Diffuse")); } }

		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
	}

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();

		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		public Camera() { all.Add(this); }

		// The first active, enabled camera tagged MainCamera.
		public static Camera main { get { return all.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }

		/// <summary>
		/// Always the screen's width over height and read-only here, while Unity's Camera.aspect
		/// can also be assigned.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			float v = camera.fieldOfView * 0.5f * Mathf.Deg2Rad, h = Mathf.Atan(Mathf.Tan(v) * camera.aspect);
			Vector3[] normals =
			{
				r * Mathf.Cos(h) + f * Mathf.Sin(h), -r * Mathf.Cos(h) + f * Mathf.Sin(h),
				u * Mathf.Cos(v) + f * Mathf.Sin(v), -u * Mathf.Cos(v) + f * Mathf.Sin(v)
			};
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 4; i++) planes[i] = new Plane(normals[i], p);
			planes[4] = new Plane(f, p + f * camera.nearClipPlane);
			planes[5] = new Plane(-f, p + f * camera.farClipPlane);
			return planes;
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal, e = bounds.extents;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (pl.GetDistanceToPoint(bounds.center) + reach < 0f) return false;
			}
			return true;
		}
	}

	public class GUIText : Behaviour
	{
	}

	public class LightmapData
	{
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
			else a(this);
		}

		public void Play(bool withChildren = true) { Each(withChildren, p => p.playing = true); }
		public void Stop(bool withChildren = true) { Each(withChildren, p => p.playing = false); }
	}

	public static class Resources
	{
		// Live materials, or every component (active or not) of the type.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = type == typeof(Material) ? Material.all.Where(m => !m.destroyed).Cast<Object>().ToList()
				: type == typeof(GameObject) ? Engine.objects.Where(o => !o.destroyed).Cast<Object>().ToList()
				: Engine.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
			return Object.TypedArray(type, list);
		}

		/// <summary>
		/// Frees nothing and returns a fresh operation, whereas Unity unloads the assets no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
