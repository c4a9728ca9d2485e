using TMPro;
using UnityEngine;

public class VersionTextSetter : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI versionText;

    private void Awake()
    {
        // The serialized field is always overwritten here, so this object must carry its own
        // TextMeshProUGUI or the next line throws.
        versionText = GetComponent<TextMeshProUGUI>();
        versionText.text = Application.version;
    }
}
