// Stand-in for Unity UI (UnityEngine.UI): Text, Image and Outline; what a viewer would see is printed.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string content = "";
        public string text { get => content; set => Engine.ShowText(this, ref content, value); }
    }

    public class Image : MonoBehaviour
    {
        Sprite shown;

        public Sprite sprite
        {
            get => shown;
            set
            {
                shown = value;
                // Unlike Unity, assigning a sprite here prints it as shown.
                if (isActiveAndEnabled) OnEnable();
            }
        }

        void OnEnable()
        {
            if (shown != null) Engine.Show($"{name}: image shown ({shown.rect.width}x{shown.rect.height})");
        }

        void OnDisable() => Engine.Show(name + ": image hidden");
    }

    public class Outline : MonoBehaviour { }
}
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
