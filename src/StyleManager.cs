/*
 * Applies display styles sent over messaging and downloads the logo texture when it changes. Style
 * settings and logo are published together, so while a download is pending both wait for it.
 * latestLogo discards results from downloads that a newer style change has overtaken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityAtoms;
using UnityAtoms.Renmerel;
using UnityEngine.Networking;

public class StyleManager : MonoBehaviour
{    
    [SerializeField]
    StyleSettingsVariable styleSettings;

    [SerializeField]
    LogoVariable logo;

    RenmerelMessageSubscriber<AlretroStyle> styleSubscriber;

    // The logo of the latest style change; a download for an earlier one is not applied.
    Logo latestLogo;

    void Awake()
    {
        // No target object is given, so messages are only handed to OnStyleChanged and are not
        // saved anywhere.
        styleSubscriber = new RenmerelMessageSubscriber<AlretroStyle>("style", "displayStyle");
        styleSubscriber.SubscribeChanges(OnStyleChanged);
    }

    void OnDestroy()
    {
        styleSubscriber.Dispose();
    }

    void OnStyleChanged(AlretroStyle newStyle) {
        StyleSettings newStyleSettings = new StyleSettings {
            styleItems = newStyle.flattenItems
        };
        // Starting from the current texture lets an unchanged logo URL keep its image without a
        // new download.
        Logo newLogo = new Logo {
            visible = newStyle.logo.active,
            url = newStyle.logo.url,
            texture = logo.Value.texture
        };
        latestLogo = newLogo;

        if (newStyle.logo.active) {
            // Load new logo on style change
            if (logo.Value.url != newStyle.logo.url || logo.Value.texture == null) {
                StartCoroutine(DownloadLogo(newLogo.url, (Texture2D texture) => {
                    if (newLogo != latestLogo) {
                        return;
                    }
                    // A failed download still applies the style and keeps the previous texture.
                    if (texture != null) {
                        newLogo.texture = texture;
                    }
                    logo.Value = newLogo;
                    styleSettings.Value = newStyleSettings;
                }));
                return;
            }
        }

        logo.Value = newLogo;
        styleSettings.Value = newStyleSettings;
    }

    IEnumerator DownloadLogo(string url, Action<Texture2D> cb)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            // Errors pass null to the callback so that OnStyleChanged can still apply the style.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
                cb(null);
            }
            else
            {
                // Get downloaded texture
                cb(DownloadHandlerTexture.GetContent(uwr));
            }
        }
    }
}
