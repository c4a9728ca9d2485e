/*
 * An empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

namespace Doozy.Integrations.Playmaker
{
    public class PlaymakerEventDispatcher : MonoBehaviour {
    }
}
