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
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		public Material[] sharedMaterials
		{
			get { return sharedMaterial == null ? new Material[0] : new[] { sharedMaterial }; }
			set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] materials { get { return new[] { material }; } set { sharedMaterials = value; } }

		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
				Transform t = transform;
				if (m == null) return new Bounds(t.position, Vector3.zero);
				Bounds b = new Bounds(t.TransformPoint(m.bounds.min), Vector3.zero);
				b.Encapsulate(t.TransformPoint(m.bounds.max));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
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
			set
			{
				sharedMesh = value;
				instanced = true;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0], mNormals = new Vector3[0];
		Vector2[] mUv = new Vector2[0];
		int[] mTriangles = new int[0];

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

		public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }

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

		public void Clear()
		{
			mVertices = mNormals = new Vector3[0];
			mUv = new Vector2[0];
			mTriangles = new int[0];
			bounds = new Bounds();
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		// Every shader name is known: the same Shader object for the same name.
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		internal static readonly List<Material> all = new List<Material>();

		Shader mShader;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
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
			textures = new Dictionary<string, Texture>(s.textures);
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

		public Shader shader { get { return mShader ?? (mShader = Shader.Find("Diffuse")); } set { mShader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string name) { return floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
		public void SetColor(string name, Color value) { vectors[name] = value; }
		public Color GetColor(string name) { return vectors.TryGetValue(name, out Vector4 v) ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
	}

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();

		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		float mAspect;

		public Camera() { all.Add(this); }

		// The first active, enabled camera tagged MainCamera.
		public static Camera main { get { return all.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return mAspect > 0f ? mAspect : (float)Screen.width / Screen.height; } set { mAspect = value; } }
		public void ResetAspect() { mAspect = 0f; }

		// Perspective projection from the camera's transform; screen z is the distance along the view.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			if (t == 0f) return new Vector3(0, 0, v.z);
			return new Vector3((v.x / (t * aspect) + 1f) * 0.5f * Screen.width, (v.y / t + 1f) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * s.z;
			Vector3 v = new Vector3((s.x / Screen.width * 2f - 1f) * t * aspect, (s.y / Screen.height * 2f - 1f) * t, s.z);
			return transform.position + transform.rotation * v;
		}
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

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class LightmapData
	{
		public Texture2D lightmapFar, lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public class ParticleSystem : Component
	{
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public float emissionRate = 10f, duration = 5f;
		[NonSerialized] bool playing, paused;
		[NonSerialized] int emitted;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return emitted; } }

		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
			else a(this);
		}

		public void Play(bool withChildren = true) { Each(withChildren, p => { p.playing = true; p.paused = false; }); }
		public void Stop(bool withChildren = true) { Each(withChildren, p => { p.playing = false; p.paused = false; }); }
		public void Pause(bool withChildren = true) { Each(withChildren, p => p.paused = p.playing); }
		public void Clear(bool withChildren = true) { Each(withChildren, p => p.emitted = 0); }
		public void Emit(int count) { emitted += count; }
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

		// No asset bundle is shipped: nothing to load.
		public static Object Load(string path) { return null; }
		public static Object Load(string path, Type type) { return null; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
