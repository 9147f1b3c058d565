// Stand-in for the Unity engine (not rebuilt): textures, materials, renderers, camera projection, particles and audio (state only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public float mipMapBias { get; set; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Named colour and texture properties; HasProperty is true once a property was set.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Renderer owner;

		public Material()
		{
		}

		public Material(Material source)
		{
			m_Name = source.m_Name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		internal override Object CloneAsset() { return new Material(this); }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName); }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : default(Color);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				Material[] m = (Material[])m_Materials.Clone();
				if (m.Length == 0)
					m = new Material[1];
				m[0] = value;
				m_Materials = m;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if ((object)m != null && m.owner != this)
				{
					sharedMaterial = m = new Material(m);
					m.m_Name += " (Instance)";
					m.owner = this;
				}
				return m;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>Projection math from the transform: z of screen/viewport points is the distance along the view direction.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }

		/// <summary>The whole 1024x768 screen unless set.</summary>
		public Rect pixelRect { get; set; } = new Rect(0f, 0f, 1024f, 768f);

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		/// <summary>Half size of the view at distance z (orthographic size 5; aspect of the pixel rect).</summary>
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? 5f : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * (pixelRect.width / pixelRect.height), h);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(local.z);
			Rect r = pixelRect;
			return new Vector3(r.x + (local.x / half.x * 0.5f + 0.5f) * r.width, r.y + (local.y / half.y * 0.5f + 0.5f) * r.height, local.z);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// This only sets the flag, with or without a clip, and nothing here ever clears it. In
		/// Unity, isPlaying turns false again once a clip that does not loop has ended.
		/// </summary>
		public void Play() { isPlaying = true; }
	}
}
