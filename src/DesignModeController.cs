/*
 * Shows the first child object, hidden on wake, only while the show is not live.
 */
using UnityEngine;

public class DesignModeController : MonoBehaviour
{
    private GameObject canvas;

    private void Awake()
    {
        canvas = transform.GetChild(0).gameObject;
        canvas.SetActive(false);
    }

    public void OnLiveChanged(bool live)
    {
        canvas.SetActive(!live);
    }
}
