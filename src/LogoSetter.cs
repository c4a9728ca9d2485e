/*
 * Shows a logo on this object's Image, or hides the Image when the logo is not visible or has no
 * texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoSetter : MonoBehaviour
{
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    public void OnLogoChanged(Logo logo)
    {
        if (logo.visible && logo.texture != null)
        {
            image.enabled = true;
            Texture2D tex = logo.texture;
            // The sprite covers the whole texture, pivoted at its centre, at 100 pixels per unit.
            image.sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f);
            return;
        }

        image.enabled = false;
    }
}
