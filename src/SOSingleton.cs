/*
 * Base that gives a ScriptableObject type a lazily loaded Instance. On first access it loads every
 * T asset from Resources, keeps the first one, and logs an error when none or several are found.
 */
using UnityEngine;
using System.Linq;

public abstract class SOSingleton<T> : ScriptableObject where T : ScriptableObject
{
    /// <summary>
    /// Static per closed generic type, so each T caches its own instance.
    /// </summary>
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                var title = typeof(T);
                var instances = Resources.LoadAll<T>(string.Empty);

                _instance = instances.FirstOrDefault();

                // If nothing is found, the field stays null and the next access searches Resources
                // again.
                if (_instance == null)
                {
                    Debug.LogErrorFormat("[ScriptableSingleton] No instance of {0} found!", title.ToString());
                }

                else if (instances.Length > 1)
                {
                    Debug.LogErrorFormat("[ScriptableSingleton] Multiple instances of {0} found!", title.ToString());
                }

                else
                {
                    Debug.LogFormat("[ScriptableSingleton] An instance of {0} was found!", title.ToString());
                }
            }

            return _instance;
        }
    }
}
