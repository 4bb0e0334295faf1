using UnityEngine;

/// <summary>
/// Music on one source and effects on two more, each with its clip list. The mute flag is static,
/// so it holds across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager obj;
    public static bool ismutesound;

    [SerializeField]
    private AudioSource musicSource, source2, source3;
    [SerializeField]
    private AudioClip[] bgClips, source2Clips, source3Clips;

    void Awake()
    {
        obj = this;
        musicSource.mute = ismutesound;
        source2.mute = ismutesound;
        source3.mute = ismutesound;
    }

    public void PlayBgOf(int index, bool loop = true)
    {
        musicSource.clip = bgClips[index];
        musicSource.loop = loop;
        musicSource.Play();
    }

    public void PauseBgOf(int index)
    {
        musicSource.Pause();
    }

    public void PlaySource2Clip(int index, float delay = 0)
    {
        source2.clip = source2Clips[index];
        source2.PlayDelayed(delay);
    }

    /// <summary>
    /// Plays clip index of the third source; character and note only say who asked.
    /// </summary>
    public void PlaySource3Clip(int index, int character, string note)
    {
        source3.clip = source3Clips[index];
        source3.Play();
    }

    public void EnableSounds()
    {
        ismutesound = false;
        source2.mute = false;
        source3.mute = false;
    }

    public void DisableSounds()
    {
        ismutesound = true;
        source2.mute = true;
        source3.mute = true;
    }

    public void EnableMusic()
    {
        musicSource.mute = false;
    }

    public void DisableMusic()
    {
        musicSource.mute = true;
    }
}
