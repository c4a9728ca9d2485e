using UnityEngine;
using PathCreation;

namespace PathCreation.Examples
{
    // Generates a path through the given waypoints and assigns it to the PathCreator of this GameObject.
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour
    {

        public bool closedLoop = true;
        public Transform[] waypoints;

        // Use this for initialization
        void Start()
        {
            // With no waypoints the PathCreator keeps whatever path it already had. closedLoop
            // joins the last waypoint back to the first.
            if (waypoints.Length > 0)
            {
                BezierPath bezierPath = new BezierPath(waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator>().bezierPath = bezierPath;
            }
        }
    }
}
