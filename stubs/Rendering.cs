/*
 * Stand-in for the Unity engine's rendering: renderers, what the main camera sees, meshes,
 * materials and sprites. Nothing is drawn; a renderer is visible while its box overlaps the view.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		/// <summary>The renderer's box in world units, centred on its object.</summary>
		public Vector2 size = new Vector2(1, 1);

		/// <summary>True while enabled, active and overlapping the main camera's orthographic view.</summary>
		public bool isVisible
		{
			get
			{
				Camera camera = Camera.main;
				if (!isActiveAndEnabled || camera == null)
					return false;
				Vector3 p = transform.position, view = camera.transform.position;
				float height = camera.orthographicSize, width = height * Screen.width / Screen.height;
				return Mathf.Abs(p.x - view.x) < width + size.x / 2 && Mathf.Abs(p.y - view.y) < height + size.y / 2;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class MeshRenderer : Renderer
	{
		public Material sharedMaterial;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		/// <summary>Normals are not kept: nothing here lights the mesh.</summary>
		public void RecalculateNormals()
		{
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Material(string name)
		{
			this.name = name;
		}

		public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
		public Color GetColor(string propertyName) { return _colors.TryGetValue(propertyName, out Color c) ? c : new Color(1, 1, 1, 1); }
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}
}
