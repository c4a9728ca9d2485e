/*
 * Loads and unloads groups of additive scenes called jigs as the messaging server's mixer state
 * changes. The subscriber created in Start passes each mixer message to OnMixerChanged, which
 * looks only at the first jig of the first group and starts a LoadJig or UnloadJig coroutine.
 * currentJig is the state those coroutines share: it names the jig whose scenes are loaded. Both
 * coroutines stop all sounds first and report the result to the hosting page through
 * RenmerelMessageHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.Soundy;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MixerGroup {
    public string groupId;
    public MixerGroupItem[] jigs;
}

public class MixerGroupItem {
    public string id;
    public string type;
}

public class MixerController : MonoBehaviour
{
    [SerializeField]
    GameObject loginScreen;

    [SerializeField]
    GameObject loadingScreen;

    [SerializeField]
    JigDirectory jigDirectory;

    string currentJig;
    
    MixerGroup[] groups;
    RenmerelMessageSubscriber<MixerGroup[]> mixerSubscriber;

    void Awake()
    {
        // Gives the subscriber in Start a non-null array to hold as its target.
        groups = new MixerGroup[0];
    }

    void Start()
    {
        mixerSubscriber = new RenmerelMessageSubscriber<MixerGroup[]>("mixer", "display-jigs", ref groups);
        mixerSubscriber.SubscribeChanges(OnMixerChanged);
    }

    void OnDestroy() {
        if (mixerSubscriber != null) {
            mixerSubscriber.Dispose();
        }
    }

    public void OnConnected()
    {
        loadingScreen.SetActive(true);
        loginScreen.SetActive(false);
    }

    void OnMixerChanged(MixerGroup[] groups)
    {
        // The groups parameter is the parsed message and hides the field of the same name. An
        // empty jigs array means no jig is active, so the current one is unloaded.
        if (groups.Length == 0 || groups[0].jigs == null) {
            Debug.LogWarning("Missing jig information in mixer message");
            return;
        }

        if (groups[0].jigs.Length == 0) {
            Debug.Log("Mixer message: no active jig");
            if (currentJig != null) {
                StartCoroutine(UnloadJig(currentJig));
            }
            return;
        }

        MixerGroupItem menuItem = groups[0].jigs[0];
        Debug.Log("Mixer message: " + menuItem.id + ", " + menuItem.type + ".");

        if (jigDirectory.HasJig(menuItem.type)) {
            // load jig
            StartCoroutine(LoadJig(menuItem.type));
        } else {
            Debug.Log("Missing or unknown jig type: " + menuItem.type + ".");
            if (currentJig != null) {
                StartCoroutine(UnloadJig(currentJig));
            }
        }
    }

    IEnumerator LoadJig(string jigScene)
    {
        Debug.Log("Loading jig: " + jigScene);

        // Asking for the jig that is already loaded does nothing, so a repeated mixer message does
        // not reload its scenes.
        if (currentJig != jigScene) {
            if (SoundyManager.Instance != null) {
                SoundyManager.StopAllSounds();
            }

            // AudioManager.Instance must already exist here.
            AudioManager.Instance.StopAll();
        } else {
            yield break;
        }

        if (currentJig != null) {
            yield return StartCoroutine(UnloadJig(currentJig));
        }

        // Set before loading to prevent it being unloaded later if this coroutine gets interrupted
        currentJig = jigScene;
        var jig = jigDirectory.GetJig(jigScene);
        foreach (String scene in jig.scenes)
        {
            yield return SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        }
        // The loading screen stays up from OnConnected or UnloadJig until the last scene of the
        // new jig has loaded.
        loadingScreen.SetActive(false);
        RenmerelMessageHandler.SendMessage(jigScene, "loaded");
    }

    IEnumerator UnloadJig(string jigScene)
    {
        Debug.Log("Unloading jig: " + jigScene);

        if (SoundyManager.Instance != null) {
            SoundyManager.StopAllSounds();
        }
        AudioManager.Instance.StopAll();

        currentJig = null;
        loadingScreen.SetActive(true);

        var jig = jigDirectory.GetJig(jigScene);
        // Scenes are unloaded in the reverse of the order in which LoadJig loaded them.
        for (int i = jig.scenes.Length-1; i >= 0; i--) {
            yield return SceneManager.UnloadSceneAsync(jig.scenes[i]);
        }

        RenmerelMessageHandler.SendMessage(jigScene, "unloaded");
    }
}
