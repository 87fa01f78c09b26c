/*
 * Plays clips by name through a pool of AudioSource components that it adds to this object as
 * needed. PlayAudio takes the first source that is not playing, or adds a new one, and loads into
 * it the clip that GetClip finds by name. StopAudio and IsPlaying find sources by the name of the
 * clip they hold. A fading stop runs the FadeOut coroutine, which lowers the volume frame by
 * frame, stops the source and puts its volume back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named clips through AudioSources on this object; a clip that is missing plays as a
/// blank placeholder. MasterVolume is the listener's volume.
/// </summary>
public class AudioManager : GlobalSingletonBehaviour<AudioManager>
{
    public enum TypeAudioSource
    {
        Sfx,
        Music
    }

    [SerializeField] private AudioClip[] clips;

    public float SoundsVolume = 0.5f;
    public float HumanClickVolumeOffset = 0.8f;

    private readonly List<AudioSource> sources = new List<AudioSource>();

    /// <summary>
    /// This reads and writes the global AudioListener volume, so it scales every source that is
    /// heard, not only this manager's.
    /// </summary>
    public float MasterVolume
    {
        get { return AudioListener.volume; }
        set { AudioListener.volume = value; }
    }

    /// <summary>
    /// A volume of 0 plays at SoundsVolume; startTime skips into the clip. With ignoreIfPlaying a
    /// clip that is already playing is left alone.
    /// </summary>
    public void PlayAudio(string name, TypeAudioSource type, bool loop, bool ignoreIfPlaying, float volume, float startTime = 0f)
    {
        if (ignoreIfPlaying && IsPlaying(name))
        {
            return;
        }

        // A finished or stopped source is reused. This class only ever adds sources, so the pool
        // grows to the largest number of clips played at once.
        AudioSource source = sources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            sources.Add(source);
        }

        source.clip = GetClip(name);
        source.loop = loop;
        // A volume of 0 or below falls back to SoundsVolume. With the default, PlayAudio(..., 0f)
        // plays at 0.5, so silence cannot be asked for here.
        source.volume = volume > 0f ? volume : SoundsVolume;
        source.Play();
        // Setting time after Play moves the playing source to startTime seconds into the clip.
        source.time = startTime;
    }

    public void StopAudio(string name, float fadeTime)
    {
        foreach (AudioSource source in sources)
        {
            // Every playing source with this clip name is stopped, not only the first.
            if (source.isPlaying && source.clip.name == name)
            {
                if (fadeTime <= 0f)
                {
                    source.Stop();
                }
                else
                {
                    // While it fades, the source still reports isPlaying. IsPlaying stays true and
                    // PlayAudio won't reuse it until FadeOut stops it.
                    StartCoroutine(FadeOut(source, fadeTime));
                }
            }
        }
    }

    public bool IsPlaying(string name)
    {
        return sources.Exists(s => s.isPlaying && s.clip.name == name);
    }

    private IEnumerator FadeOut(AudioSource source, float fadeTime)
    {
        float startVolume = source.volume;
        // With fadeTime 0.5 at 60 frames a second, each frame lowers the volume by about 1/30 of
        // startVolume. t/fadeTime stays below 1 inside the loop, so Stop is what ends the sound.
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            source.volume = Mathf.Lerp(startVolume, 0f, t / fadeTime);
            yield return null;
        }
        source.Stop();
        // The starting volume is restored after Stop so that the source is not left at the faded
        // level.
        source.volume = startVolume;
    }

    private AudioClip GetClip(string name)
    {
        if (clips != null)
        {
            foreach (AudioClip clip in clips)
            {
                if (clip != null && clip.name == name)
                {
                    return clip;
                }
            }
        }
        // A name that is not in the array, or any name when the array is unset, gets a new clip
        // with that name: 44100 samples on one channel at 44100 Hz, so one second long. Because it
        // carries the asked name, IsPlaying and StopAudio still match it.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
