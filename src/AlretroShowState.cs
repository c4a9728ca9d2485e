using System;

/// <summary>
/// advancedDisplay carries the raw resolution and quality keys that AlretroDisplaySettings
/// resolves.
/// </summary>
[Serializable]
public class AlretroShowState
{
    public AlretroDisplaySettings advancedDisplay;
    public bool live;
    public bool showTopBar;
}
