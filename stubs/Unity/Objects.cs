// Stand-in for the Unity editor: UnityEngine's objects, meshes, textures and Debug that src/ calls.
// Not Unity itself: meshes hold plain arrays and CombineMeshes does the combine in C#.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name { get; set; } = string.Empty;
		internal bool destroyed;

		public static void DestroyImmediate(Object obj) { obj.destroyed = true; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class ScriptableObject : Object {
		/// <summary>Calls the object's OnEnable, as Unity does when it creates one.</summary>
		public static ScriptableObject CreateInstance(Type type) {
			var obj = (ScriptableObject)Activator.CreateInstance(type, true);
			// Only OnEnable runs here, while Unity also calls Awake, before OnEnable.
			type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(obj, null);
			return obj;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class Component : Object { }
	public class Material : Object { }
	public class Font : Object { }

	public class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
	}

	public class MeshRenderer : Component {
		public Material[] sharedMaterials { get; set; } = new Material[0];
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public GameObject(string name) { this.name = name; }
		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
		}
		/// <summary>Mip level 0's pixels, rows from the bottom; empty until SetPixels32.</summary>
		internal Color32[] pixels = new Color32[0];
		/// <summary>
		/// Keeps the caller's array itself and checks no length, whereas Unity copies the colours
		/// into the texture and throws when the array is too short.
		/// </summary>
		public void SetPixels32(Color32[] colors) { pixels = colors; }
		public void Apply() { }
	}

	public struct CombineInstance {
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		/// <summary>Zero by default, as in Unity.</summary>
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object {
		List<int[]> submeshes = new List<int[]>();
		/// <summary>
		/// The getter hands back the stored array, where Unity's returns a copy.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int subMeshCount { get { return submeshes.Count; } }
		public int[] GetTriangles(int submesh) { return submeshes[submesh]; }

		/// <summary>Setting it makes one submesh; reading it gives every submesh's triangles.</summary>
		public int[] triangles {
			get { return submeshes.SelectMany(x => x).ToArray(); }
			set {
				// Only bounds are checked here, while Unity also rejects an index count that is
				// not a multiple of three.
				if (value.Any(i => i < 0 || i >= vertices.Length))
					throw new ArgumentException("Mesh.triangles: some indices are referencing out of bounds vertices.");
				submeshes = new List<int[]> { value };
			}
		}

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) {
			var verts = new List<Vector3>();
			var norms = new List<Vector3>();
			var uvs = new List<Vector2>();
			var subs = new List<int[]>();
			foreach (var ci in combine) {
				var offset = verts.Count;
				var m = ci.mesh;
				verts.AddRange(useMatrices ? m.vertices.Select(ci.transform.MultiplyPoint3x4) : m.vertices);
				norms.AddRange(useMatrices ? m.normals.Select(ci.transform.MultiplyVector) : m.normals);
				uvs.AddRange(m.uv);
				subs.Add(m.GetTriangles(ci.subMeshIndex).Select(i => i + offset).ToArray());
			}
			vertices = verts.ToArray();
			normals = norms.ToArray();
			uv = uvs.ToArray();
			submeshes = mergeSubMeshes ? new List<int[]> { subs.SelectMany(x => x).ToArray() } : subs;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
