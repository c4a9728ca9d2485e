/*
 * Unity Atoms listener component that runs WebSocketErrorAction responses when a
 * WebSocketErrorEvent fires.
 */
using UnityAtoms;
using UnityEngine;

[EditorIcon("atom-icon-orange")]
[AddComponentMenu("Events/WebSocketError Listener")]
public class WebSocketErrorListener : AtomListener<RenmerelWebSocketError, WebSocketErrorAction, WebSocketErrorEvent, WebSocketErrorUnityEvent> { }
