/*
 * Serializable engine settings that default to 1920x1080 and quality level 2.
 */
using System;
using UnityEngine;

[Serializable]
public class EngineSettings
{
    public Vector2Int resolution = new Vector2Int(1920, 1080);
    public int quality = 2;
    public bool showFps;
}
