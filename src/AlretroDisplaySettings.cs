/*
 * Holds display choices as string keys, and the getters turn them into concrete values through
 * fixed lookup tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AlretroDisplaySettings
{
    public string resolution;
    public string quality;
    public bool showFps;

    private static readonly Dictionary<string, Vector2Int> resolutions = new Dictionary<string, Vector2Int>
    {
      {"1024", new Vector2Int(1024, 576)},
        {"1280", new Vector2Int(1280, 720)},
        {"1600", new Vector2Int(1600, 900)},
        {"1920", new Vector2Int(1920, 1080)}
    };

    /// <summary>
    /// Maps quality names to the integer levels 1, 2 and 3.
    /// </summary>
    private static readonly Dictionary<string, int> qualities = new Dictionary<string, int>
    {
        {"low", 1},
        {"medium", 2},
        {"high", 3}
    };

    /// <summary>
    /// Only "1024", "1280", "1600" and "1920" are known; for example, "1280" gives 1280x720. Any
    /// other key, or none, gives null.
    /// </summary>
    public Vector2Int? getResolution()
    {
        if (resolution == null || !resolutions.ContainsKey(resolution))
        {
            return null;
        }
        return resolutions[resolution];
    }

    /// <summary>
    /// Returns the level for "low", "medium" or "high"; for example, "medium" gives 2. A null or
    /// unknown key gives null, and so does different casing such as "High", because the dictionary
    /// uses the default case-sensitive comparer.
    /// </summary>
    public int? getQuality()
    {
        if (quality == null || !qualities.ContainsKey(quality))
        {
            return null;
        }
        return qualities[quality];
    }
}
