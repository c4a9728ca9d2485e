/*
 * Switches the ambient occlusion effect of the PostProcessVolume on this GameObject on or off with
 * a configurable key. Start finds the volume's AmbientOcclusion settings and can switch the effect
 * off at once; after that, Update flips it on each key press.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class AOSwitcher : MonoBehaviour
{
    [SerializeField] private string key = "o";
    /// <summary>
    /// Starts false whatever the profile says, so if the effect begins enabled and hideOnStart is
    /// off, the first press sets it to enabled again and nothing visibly changes.
    /// </summary>
    private bool isVisible;
    private PostProcessVolume ppv;
    [SerializeField] private bool hideOnStart;
    private AmbientOcclusion ambientOcclusionLayer;

    // Start is called before the first frame update
    void Start()
    {
        ppv = gameObject.GetComponent<PostProcessVolume>();
        ppv.profile.TryGetSettings(out ambientOcclusionLayer);

        if (hideOnStart)
        {
            ToggleVisibility(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(key)) {
            if(isVisible) {
                ToggleVisibility(false);
                isVisible = false;
            } else {
                ToggleVisibility(true);
                isVisible = true;
            }
        }
    }
    
    void ToggleVisibility(bool toggle) {
        if (toggle) {
            ambientOcclusionLayer.enabled.value = true;
        } else {
            ambientOcclusionLayer.enabled.value = false;
        }
    }
}
