// A plain stand-in of the Unity engine, not Unity itself: written from the calls that src/, example/ and
// tests/ make, with only those members. This file: the camera, renderers, assets, sound and particles.
// Nothing is drawn or heard; each keeps the values that the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera() { cameras.Add(this); }

		public static Camera main => cameras.Find(c => c != null && c.gameObject.activeInHierarchy);

		internal static void Clear() => cameras.Clear();

		public float orthographicSize = 5f;
		public int pixelWidth = 600;
		public int pixelHeight = 1000;
		public Color backgroundColor;

		// Orthographic: the camera's position lands on the screen's centre, origin at the bottom left.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * pixelsPerUnit + pixelWidth / 2f, (p.y - c.y) * pixelsPerUnit + pixelHeight / 2f, p.z - c.z);
		}
	}

	public class Renderer : Component
	{
		Material own;
		public string sortingLayerName;

		// Each renderer has a material of its own, as Unity's renderer.material gives.
		public Material material
		{
			get => own ??= new Material();
			set => own = value;
		}

		internal override Component CopyFor(GameObject owner)
		{
			Renderer r = (Renderer)base.CopyFor(owner);
			r.own = own?.Copy();
			return r;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		internal Material Copy() => (Material)MemberwiseClone();
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { pixels = new Color[width * height]; }

		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		public float volume = 1f;

		public void Play() { }
		public void PlayDelayed(float delay) { }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}
}
