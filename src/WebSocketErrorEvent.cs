using UnityAtoms;
using UnityEngine;

/// <summary>
/// Atoms event asset that broadcasts RenmerelWebSocketError values to registered listeners.
/// </summary>
[EditorIcon("atom-icon-cherry")]
[CreateAssetMenu(menuName = "Events/WebSocketError", fileName = "WebSocketErrorEvent")]
public class WebSocketErrorEvent : AtomEvent<RenmerelWebSocketError> { }
