/*
 * At start, merges the meshes of every MeshFilter on this object and its children into one new
 * mesh on this object's MeshFilter, and deactivates the source objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineChildMeshes : MonoBehaviour
{
    void Start() 
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>(); 
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        
        for (int i = 0; i < meshFilters.Length; i++) 
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true, true);
        // The loop also deactivated this object, because GetComponentsInChildren includes its own
        // MeshFilter; this line turns it back on.
        transform.gameObject.SetActive(true);
    }
}
