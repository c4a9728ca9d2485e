/*
 * Places copies of a prefab along a path each time the base scene tool reports a path update.
 * Generate first destroys every child of the holder. It then walks from distance zero in steps of
 * spacing until it reaches the path length, instantiating the prefab under the holder at each step
 * with the path's point and rotation there.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    // Example of spawning prefabs at regular distance intervals along a path.
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool
    {
        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;

        const float minSpacing = .1f;

        private void Generate()
        {
            if (pathCreator != null && prefab != null && holder != null)
            {
                DestroyObjects();
                VertexPath path = pathCreator.path;
                // Clamps spacing to at least 0.1 and writes it back, so a zero or negative value
                // cannot stop the loop from advancing.
                spacing = Mathf.Max(minSpacing, spacing);
                float dst = 0;

                // For a path of length 10 with spacing 3, copies land at distances 0, 3, 6 and 9,
                // and none is placed at the very end.
                while (dst < path.length)
                {
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        // Delete all the prefab instances
        private void DestroyObjects()
        {
            // Runs backwards because DestroyImmediate removes a child at once, and counting up
            // would skip children as indices shift.
            for (int i = holder.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }

        protected override void PathUpdated()
        {
            if (pathCreator != null)
            {
                Generate();
            }
        }
    }
}
