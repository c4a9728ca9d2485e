using UnityEngine;
using Newtonsoft.Json;

public static class RenmerelMessageHandler
{
	[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "SendAlretroMessage")]
	private static extern void SendAlretroMessage(string module, string action, string payload = "null");

    public static void SendMessage(string module, string action) {
#if UNITY_WEBGL && !UNITY_EDITOR
        SendAlretroMessage(module, action);
#endif
    }

    public static void SendMessage(string module, string action, object payload) {
        var json = JsonConvert.SerializeObject(payload);
#if UNITY_WEBGL && !UNITY_EDITOR
        SendAlretroMessage(module, action, json);
#endif
    }
}
