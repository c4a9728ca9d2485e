/*
 * At start, groups child meshes by material name and builds one combined mesh per material under a
 * new child. It first collects each non-null material from the child renderers. Then, for each
 * renderer with exactly one material, it adds the mesh, transformed into this object's local
 * space, to that material's list and destroys the original renderer.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    void Start()
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // Multiplying this by a child's localToWorldMatrix gives a child-to-this-object transform,
        // which matches the combined children because they are placed at local identity.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Dictionary<string, List<CombineInstance>> combineInstanceArrays = new Dictionary<string, List<CombineInstance>>();

        Dictionary<string, Material> materialDict = new Dictionary<string, Material>();
        foreach (MeshRenderer m in meshRenderers)
        {
            foreach (Material mat in m.sharedMaterials)
            {
                // Keyed by material name, so different materials with the same name share one
                // group and use the first one seen.
                if (mat != null && !combineInstanceArrays.ContainsKey(mat.name))
                {
                    combineInstanceArrays.Add(mat.name, new List<CombineInstance>());
                    materialDict.Add(mat.name, mat);
                }
            }
        }

        foreach (MeshFilter filter in filters)
        {
            if (filter.sharedMesh == null)
            {
                continue;
            }
            Renderer curRenderer = filter.GetComponent<Renderer>();

            // Filters with no renderer, and renderers with no material or with more than one, are
            // left untouched.
            if (curRenderer == null || curRenderer.sharedMaterial == null )
            {
                continue;
            }

            if (curRenderer.sharedMaterials.Length > 1)
            {
                continue;
            }

            CombineInstance ci = new CombineInstance();
            ci.mesh = filter.sharedMesh;
            ci.transform = myTransform * filter.transform.localToWorldMatrix;
            combineInstanceArrays[curRenderer.sharedMaterial.name].Add(ci);

            // Only the renderer is removed; the MeshFilter and its GameObject stay.
            Destroy(curRenderer);
        }

        // A material used only by skipped multi-material renderers still gets a child, whose
        // combined mesh is empty.
        foreach (Material material in materialDict.Values)
        {
            GameObject go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = Vector3.zero;
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.GetComponent<Renderer>().material = material;
            // Reading mesh on the new filter creates an empty mesh, which CombineMeshes fills as a
            // single submesh.
            go.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstanceArrays[material.name].ToArray(), true, true);
        }
    }
}
