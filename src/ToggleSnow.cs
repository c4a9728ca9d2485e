/*
 * Shows or hides every renderer under this object when S is pressed.
 */
using UnityEngine;

public class ToggleSnow : MonoBehaviour
{
    /// <summary>
    /// Starts false without touching the renderers, so if they begin visible, the first press only
    /// enables them again.
    /// </summary>
    private bool isVisible; 

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {   
        if(Input.GetKeyDown("s")) {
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
        // Renderers are gathered on each toggle, so children added later are included.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

        foreach(Renderer renderer in renderers) {
            if (toggle) {
                renderer.enabled = true;
            } else {
                renderer.enabled = false;
            }
        }
    }
}
