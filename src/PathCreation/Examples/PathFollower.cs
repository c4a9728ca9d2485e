using UnityEngine;
using PathCreation;


namespace PathCreation.Examples
{
    public class PathFollower : MonoBehaviour
    {

        public PathCreator pathCreator;

        public float speed = 5;
        float distanceTravelled;
        public EndOfPathInstruction endOfPathInstruction;


        /// <summary>
        /// Subscribes only if pathCreator is set before Start; assigning it later skips
        /// OnPathChanged.
        /// </summary>
        void Start()
        {
            // Subscribe to the path updated event
            if (pathCreator != null)
            {
                pathCreator.pathUpdated += OnPathChanged;
            }
        }

        void Update()
        {
            if (pathCreator != null)
            {
                // Distance grows without limit at speed units per second. endOfPathInstruction
                // maps it back onto the path.
                distanceTravelled += speed * Time.deltaTime;
                transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
                transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);
            }
        }

        void OnDestroy()
        {
            if (pathCreator != null)
            {
                pathCreator.pathUpdated -= OnPathChanged;
            }
        }

        // If the path changes during the game, update the distance travelled so that the follower's position on the new path
        // is as close as possible to its position on the old path
        void OnPathChanged()
        {
            distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
        }
    }
}
