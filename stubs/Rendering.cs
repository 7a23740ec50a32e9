// Stand-in for UnityEngine's rendering, sound, animation and debug-drawing classes: Renderer,
// MeshRenderer, SpriteRenderer, MeshFilter, Mesh, Material, Shader, Texture, RenderTexture, Sprite,
// AudioClip, TextMesh, CanvasGroup, ParticleSystem, Animation, AudioSource, Gizmos and Debug.
// Nothing is drawn or heard: each keeps what the scripts set so it can be read back.
// Stand-in-only: AudioSource.oneShotCount; Animation.lastPlayed; Material.GetTextureOffset/
// GetTextureScale read back what was set (Unity has them too).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		// The renderer's own material per slot (copied by the first read of material/materials, or
		// given by a set). Only valid for the renderer whose id is ownerId, so an Instantiate copy
		// (which gets these fields) makes its own copies instead of sharing the original's.
		Material[] own = new Material[0];
		int ownerId;

		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Put (value, false); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone (); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone (); own = new Material[shared.Length]; ownerId = GetInstanceID (); }
		}

		public Material material
		{
			get { return shared.Length > 0 ? Own (0) : null; }
			set { Put (value, true); }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[shared.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Own (i);
				return result;
			}
			set
			{
				sharedMaterials = value;
				Array.Copy (shared, own, shared.Length);
			}
		}

		void Claim ()
		{
			if (ownerId == GetInstanceID ()) return;
			own = new Material[shared.Length];
			ownerId = GetInstanceID ();
		}

		Material Own (int i)
		{
			Claim ();
			if (own[i] == null && shared[i] != null) {
				own[i] = shared[i] = new Material (shared[i]);
				own[i].name = shared[i].name + " (Instance)";
			}
			return shared[i];
		}

		void Put (Material value, bool owned)
		{
			Claim ();
			if (shared.Length == 0) { shared = new Material[1]; own = new Material[1]; }
			shared[0] = value;
			own[0] = owned ? value : null;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Mesh : Object
	{
		Vector3[] vertexList = new Vector3[0];
		int[] triangleList = new int[0];
		Vector2[] uvList = new Vector2[0];

		// As in Unity, the arrays are copied in and out.
		public Vector3[] vertices { get { return (Vector3[])vertexList.Clone (); } set { vertexList = value == null ? new Vector3[0] : (Vector3[])value.Clone (); } }
		public int[] triangles { get { return (int[])triangleList.Clone (); } set { triangleList = value == null ? new int[0] : (int[])value.Clone (); } }
		public Vector2[] uv { get { return (Vector2[])uvList.Clone (); } set { uvList = value == null ? new Vector2[0] : (Vector2[])value.Clone (); } }

		// Normals are not kept: nothing here lights a mesh or reads its normals.
		public void RecalculateNormals () { }
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float> ();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2> ();

		public Material (Shader shader) { this.shader = shader; }

		public Material (Material source)
		{
			if ((object)source == null) throw new ArgumentNullException (nameof (source));
			name = source.name;
			color = source.color;
			shader = source.shader;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float> (source.floats);
			offsets = new Dictionary<string, Vector2> (source.offsets);
			scales = new Dictionary<string, Vector2> (source.scales);
		}

		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { return floats.TryGetValue (name, out float v) ? v : 0f; }

		public void SetTextureOffset (string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset (string name) { return offsets.TryGetValue (name, out Vector2 v) ? v : new Vector2 (0f, 0f); }

		public void SetTextureScale (string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale (string name) { return scales.TryGetValue (name, out Vector2 v) ? v : new Vector2 (1f, 1f); }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader> ();

		Shader (string name) { this.name = name; }

		// Every name is found: there are no shader assets to miss. One shader per name.
		public static Shader Find (string name)
		{
			if (!found.TryGetValue (name, out Shader shader) || shader == null) found[name] = shader = new Shader (name);
			return shader;
		}
	}

	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
		// The size is not kept: nothing renders into it.
		public RenderTexture (int width, int height, int depth) { }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}

	public class Animation : Behaviour
	{
		string clip;
		int playedFrame;

		// Clips are blank placeholders: the one played counts as playing until the frame ends.
		public bool Play (string animation)
		{
			clip = animation;
			playedFrame = Time.frameCount;
			return true;
		}

		public bool IsPlaying (string name) { return clip != null && clip == name && playedFrame == Time.frameCount; }

		// Stand-in-only: the clip last played (null after Stop), for the host to see what was played.
		public string lastPlayed { get { return clip; } }

		public void Stop () { clip = null; }
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		// Stand-in-only: how many PlayOneShot calls this source has had.
		public int oneShotCount;

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip, float volumeScale) { oneShotCount++; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine (Vector3 from, Vector3 to) { }
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message ?? "Null"); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + (message ?? "Null")); }
		public static void DrawRay (Vector3 start, Vector3 dir) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}
}
