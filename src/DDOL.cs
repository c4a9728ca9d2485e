/*
 * Keeps the first GameObject with a given name alive across scene loads and destroys any later
 * object with that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class DDOL : MonoBehaviour
{
    static HashSet<string> gameObjects = new HashSet<string>();

    void Awake()
    {
      if(gameObjects.Contains(gameObject.name))
      {
        Destroy(this.gameObject);
      }
      else
      {
        gameObjects.Add(gameObject.name);
        DontDestroyOnLoad(this.gameObject);
      }
    }
}
