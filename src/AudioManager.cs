/*
 * Keeps one persistent AudioManager that plays sounds by name, each backed by its own AudioSource
 * added to this object. Init must run before Play, PlayOneShot, Stop or FadeOut, because those
 * find the name in Sounds and use the Source that Init created. An unknown name only logs a
 * warning.
 */
using System;
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public Sound[] Sounds;

    private void Awake()
    {
        // A second AudioManager, such as one in a scene loaded later, destroys itself so that
        // Instance keeps pointing at the first.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    public void Init(Sound[] sounds)
    {
        // Destroys the AudioSources of the previous sound set before replacing it, so repeated
        // Init calls do not pile up components.
        Clear();

        this.Sounds = sounds;
        foreach (Sound s in Sounds)
        {
            s.Source = gameObject.AddComponent<AudioSource>();
            s.Source.clip = s.Clip;
            s.Source.loop = s.Loop;
            s.Source.volume = s.Volume;
            s.Source.pitch = s.Pitch;
        }
    }

    public void Play(string sound)
    {
        Sound s = Array.Find(Sounds, item => item.Name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        s.Source.Play();
    }

    public void PlayOneShot(string sound)
    {
        Sound s = Array.Find(Sounds, item => item.Name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        // Unlike Play, this does not restart the source, so overlapping calls layer the clip.
        s.Source.PlayOneShot(s.Clip);
    }

    public void Stop(string sound)
    {
        Sound s = Array.Find(Sounds, item => item.Name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        s.Source.Stop();
    }

    /// <param name="sound">The name of the sound to fade out</param>
    /// <param name="fadeTime">The time the fade takes, in seconds</param>
    public IEnumerator FadeOut(string sound, float fadeTime)
    {
        Sound s = Array.Find(Sounds, item => item.Name == sound);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            yield break;
        }

        float startVolume = s.Source.volume;

        // Takes startVolume/fadeTime off per second. Starting at 0.8 with fadeTime 2 at 60 frames
        // per second removes about 0.0067 per frame, reaching zero after roughly 120 frames.
        while (s.Source.volume > 0)
        {
            s.Source.volume -= startVolume * Time.deltaTime / fadeTime;
            yield return null;
        }

        // Restoring the original volume after stopping means the next Play starts at the old
        // level.
        s.Source.Stop();
        s.Source.volume = startVolume;
    }

    public void StopAll()
    {
        foreach (Sound s in Sounds)
            if (s.Source != null)
            {
                s.Source.Stop();
            }
    }

    private void Clear()
    {
        foreach (Sound s in Sounds)
            Destroy(s.Source);
    }
}
