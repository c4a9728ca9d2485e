using UnityEngine;

namespace PathCreation.Examples
{
    /// /// A base class for "scene tool" scripts. It calls the PathUpdated function on such scripts
    /// whenever their associated path changes. This means they don't have to poll for changes (i.e use Update)
    ///
    /// If you add your own custom scene tool scripts, make sure to derive them from this class.
    [ExecuteInEditMode]
    public abstract class PathSceneTool : MonoBehaviour
    {
        public bool autoUpdate = true;
        public PathCreator pathCreator;
        public event System.Action onDestroyed;

        protected abstract void PathUpdated();

        /// <summary>
        /// Assumes pathCreator is set; reads through to it on each access.
        /// </summary>
        protected VertexPath path
        {
            get
            {
                return pathCreator.path;
            }
        }

        /// <summary>
        /// Lets other code force a regeneration without a path change.
        /// </summary>
        public void TriggerUpdate()
        {
            PathUpdated();
        }

        protected virtual void OnDestroy()
        {
            // Null when nothing has subscribed.
            if (onDestroyed != null)
            {
                onDestroyed();
            }
        }
    }
}
