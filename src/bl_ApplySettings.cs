/*
 * Reads saved graphics, audio and display preferences from PlayerPrefs at start and applies them
 * to Unity's quality, audio and screen settings. Integer preferences are mostly indexes that
 * switches map to engine values; an index outside the listed cases leaves that setting as the
 * quality level set it. The shadow projection choice goes through the public ShadowProjectionType,
 * which can also be called on its own.
 */
using UnityEngine;

public class bl_ApplySettings : MonoBehaviour
{
    /// <summary>
    /// Maps the saved "ShadowCascade" index to a cascade count: 0 gives 0, 1 gives 2, 2 gives 4.
    /// </summary>
    private int[] ShadowCascadeOptions = new int[] {0, 2,4};

    /// <summary>
    /// Objects shown or hidden together by the saved FPS switch; a null array is skipped.
    /// </summary>
    [SerializeField] private GameObject[] FPSObject;

    void Start()
    {
        LoadAndApply();
    }

    /// <summary>
    /// True selects StableFit and false CloseFit; the preference is stored as 1 for true.
    /// </summary>
    public void ShadowProjectionType(bool stableFit)
    {
        if (stableFit)        { QualitySettings.shadowProjection = ShadowProjection.StableFit; }
        else        { QualitySettings.shadowProjection = ShadowProjection.CloseFit; }
    }
    void LoadAndApply()
    {
        // Keys read without a default give 0 when missing, so quality level 0 and shadow distance
        // 0 apply when nothing has been saved.
        int antiAliasing = PlayerPrefs.GetInt("AntiAliasing");
        int anisotropic = PlayerPrefs.GetInt("AnisoTropic");
        int blendWeight = PlayerPrefs.GetInt("BlendWeight");
        int qualityLevel = PlayerPrefs.GetInt("QualityLevel");
        int resolutionIndex = PlayerPrefs.GetInt("ResolutionScreen");
        int vSyncCount = PlayerPrefs.GetInt("VSyncCount");
        int textureLimit = PlayerPrefs.GetInt("TextureLimit", 0);
        float volume = PlayerPrefs.GetFloat("Volumen", 1);
        int shadowCascade = PlayerPrefs.GetInt("ShadowCascade", 0);
        bool showFps = PlayerPrefs.GetInt("ShowFPS", 0) == 1;
        float  shadowDistance = PlayerPrefs.GetFloat("ShadowDistance");
        bool shadowProjection = PlayerPrefs.GetInt("ShadowProjection", 0) == 1;
        // The quality level is set first. The saved values below, shadow and texture settings and
        // the switches' anisotropic, anti-aliasing, vsync and skin-weight values, therefore win
        // over the level's own.
        QualitySettings.SetQualityLevel(qualityLevel);
        QualitySettings.shadowDistance = shadowDistance;
        AudioListener.volume = volume;
        AudioListener.pause = ((PlayerPrefs.GetInt("PauseAudio", 0) == 1));
        ShadowProjectionType(shadowProjection);
        QualitySettings.masterTextureLimit = textureLimit;
        QualitySettings.shadowCascades = ShadowCascadeOptions[shadowCascade];
        if (FPSObject != null) 
        {
            foreach (GameObject o in FPSObject)
            {
                o.SetActive(showFps);
            }
        }
        // Saved values 0, 1 and 2 select disabled, enabled and forced-enabled anisotropic
        // filtering.
        switch (anisotropic)
        {
            case 0:
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                break;
            case 1:
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                break;
            case 2:
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
                break;
            default:
                break;
        }

        // Saved index to anti-aliasing sample count: 0 gives 0, 1 gives 2, 2 gives 4, 3 gives 8.
        switch (antiAliasing) {
            case 0:
                QualitySettings.antiAliasing = 0;
                break;
            case 1:
                QualitySettings.antiAliasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                break;
            case 3:
                QualitySettings.antiAliasing = 8;
                break;
            default:
                break;
        }

        // The saved value is used directly as the vSync count, but only 0 to 2 are accepted.
        switch (vSyncCount)
        {
            case 0:
                QualitySettings.vSyncCount = 0;
                break;
            case 1:
                QualitySettings.vSyncCount = 1;
                break;
            case 2:
                QualitySettings.vSyncCount = 2;
                break;
            default:
                break;
        }
        // Saved values 0, 1 and 2 select one, two or four bones per vertex.
        switch (blendWeight)
        {
            case 0:
                QualitySettings.skinWeights = SkinWeights.OneBone;
                break;
            case 1:
                QualitySettings.skinWeights = SkinWeights.TwoBones;
                break;
            case 2:
                QualitySettings.skinWeights = SkinWeights.FourBones;
                break;
            default:
                break;
        }
        // "ResolutionScreen" indexes Screen.resolutions; an index this display does not offer leaves
        // the resolution as it is. The window is always set windowed, not fullscreen.
        if (resolutionIndex < Screen.resolutions.Length)
        {
            Screen.SetResolution(Screen.resolutions[resolutionIndex].width, Screen.resolutions[resolutionIndex].height, false);
        }
    }
}
