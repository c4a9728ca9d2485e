/// <summary>
/// Why the last connection attempt failed; None while there is no error.
/// </summary>
public enum RenmerelWebSocketError
{
    None,
    NetworkError,
    NoSuchShow,
    UnknownError
}
