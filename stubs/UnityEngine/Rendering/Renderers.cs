// Part of the Unity engine stand-in (stubs/UnityEngine): materials, meshes and renderers keep the values set; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();

		internal Material () { }

		// A copy of the source's properties, as Unity makes it.
		public Material (Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color> (source.colors);
			floats = new Dictionary<string, float> (source.floats);
			textures = new Dictionary<string, Texture> (source.textures);
			offsets = new Dictionary<string, Vector2> (source.offsets);
		}

		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }

		public void SetColor (string name, Color value) { colors [name] = value; }
		public Color GetColor (string name) { Color c; colors.TryGetValue (name, out c); return c; }
		public void SetFloat (string name, float value) { floats [name] = value; }
		public void SetTexture (string name, Texture value) { textures [name] = value; }
		public Texture GetTexture (string name) { Texture t; textures.TryGetValue (name, out t); return t; }
		public void SetTextureOffset (string name, Vector2 value) { offsets [name] = value; }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public void SetColor (string name, Color value) { colors [name] = value; }
	}

	public sealed class Mesh : Object { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		internal MaterialPropertyBlock propertyBlock;

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public Material[] sharedMaterials {
			get {
				// A renderer of a prefab that is not here holds blank materials in the slots its
				// mesh's parts would have (the code reads up to the second).
				if (m_Materials.Length == 0 && gameObject.placeholder)
					m_Materials = new Material[] { new Material (), new Material () };
				return (Material[])m_Materials.Clone ();
			}
			set { m_Materials = (Material[])value.Clone (); m_Instanced = false; }
		}

		public Material sharedMaterial {
			get {
				// As sharedMaterials: a placeholder's renderer holds blank materials.
				if (m_Materials.Length == 0 && gameObject.placeholder)
					m_Materials = new Material[] { new Material (), new Material () };
				return m_Materials.Length > 0 ? m_Materials [0] : null;
			}
			set {
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials [0] = value;
				m_Instanced = false;
			}
		}

		// The renderer's own copy of its first material, made on first use, as Unity does.
		public Material material {
			get {
				if (!m_Instanced && sharedMaterial != null) {
					m_Materials [0] = new Material (m_Materials [0]) { name = m_Materials [0].name + " (Instance)" };
					m_Instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		// Unity copies the block's values into the renderer.
		public void SetPropertyBlock (MaterialPropertyBlock properties)
		{
			// A null block clears the renderer's overrides in Unity, but this stub throws a
			// NullReferenceException when it reads properties.colors.
			propertyBlock = new MaterialPropertyBlock ();
			foreach (KeyValuePair<string, Color> kv in properties.colors)
				propertyBlock.colors [kv.Key] = kv.Value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

		public int positionCount { get { return m_Positions.Length; } set { System.Array.Resize (ref m_Positions, value); } }

		public void SetPosition (int index, Vector3 position) { m_Positions [index] = position; }

		public void SetPositions (Vector3[] positions)
		{
			System.Array.Copy (positions, m_Positions, System.Math.Min (positions.Length, m_Positions.Length));
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
