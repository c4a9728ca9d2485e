// Stand-in for UnityEngine's rendering types: meshes keep their vertices, materials their colours
// and keywords, textures their size. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        /// <summary>Concatenates the instances' vertices, moved by their matrices.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            // Only vertices are merged, and mergeSubMeshes and hasLightmapData are ignored; Unity
            // also combines triangles, normals and other channels.
            vertices = combine.Where(c => c.mesh != null)
                .SelectMany(c => c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint(v) : v))
                .ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh
        {
            // Gives the shared mesh itself, made if missing; Unity's getter instead hands back
            // this filter's own copy of the shared mesh.
            get => sharedMesh ??= new Mesh();
            set => sharedMesh = value;
        }
    }

    public enum MaterialGlobalIlluminationFlags { RealtimeEmissive = 1, EmissiveIsBlack = 4 }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public MaterialGlobalIlluminationFlags globalIlluminationFlags;

        public Material() => name = "Material";
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
            globalIlluminationFlags = source.globalIlluminationFlags;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var value) ? value : Color.white;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        bool ownMaterial;

        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        /// <summary>
        /// A zero-size box at the transform's position, unlike Unity, whose bounds enclose the
        /// drawn mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => sharedMaterials.FirstOrDefault();
            set => sharedMaterials = new[] { value };
        }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { rect = rect };
    }
}
