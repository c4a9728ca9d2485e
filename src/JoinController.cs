/*
 * Keeps the first child canvas hidden until a connection is made, then fills the join text's
 * placeholders from the show settings and shows it. The join-guide handler only logs the new
 * value.
 */
using UnityEngine;
using UnityAtoms.Renmerel;
using UnityAtoms;
using TMPro;

public class JoinController : MonoBehaviour
{
    private GameObject joinCanvas;

    [SerializeField] private ShowSettingsVariable showSettings;
    [SerializeField] private BoolVariable joinGuideVisible;
    [SerializeField] private TextMeshProUGUI joinText;

    private void Awake()
    {
        joinCanvas = transform.GetChild(0).gameObject;
        joinCanvas.SetActive(false);
    }

    public void OnConnected()
    {
        // The placeholders are replaced in the text component itself, so after the first call they
        // are gone and a later call finds nothing to replace.
        string joinString = joinText.text;
        joinString = joinString.Replace("<URL>", showSettings.Value.goUrl);
        joinString = joinString.Replace("<CODE>", showSettings.Value.showCode);
        joinText.text = joinString;
        joinCanvas.SetActive(true);
    }

    public void OnJoinGuideVisibleChanged(bool joinGuideVisible)
    {
        Debug.Log($"Join guide visible: {joinGuideVisible}.");
    }
}
