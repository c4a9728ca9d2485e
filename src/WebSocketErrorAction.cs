using UnityAtoms;

/// <summary>
/// Base for reusable Unity Atoms actions that take a RenmerelWebSocketError.
/// </summary>
[EditorIcon("atom-icon-purple")]
public abstract class WebSocketErrorAction : AtomAction<RenmerelWebSocketError> { }
