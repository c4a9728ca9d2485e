// Stand-in for UnityEngine's audio: sources keep their settings and print what is played or stopped.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        float sourceVolume = 1;

        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it also turns false when a non-looping clip
        /// finishes.
        /// </summary>
        public bool isPlaying { get; private set; }
        public float volume { get => sourceVolume; set => sourceVolume = System.Math.Clamp(value, 0, 1); }

        public void Play()
        {
            isPlaying = true;
            Engine.Show("sound " + clip?.name + " played");
        }

        public void PlayOneShot(AudioClip clip) => Engine.Show("sound " + clip?.name + " played once");

        public void Stop()
        {
            isPlaying = false;
            Engine.Show("sound " + clip?.name + " stopped");
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }
}
namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object { }
}
