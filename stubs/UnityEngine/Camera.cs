// Part of the stand-in for Unity: cameras (perspective projection), lights and the rendering data holders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Camera : Behaviour
	{
		/// <summary>
		/// The near plane is fixed here, where Unity's nearClipPlane defaults to 0.3 but can be
		/// set. Rays from ScreenPointToRay start on this plane.
		/// </summary>
		const float near = 0.3f;
		public float fieldOfView { get; set; } = 60;
		public float farClipPlane { get; set; } = 1000;

		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

		float Tan => (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float Aspect => (float)Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// The aspect always comes from Screen's fixed size, where Unity uses the camera's own
			// aspect.
			return new Vector3(0.5f + v.x / (v.z * Tan * Aspect) / 2, 0.5f + v.y / (v.z * Tan) / 2, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			var d = new Vector3((position.x / Screen.width * 2 - 1) * Tan * Aspect, (position.y / Screen.height * 2 - 1) * Tan, 1);
			return new Ray(transform.position + transform.rotation * (d * near), transform.rotation * d);
		}
	}

	public class Light : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];
		public bool useWorldSpace { get; set; } = true;
		/// <summary>
		/// Writes into a fixed array of two points, and this stub has no positionCount to resize it
		/// the way Unity's LineRenderer does.
		/// </summary>
		public void SetPosition(int index, Vector3 position) => points[index] = position;
	}
	public class TrailRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
	}
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			foreach (var p in source.props) props[p.Key] = p.Value;
		}
		public Shader shader { get; set; }
		public void SetFloat(string name, float value) => props[name] = value;
		public void SetTexture(string name, Texture value) => props[name] = value;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Sprite : Object
	{
		public Vector2[] vertices { get; private set; } = new Vector2[0];
		public Vector2[] uv { get; private set; } = new Vector2[0];
		public ushort[] triangles { get; private set; } = new ushort[0];
		// Vertices in the sprite's rect: a placeholder's rect is its whole 1x1 texture, one unit a pixel, pivot at the corner.
		public void OverrideGeometry(Vector2[] vertices, ushort[] triangles) { this.vertices = uv = vertices; this.triangles = triangles; }
	}

	public class Font : Object { }

	public class Canvas : Behaviour { }

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0, uv1;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
	public enum ReflectionProbeUsage { Off, BlendProbes, Simple = 3 }
}
