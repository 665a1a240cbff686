/*
 * Keeps one sound manager alive across scenes and gives each configured Sound its own
 * AudioSource, built from its clip, volume, pitch and loop settings. It then starts the sound
 * named BGM. play and stop look sounds up by name.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume;
    [Range(0f, 1f)]
    public float pitch;
    [HideInInspector]
    public AudioSource source;
    public bool loop;

}

public class SoundManager : MonoBehaviour
{
    public Sound[] sounds;
    /// <summary>
    /// The first instance to wake becomes the shared instance; later ones destroy their GameObject.
    /// </summary>
    public static SoundManager _soundManager;

    private void Awake()
    {
        if (_soundManager == null)
        {
            _soundManager = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        foreach (Sound Sound in sounds)
        {
            Sound.source = gameObject.AddComponent<AudioSource>();
            Sound.source.clip = Sound.clip;
            Sound.source.volume = Sound.volume;
            Sound.source.pitch = Sound.pitch;
            Sound.source.loop = Sound.loop;
        }

        play("BGM");
    }

    public void play(string name)
    {
        Debug.Log("11111111play"+ name);

        // Array.Find returns the first match, or null when no name matches, which throws here.
        Array.Find(sounds, Sound => Sound.name == name).source.Play();
    }
    public void stop(string name)
    {

        Array.Find(sounds, Sound => Sound.name == name).source.Stop();
    }

    public static void PlayBtn()
    {
    }
}
