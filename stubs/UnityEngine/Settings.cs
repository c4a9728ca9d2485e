// Stand-in for UnityEngine's QualitySettings, Screen and PlayerPrefs: they keep what is set, but a
// quality level brings its own settings; quality level and resolution are printed as a viewer would
// notice them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ShadowProjection { CloseFit, StableFit }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum SkinWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public static class QualitySettings
    {
        static int level;

        public static float shadowDistance;
        public static ShadowProjection shadowProjection;
        public static int masterTextureLimit;
        public static int shadowCascades;
        public static AnisotropicFiltering anisotropicFiltering;
        public static int antiAliasing;
        public static int vSyncCount;
        public static SkinWeights skinWeights;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index)
        {
            level = index;
            // The level's own values replace those set before; here every level has the same ones.
            shadowDistance = 150; shadowProjection = ShadowProjection.CloseFit; masterTextureLimit = 0; shadowCascades = 4;
            anisotropicFiltering = AnisotropicFiltering.Enable; antiAliasing = 0; vSyncCount = 0; skinWeights = SkinWeights.FourBones;
            Engine.Show("quality level " + index);
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; } = true;
        /// <summary>The modes the monitor offers; the host may set them.</summary>
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            Engine.Show($"resolution {width}x{height}" + (fullscreen ? " fullscreen" : " windowed"));
        }
    }

    /// <summary>An in-memory store.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }
}
