/*
 * Optionally hides a target at start, then flips its active state whenever the configured key is
 * pressed.
 */
using UnityEngine;
using TMPro;

public class ToggleWithKey : MonoBehaviour
{
    [SerializeField] private GameObject target;
    [SerializeField] private string key;
    [SerializeField] private bool hideOnStart;

    void Start()
    {
        if(hideOnStart)
        {
            target.SetActive(false); 
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(key))
        {
            // Uses activeSelf, so the toggle follows the target's own flag even when a parent is
            // inactive.
            target.SetActive(!target.activeSelf);
        }
    }
}
