// Stand-in for TextMesh Pro: texts and the input field keep their text; new text is printed.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        string content = "";
        public string text { get => content; set => Engine.ShowText(this, ref content, value); }
    }

    public class TMP_InputField : MonoBehaviour
    {
        string content = "";
        public string text { get => content; set => Engine.ShowText(this, ref content, value); }
        /// <summary>Invoked by the host when the typing in the field ends.</summary>
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
