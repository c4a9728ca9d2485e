/*
 * Asset listing jigs, each an id with its scene names, with lookup by id.
 */
using System.Linq;
using UnityEngine;


[CreateAssetMenu(fileName = "New Jig Directory", menuName = "Jig Directory", order = 57)]
[System.Serializable]
public class JigDirectory: ScriptableObject
{
    public JigScene[] items;

    public bool HasJig(string jigID)
    {
        return items.Any(scene => scene.id == jigID);
    }
    public JigScene GetJig(string jigID)
    {
        // Returns the first match and throws InvalidOperationException when no id matches, so
        // check with HasJig first.
        return items.First(scene => scene.id == jigID);
    }
}

[System.Serializable]
public class JigScene
{
    public string id;
    public string[] scenes;
}
