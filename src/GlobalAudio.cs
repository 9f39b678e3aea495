/*
 * Plays background music and sound effects through AudioSources on a persistent object built by
 * the static constructor. That object gets one looping music source and soundCount pooled effect
 * sources. Saved preferences set their volumes. Effects are simply on or off. Music volume fades
 * toward a target level in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalAudio : MonoBehaviour
{
    public enum SoundType { SoundType_Defeat, SoundType_Victory, SoundType_Dig, SoundType_Craze, SoundType_FastTime, SoundType_Cave, SoundType_Pick, SoundType_All };

    static GameObject instance;
    static AudioSource audioBGM;

    static List<AudioSource> audioSounds = new List<AudioSource>();
    static int soundCount = 10;

    /// <summary>
    /// The music volume that Update fades toward.
    /// </summary>
    static float bgmV = 0;
    static GlobalAudio()
    {
        instance = new GameObject("GlobalAudio");
        instance.AddComponent<GlobalAudio>();
        DontDestroyOnLoad(instance);

        audioBGM = instance.AddComponent<AudioSource>();
        audioBGM.loop = true;

        for (int i = 0; i < soundCount; i++)
        {
            audioSounds.Add(instance.AddComponent<AudioSource>());
        }
        SoundVolume(GlobalPrefs.VolumeSound());
        BGMVolume(GlobalPrefs.VolumeBGM());
    }

    public static void SoundVolume(bool v)
    {
        for (int i = 0; i < soundCount; i++)
        {
            audioSounds[i].volume = v ? 1 : 0;
        }
        GlobalPrefs.VolumeSound(v);
    }

    public static void BGMVolume(bool v)
    {
        BGMVolume(v ? 1 : 0, true);
        GlobalPrefs.VolumeBGM(v);
    }
    /// <summary>
    /// With isNow false, only the target changes. Update then moves the volume by deltaTime per
    /// frame, so a fade from 1 to 0.3 takes about 0.7 seconds.
    /// </summary>
    public static void BGMVolume(float bgmVv, bool isNow = false)
    {
        bgmV = bgmVv;
        if (isNow)
            audioBGM.volume = bgmV;
    }

    public void Update()
    {
        if (audioBGM == null)
            return;
        // While music is switched off, no fade runs, so the zero set by BGMVolume(bool) stays in
        // place.
        if (!GlobalPrefs.VolumeBGM()) return;
        if (audioBGM.volume > bgmV)
        {
            audioBGM.volume = Mathf.Max(audioBGM.volume - Time.deltaTime, bgmV);
        }
        else if (audioBGM.volume < bgmV)
        {
            audioBGM.volume = Mathf.Min(audioBGM.volume + Time.deltaTime, bgmV);
        }
    }

    public static void playSound(SoundType type = SoundType.SoundType_Defeat)
    {
        AudioSource au = null;
        int i;
        // Takes the first idle source. When all of them are busy, the sound is dropped.
        for (i = 0; i < soundCount; i++)
        {
            if (!audioSounds[i].isPlaying)
            {
                au = audioSounds[i];
                break;
            }
        }

        if (au == null)
        {
            return;
        }

        // The path comes from the enum's number; for example, SoundType_Dig gives "Audio/sound2".
        UnityEngine.AudioClip clip = GlobalResources.resourceForKey("Audio/sound" + ((int)type).ToString()) as AudioClip;
        if (clip != null)
        {
            au.PlayOneShot(clip);
        }
    }

    public static void playBGM(bool play, int t = 0)
    {
        // A clip is loaded only while none is set. After that, a different t has no effect.
        if (audioBGM.clip == null)
        {
            UnityEngine.AudioClip clip = GlobalResources.resourceForKey("Audio/BGM" + t.ToString()) as AudioClip;
            if (clip != null)
                audioBGM.clip = clip;
        }

        if (play)
        {
            audioBGM.Play();
        }
        else if (audioBGM.isPlaying)
        {
            audioBGM.Stop();
        }
    }
}
