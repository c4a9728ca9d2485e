/*
 * Serializable sound entry with clip, volume, pitch and loop settings; Source is kept out of the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{

	public string Name;

	public AudioClip Clip;

	[Range(0f, 1f)]
	public float Volume = 1f;
	[Range(0.1f, 3f)]
	public float Pitch = 1f;

	public bool Loop;

	[HideInInspector]
	public AudioSource Source;

} // End of class Sound
