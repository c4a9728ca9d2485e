/*
 * Connection settings for a show; the URLs are built on read from the base URL, the show code and
 * the hash.
 */
using System;

[Serializable]
public class ShowSettings
{
    /// <summary>
    /// The values are joined without URL encoding.
    /// </summary>
    public string messagingUrl => messagingBaseUrl + "/?type=" + type + "&code=" + showCode + "&hash=" + hash;
    public string hashUrl => messagingBaseUrl + "/shows/" + showCode; 
    public string goUrl = "go.showhost.example";
    public string messagingBaseUrl = "https://messaging.showhost.example";
    public string showCode = "";
    public string hash = "";
    public readonly string type = "display";
}
