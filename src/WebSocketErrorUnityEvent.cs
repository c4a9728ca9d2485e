/*
 * Serializable UnityEvent that passes a RenmerelWebSocketError to responses wired in the
 * Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class WebSocketErrorUnityEvent : UnityEvent<RenmerelWebSocketError> { }
