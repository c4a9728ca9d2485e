/*
 * Sets up messaging for the app. Awake can redirect the messaging base URL through the
 * MESSAGING_HOST environment variable. ConnectMessaging fetches a hash for the show code and only
 * then opens the web socket, and quitting the application disconnects it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityAtoms;
using UnityAtoms.Renmerel;

public class RenmerelController : MonoBehaviour
{
    [SerializeField]
    ShowSettingsVariable showSettings;

    bool paused = false;

    void Awake()
    {
        string messagingHost = Environment.GetEnvironmentVariable("MESSAGING_HOST");
        
        if (!String.IsNullOrEmpty(messagingHost)) {
            showSettings.Value.messagingBaseUrl = "https://" + messagingHost;
        }
    }

    void Start()
    {
        Debug.Log("RenmerelController started");
        RenmerelMessageHandler.SendMessage("main", "loaded");
    }

    void OnDestroy()
    {

    }

    void OnApplicationQuit()
    {
        SOSingleton<RenmerelWebSocket>.Instance.Disconnect();
    }
    
    public void ConnectMessaging()
    {
        StartCoroutine(GetHashAndConnect());
    }

    IEnumerator GetHashAndConnect()
    {
        string hash = null;
        yield return SOSingleton<RenmerelWebSocket>.Instance.GetHash(showSettings.Value.messagingBaseUrl, showSettings.Value.showCode, (string result) => {
            hash = result;
        });

        // GetHash does not call back on network or HTTP errors and passes null for a reply without
        // a hash, so in either case no connection is attempted.
        if (hash != null)
        {
            showSettings.Value.hash = hash;
            SOSingleton<RenmerelWebSocket>.Instance.Connect(showSettings.Value.messagingUrl);
        }
    }
    
    void PauseGame()
    {
        // The flag makes repeated pause or resume calls do nothing.
        if (paused) {
            return;
        }
        paused = true;
        Time.timeScale = 0;
    }

    void ResumeGame()
    {
        if (!paused) {
            return;
        }
        paused = false;
        Time.timeScale = 1;
    }
}
