// Stand-in for Doozy UI: game events are printed and handed to the registered listeners; the Soundy
// manager stops the sounds on its object.
using System;
using UnityEngine;

namespace Doozy.Engine
{
    public static class GameEventMessage
    {
        /// <summary>Host side: the listeners that receive every game event.</summary>
        public static event Action<string> Received;

        public static void SendEvent(string gameEvent)
        {
            Debug.Log("Game event: " + gameEvent);
            Received?.Invoke(gameEvent);
        }
    }
}
namespace Doozy.Engine.Soundy
{
    public class SoundyManager : MonoBehaviour
    {
        public static SoundyManager Instance { get; private set; }

        void Awake() => Instance = this;

        public static void StopAllSounds()
        {
            foreach (var source in Instance.GetComponentsInChildren<AudioSource>()) source.Stop();
        }
    }
}
