// Stand-in for the post-processing stack v2: a volume's profile holds effect settings that can be
// switched on and off. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class BoolParameter
    {
        public bool value;
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings { }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSettings) where T : PostProcessEffectSettings
        {
            outSettings = settings.OfType<T>().FirstOrDefault();
            return outSettings != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
