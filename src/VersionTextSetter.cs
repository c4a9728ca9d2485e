using TMPro;
using UnityEngine;

public class VersionTextSetter : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI versionText;

    private void Awake()
    {
        // Without a text assigned in the inspector, this object's own TextMeshProUGUI is used.
        if (versionText == null)
        {
            versionText = GetComponent<TextMeshProUGUI>();
        }
        versionText.text = Application.version;
    }
}
