/*
 * Turns a connection error into a message for the login form and outlines the code input only when
 * no show matches the entered code.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LoginScreenController : MonoBehaviour
{
    [SerializeField] private GameObject loginForm;
    [SerializeField] private TMP_InputField codeInput;
    private Outline codeInputOutline;

    [SerializeField] private TextMeshProUGUI errorText;

    private void Awake()
    {
        codeInputOutline = codeInput.GetComponent<Outline>();
    }

    private void Start()
    {
        // Start runs after Awake, so the outline has already been fetched when the error is
        // cleared here.
        ClearError();
    }

    public void OnConnectionError(RenmerelWebSocketError connectionError)
    {
        string errorString = "";
        // The outline is switched off first so that only the NoSuchShow case turns it back on; a
        // later error of another kind clears the earlier highlight.
        codeInputOutline.enabled = false;

        switch (connectionError)
        {
            case RenmerelWebSocketError.None:
                errorString = "";
                break;

            case RenmerelWebSocketError.NoSuchShow:
                codeInputOutline.enabled = true;
                errorString = "There is no active show with this code.\nPlease check the code you've entered.";
                break;

            case RenmerelWebSocketError.NetworkError:
                errorString = "Connection failed.\nPlease check your internet connection.";
                break;

            case RenmerelWebSocketError.UnknownError:
            // Any error value not named above falls through to the same generic message as
            // UnknownError.
            default:
                errorString = "Unknown error occured during connection.\nPlease try again later or contact support.";
                break;
        }

        errorText.text = errorString;
    }

    public void ClearError()
    {
        errorText.text = "";
        codeInputOutline.enabled = false;
    }
}
