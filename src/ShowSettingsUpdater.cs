/*
 * Fills the input field with the stored show code at start and, on request, writes the field's
 * text back as the show code.
 */
using TMPro;
using UnityEngine;
using UnityAtoms.Renmerel;

public class ShowSettingsUpdater : MonoBehaviour
{
    [SerializeField] private ShowSettingsVariable showSettings;

    private TMP_InputField tmpInputField;

    private void Start()
    {
        tmpInputField = GetComponent<TMP_InputField>();
        tmpInputField.text = showSettings.Value.showCode;
    }

    public void SetShowCode()
    {
        // A whole new value is assigned, not fields of the current one edited, so the change goes
        // through the variable's Value setter; hash and messaging base URL are carried over.
        showSettings.Value = new ShowSettings
        {
            hash = showSettings.Value.hash,
            messagingBaseUrl = showSettings.Value.messagingBaseUrl,
            showCode = tmpInputField.text
        };
    }
}
