using UnityEngine;

namespace PathCreation.Examples
{
    // Spawns a path at each of the specified spawnpoints
    // and a follower that moves along each spawned path.
    public class PathSpawner : MonoBehaviour
    {
        public PathCreator pathPrefab;
        public PathFollower followerPrefab;
        public Transform[] spawnPoints;

        void Start()
        {
            foreach (Transform spawnPoint in spawnPoints)
            {
                PathCreator spawnedPath = Instantiate(pathPrefab, spawnPoint.position, spawnPoint.rotation);
                // pathCreator is set before the follower's Start runs, so the follower subscribes
                // to this path's updates.
                Instantiate(followerPrefab).pathCreator = spawnedPath;
                spawnedPath.transform.parent = spawnPoint;
            }
        }
    }
}
