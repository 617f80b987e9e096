// Stand-in for UnityEngine's rendering assets and components (the engine is not here): nothing is
// drawn, so materials, meshes, lights, particles and animators only keep what the code sets on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object
	{
		Texture _texture;

		/// <summary>The texture the sprite is cut from; a placeholder sprite has a blank one of its own name.</summary>
		public Texture texture
		{
			get
			{
				if (_texture == null) _texture = new Texture { name = name };
				return _texture;
			}
		}
	}

	public class Font : Object { }

	public class Mesh : Object { }

	public class RuntimeAnimatorController : Object { }

	/// <summary>Shader properties by name; "_Color" is the main colour, white until set.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }

		/// <summary>A copy of the source's properties, as a renderer's own instance of a shared material.</summary>
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color
		{
			get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string name, Color value) { colors[name] = value; }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
	}

	/// <summary>
	/// Holds shared materials (a placeholder renderer has one blank material). Reading material or
	/// materials first gives the renderer its own copies, named "... (Instance)", so changing them
	/// leaves the shared assets alone; assigning material puts a shared one back. A copy made by
	/// Instantiate shares the original's materials until it reads them.
	/// </summary>
	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		[NonSerialized] bool instanced;

		/// <summary>The inspector's material slots, as a scene or prefab list gives them: names separated by commas
		/// (`Renderer.m_Materials = body,logo`), each a blank material of that name.</summary>
		string m_Materials
		{
			set
			{
				mats = Array.ConvertAll(value.Split(','), n => new Material { name = n.Trim() });
				instanced = false;
			}
		}

		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				mats = new[] { value };
				instanced = false;
			}
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
					instanced = true;
				}
				return mats;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Light : Behaviour { }

	/// <summary>A placeholder system lasts the default five seconds; with nothing drawn, playing emits nothing.</summary>
	public class ParticleSystem : Component
	{
		public float duration { get { return 5f; } }

		public void Play() { }
	}

	public class Animation : Behaviour { }

	/// <summary>Keeps its parameters: triggers stay set until reset.</summary>
	public class Animator : Behaviour
	{
		readonly HashSet<string> triggers = new HashSet<string>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public RuntimeAnimatorController runtimeAnimatorController;

		public void SetTrigger(string name) { triggers.Add(name); }

		public void ResetTrigger(string name) { triggers.Remove(name); }

		public void SetBool(string name, bool value) { bools[name] = value; }
	}
}
