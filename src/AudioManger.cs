/*
 * Plays one-shot sounds and looping music by turning each enum member into a clip file name and
 * loading it once from Resources. Sounds and music share the clip cache in GetClip. Each sound
 * name gets its own AudioSource, added to this GameObject the first time that name is played.
 * Music uses a single looping source. Callers reach this through Instance, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sounds and music by name; clips come from Resources/Sound/&lt;name&gt;. One AudioSource per sound
/// name, so a sound restarts when played again and can be stopped by name.
/// </summary>
public class AudioManger : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is unusable before then; if several instances wake, the last one wins.
    /// </summary>
    public static AudioManger Instance;

    /// <summary>
    /// PlaySound passes each member's ToString() as the clip name, so renaming a member changes
    /// which file under Resources/Sound it loads.
    /// </summary>
    public enum SoundName
    {
        ButtonClick,
        Jump,
        SecondJump,
        Exert,
        Hurt,
        Bang,
        Get,
        GetCoin,
        GetScore,
        GetPower,
        CoinCollision,
        MoneyLash,
        Magnet,
        Fly,
        Shield,
        ShieldBroken,
        HighJump,
        Roll,
        Perfect,
        HitBat,
        HitBaer,
        HitAilei,
        HitBulai,
        RoleMidLevelSkill,
        AotemanDiaokeng,
        AotemanXueping,
    }

    public enum MusicName
    {
        GameBackground,
    }

    AudioSource musicSource;
    /// <summary>
    /// Keyed by sound name; nothing here removes an entry, so there is one source per distinct name
    /// ever played.
    /// </summary>
    Dictionary<string, AudioSource> soundSourceDic = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Stores whatever Resources.Load returned, null included, so a missing file is looked up only
    /// once and later plays of it return early.
    /// </summary>
    Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();

    void Awake()
    {
        Instance = this;
    }

    AudioClip GetClip(string clipName)
    {
        AudioClip clip;
        if (!clipDic.TryGetValue(clipName, out clip))
        {
            clip = Resources.Load<AudioClip>("Sound/" + clipName);
            clipDic[clipName] = clip;
        }
        return clip;
    }

    public void PlaySound(SoundName soundName)
    {
        PlaySoundByName(soundName.ToString());
    }

    public void PlaySoundByName(string soundName)
    {
        if (string.IsNullOrEmpty(soundName))
        {
            return;
        }
        AudioClip clip = GetClip(soundName);
        if (clip == null)
        {
            return;
        }
        AudioSource source;
        if (!soundSourceDic.TryGetValue(soundName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.loop = false;
            soundSourceDic[soundName] = source;
        }
        // Setting the clip and calling Play on a source that is already playing restarts it from
        // the beginning rather than layering a second copy.
        source.clip = clip;
        source.Play();
    }

    public void StopSound(SoundName soundName)
    {
        AudioSource source;
        // A sound that was never played has no source, so stopping it does nothing.
        if (soundSourceDic.TryGetValue(soundName.ToString(), out source))
        {
            source.Stop();
        }
    }

    public void PlayMusic(MusicName musicName)
    {
        AudioClip clip = GetClip(musicName.ToString());
        if (clip == null)
        {
            return;
        }
        // The one music source is reused, so a second PlayMusic swaps the clip and restarts, never
        // overlapping two tracks.
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }
}
