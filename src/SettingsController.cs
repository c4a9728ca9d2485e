/*
 * Applies the FPS display, quality level and screen resolution from shared variables, once on wake
 * with their current values and again whenever a handler is called with a new one.
 */
using UnityEngine;
using UnityAtoms;

public class SettingsController : MonoBehaviour
{
    [SerializeField] private GameObject fps;
    [SerializeField] private BoolVariable fpsVisible;
    [SerializeField] private IntVariable quality;
    [SerializeField] private Vector2Variable resolution;

    private void Awake()
    {
        OnFpsVisibleChanged(fpsVisible.Value);
        OnQualityChanged(quality.Value);
        OnResolutionChanged(resolution.Value);
    }

    public void OnResolutionChanged(Vector2 resolution)
    {
        // Fractional sizes are truncated, e.g. 1919.7 becomes 1919; the current fullscreen state
        // is kept.
        Screen.SetResolution((int) resolution.x, (int)resolution.y, Screen.fullScreen);
    }

    public void OnQualityChanged(int quality)
    {
        QualitySettings.SetQualityLevel(quality);
    }

    public void OnFpsVisibleChanged(bool fpsVisible)
    {
        fps.SetActive(fpsVisible);
    }
}
