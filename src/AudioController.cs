/*
 * Plays all of the game's audio through one GameObject: a looping music source and a fixed pool of
 * non-looping sources that are created in Awake. Effects go to the first idle pool source, and a
 * sound is dropped when every source is busy. The castle fire loop borrows a pool source until it
 * is stopped. Music and fire volume changes run through the FadeAudio coroutine, and each of the
 * two tracked coroutine fields holds the fade in progress so that a new request can cancel it
 * first. AudioInGameLevel and FireLoopLevel only rise until ResetAudioInGame sets them back to
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : PineGameObject
{
    public static AudioController Instance;
    public AudioSource MusicSource { get; private set; }
    public AudioSource[] AudioSources { get; private set; }
    public AudioSource FireLoopAudioSource { get; private set; }
    
    [Header("Max Audio Source Tracks")]
    public int MaxAudioTracks = 5;
    public const float ATK_DIE_SOUND_VOLUME = 0.5f;
    public const float MUSIC_VOLUME = 0.5f;
    public int AudioInGameLevel { get; private set; }
    public int FireLoopLevel { get; private set; }

    /// <summary>
    /// Fire loop volumes. Level 2 uses FIRE_LEVEL_2, and every other level uses FIRE_LEVEL_1.
    /// </summary>
    public const float FIRE_LEVEL_1 = 0.5f;
    public const float FIRE_LEVEL_2 = 1f;

    /// <summary>
    /// Holds the music fade in progress so a later music call can stop it before it starts its own.
    /// </summary>
    private Coroutine _MusicCoroutine = null;
    private Coroutine _FireCoroutine = null;
    protected override void Awake()
    {
        base.Awake();

        CreateSingleton(ref Instance);

        MusicSource = gameObject.AddComponent<AudioSource>();
        MusicSource.loop = true;
        MusicSource.playOnAwake = false;
        MusicSource.spatialBlend = 0;

        // The pool is built on the same GameObject as MusicSource, and every source has
        // spatialBlend 0, so all sounds play as plain 2D sound.
        AudioSources = new AudioSource[MaxAudioTracks];
        for (int i = 0; i < MaxAudioTracks; i++)
        {
            AudioSource temp = gameObject.AddComponent<AudioSource>();
            temp.loop = false;
            temp.playOnAwake = false;
            temp.spatialBlend = 0;
            AudioSources[i] = temp;
        }
    }

    /// <summary>
    /// Muted sound or a fully busy pool means the clip is silently skipped. A source held by the
    /// fire loop is playing, so the loop below never picks it.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        if (PlayerData.Instance.PlayerDataFile.IsSoundMute)
        {
            return;
        }
        int audioSourcesCount = AudioSources.Length;
        for (int i = 0; i < audioSourcesCount; i++)
        {
            AudioSource source = AudioSources[i];
            if (!source.isPlaying)
            {
                // PlayOneShot is scaled by the source volume, so this sets the loudness of this
                // shot.
                source.volume = volume;
                source.PlayOneShot(clip);
                break;
            }
        }
    }

    public void PlaySoldierAtkSound(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        // The callback gets both the attack and die clips and uses only the attack clip.
        PlayBasicSoundSoldier(soldierRace, soldierClass, (atkClip, dieClip) =>
        {
            PlaySound(atkClip, ATK_DIE_SOUND_VOLUME);
        });
    }
    public void PlaySoldierDieSound(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        PlayBasicSoundSoldier(soldierRace, soldierClass, (atkClip, dieClip) =>
        {
            PlaySound(dieClip, ATK_DIE_SOUND_VOLUME);
        });
    }

    /// <summary>
    /// Looks up the attack and die clip pair for a race and class and passes both to the callback.
    /// Any race and class pair not listed below never calls the callback, so no sound plays.
    /// </summary>
    public void PlayBasicSoundSoldier(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, Action<AudioClip, AudioClip> playSoldierSound)
    {
        if (soldierRace == SOLDIER_RACE.HUMAN)
        {
            switch (soldierClass)
            {
                case SOLDIER_CLASS.SWORDMAN:
                    playSoldierSound(AudioClipDefines.Instance.ATK_SWORDMAN, AudioClipDefines.Instance.DIE_SWORDMAN);
                    break;
                case SOLDIER_CLASS.GUNNER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_GUNNER, AudioClipDefines.Instance.DIE_GUNNER);
                    break;
                case SOLDIER_CLASS.GIANT:
                    playSoldierSound(AudioClipDefines.Instance.ATK_GIANT, AudioClipDefines.Instance.DIE_GIANT);
                    break;
                case SOLDIER_CLASS.CAVALRY:
                    playSoldierSound(AudioClipDefines.Instance.ATK_CAVALRY, AudioClipDefines.Instance.DIE_CAVALRY);
                    break;
                case SOLDIER_CLASS.PRIEST:
                    playSoldierSound(AudioClipDefines.Instance.ATK_WIZARD_SORCERESS, AudioClipDefines.Instance.DIE_WIZARD_SORCERESS);
                    break;
                case SOLDIER_CLASS.LANCER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_LANCER, AudioClipDefines.Instance.DIE_LANCER);
                    break;
                case SOLDIER_CLASS.BALLOON:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BALLOON, AudioClipDefines.Instance.DIE_BALLOON);
                    break;
                case SOLDIER_CLASS.GLADIATOR:
                    playSoldierSound(AudioClipDefines.Instance.ATK_INFANTRY, AudioClipDefines.Instance.DIE_INFANTRY);
                    break;
            }
        }
        else if (soldierRace == SOLDIER_RACE.ELF)
        {
            switch (soldierClass)
            {
                case SOLDIER_CLASS.HUNTRESS:
                    playSoldierSound(AudioClipDefines.Instance.ATK_HUNTRESS, AudioClipDefines.Instance.DIE_HUNTRESS);
                    break;
                case SOLDIER_CLASS.DRUID:
                    playSoldierSound(AudioClipDefines.Instance.ATK_DRUID, AudioClipDefines.Instance.DIE_DRUID);
                    break;
                case SOLDIER_CLASS.CENTAURUS:
                    playSoldierSound(AudioClipDefines.Instance.ATK_CENTAUR, AudioClipDefines.Instance.DIE_CENTAUR);
                    break;
                case SOLDIER_CLASS.TREANT:
                    playSoldierSound(AudioClipDefines.Instance.ATK_TREANT, AudioClipDefines.Instance.DIE_TREANT);
                    break;
                case SOLDIER_CLASS.GROVE:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BUSH, AudioClipDefines.Instance.DIE_BUSH);
                    break;
                case SOLDIER_CLASS.ANGEL:
                    playSoldierSound(AudioClipDefines.Instance.ATK_GUARDIAN, AudioClipDefines.Instance.DIE_GUARDIAN);
                    break;
                case SOLDIER_CLASS.TREANT_MINION:
                    playSoldierSound(AudioClipDefines.Instance.ATK_TREANT_MINION, AudioClipDefines.Instance.DIE_TREANT_MINION);
                    break;
            }
        }
        else if (soldierRace == SOLDIER_RACE.ORC)
        {
            switch (soldierClass)
            {
                case SOLDIER_CLASS.BEAST:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BEAST, AudioClipDefines.Instance.DIE_BEAST);
                    break;
                case SOLDIER_CLASS.SPEARMAN:
                    playSoldierSound(AudioClipDefines.Instance.ATK_AXE_THROWER, AudioClipDefines.Instance.DIE_AXE_THROWER);
                    break;
                case SOLDIER_CLASS.SHAMAN:
                    playSoldierSound(AudioClipDefines.Instance.ATK_SHAMAN, AudioClipDefines.Instance.DIE_SHAMAN);
                    break;
                case SOLDIER_CLASS.RIDER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_RIDER, AudioClipDefines.Instance.DIE_RIDER);
                    break;
                case SOLDIER_CLASS.AXE:
                    playSoldierSound(AudioClipDefines.Instance.ATK_AXE, AudioClipDefines.Instance.DIE_AXE);
                    break;
                case SOLDIER_CLASS.HORDE:
                    playSoldierSound(AudioClipDefines.Instance.ATK_GOBLINS, AudioClipDefines.Instance.DIE_GOBLINS);
                    break;
                case SOLDIER_CLASS.WINGS_RIDER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_WIND_RIDER, AudioClipDefines.Instance.DIE_WIND_RIDER);
                    break;
            }
        }
        else if (soldierRace == SOLDIER_RACE.UNDEAD)
        {
            switch (soldierClass)
            {
                case SOLDIER_CLASS.SKELETON:
                    playSoldierSound(AudioClipDefines.Instance.ATK_SKELETON_ARMY, AudioClipDefines.Instance.DIE_SKELETON_ARMY);
                    break;
                case SOLDIER_CLASS.FLETCHER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BONE_ARCHER, AudioClipDefines.Instance.DIE_BONE_ARCHER);
                    break;
                case SOLDIER_CLASS.NECROMANCER:
                    playSoldierSound(AudioClipDefines.Instance.ATK_SUMMONER, AudioClipDefines.Instance.DIE_SUMMONER);
                    break;
                case SOLDIER_CLASS.DRAGON:
                    playSoldierSound(AudioClipDefines.Instance.ATK_DARK_WINGS, AudioClipDefines.Instance.DIE_DARK_WINGS);
                    break;
                case SOLDIER_CLASS.BOMB_BAT:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BOOM_BAT, AudioClipDefines.Instance.DIE_BOOM_BAT);
                    break;
                case SOLDIER_CLASS.BOMB_SHIP:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BOOM_SHIP, AudioClipDefines.Instance.DIE_BOOM_SHIP);
                    break;
                case SOLDIER_CLASS.BOMB_SHIP_MINION:
                    playSoldierSound(AudioClipDefines.Instance.ATK_BOOM_SHIP_MINION, AudioClipDefines.Instance.DIE_BOOM_SHIP_MINION);
                    break;
                case SOLDIER_CLASS.NECROMANCER_MINION:
                    playSoldierSound(AudioClipDefines.Instance.ATK_SUMMONER_MINION, AudioClipDefines.Instance.DIE_SUMMONER_MINION);
                    break;
            }
        }
    }

    public void PlayButtonSound()
    {
        PlaySound(AudioClipDefines.Instance.EFFECT_TAP_ON_BUTTON);
    }

    /// <summary>
    /// The fire loop only steps up. A level at or below FireLoopLevel does nothing. For example,
    /// calling 1 then 2 fades to 0.5 and then to 1, while calling 2 then 1 leaves the volume at 1.
    /// </summary>
    public void PlayCastleBreakFireLoopSound(int level)
    {
        if (FireLoopLevel < level)
        {
            FireLoopLevel = level;
            float volume = FIRE_LEVEL_1;

            if (FireLoopLevel == 2)
            {
                volume = FIRE_LEVEL_2;
            }
            // The first call claims an idle pool source and makes it loop the fire clip, which
            // takes one slot away from PlaySound until StopCastleBreakFireSound releases it. If no
            // source is idle, no fire plays.
            if (FireLoopAudioSource == null)
            {
                int audioSourcesCount = AudioSources.Length;
                for (int i = 0; i < audioSourcesCount; i++)
                {
                    AudioSource source = AudioSources[i];
                    if (!source.isPlaying)
                    {
                        FireLoopAudioSource = source;
                        FireLoopAudioSource.loop = true;
                        FireLoopAudioSource.clip = AudioClipDefines.Instance.EFFECT_FIRE;
                        FireLoopAudioSource.Play();
                        break;
                    }
                }                    
                if (FireLoopAudioSource == null)
                {
                    return;
                }
            }

            // Stops the previous fade so two coroutines do not write the volume at the same time.
            if (_FireCoroutine != null)
            {
                StopCoroutine(_FireCoroutine);
                _FireCoroutine = null;
            }
            if (PlayerData.Instance.PlayerDataFile.IsSoundMute)
            {
                FireLoopAudioSource.volume = 0f;
            }
            else
            {
                // At level 1 the loop has just started, so it starts silent and fades up to 0.5
                // over one second. At level 2 it fades from its current volume to 1.
                if (FireLoopLevel == 1)
                {
                    FireLoopAudioSource.volume = 0f;
                }
                _FireCoroutine = StartCoroutine(FadeAudio(FireLoopAudioSource, volume, 1f));
            }
        }
    }

    /// <summary>
    /// Fades the fire loop to zero over one second, then stops it. Turning loop off and clearing
    /// the reference lets PlaySound reuse the source. FireLoopLevel is left as it is until
    /// ResetAudioInGame.
    /// </summary>
    public void StopCastleBreakFireSound()
    {
        if (_FireCoroutine != null)
        {
            StopCoroutine(_FireCoroutine);
            _FireCoroutine = null;
        }
        if (FireLoopAudioSource != null)
        {
            _FireCoroutine = StartCoroutine(FadeAudio(FireLoopAudioSource, 0f, 1f, callback: () =>
            {
                FireLoopAudioSource.loop = false;
                FireLoopAudioSource.Stop();
                FireLoopAudioSource = null;
                _FireCoroutine = null;
            }));
        }
    }

    /// <summary>
    /// Clips are compared by name, so asking for the clip that is already set changes nothing when
    /// unmuted. When muted, the clip still starts at volume 0, so unmuting later through
    /// ChangeMusicVolume hears it at its current position.
    /// </summary>
    public void PlayMusic(AudioClip music, bool isAnim, float fadeOutDuration = 0.2f, float fadeInDuration = 0.25f)
    {
        if (_MusicCoroutine != null)
        {
            StopCoroutine(_MusicCoroutine);
            _MusicCoroutine = null;
        }

        if (!PlayerData.Instance.PlayerDataFile.IsMusicMute)
        {
            if (MusicSource.clip == null || !MusicSource.clip.name.Equals(music.name))
            {
                if (isAnim)
                {
                    // Fades out, swaps the clip, then fades in to MUSIC_VOLUME. The fade-in
                    // started inside the callback replaces _MusicCoroutine so it can still be
                    // cancelled.
                    _MusicCoroutine = StartCoroutine(FadeAudio(MusicSource, 0f, fadeOutDuration, callback: () => 
                    {
                        MusicSource.clip = music;
                        MusicSource.Play();
                        _MusicCoroutine = StartCoroutine(FadeAudio(MusicSource, MUSIC_VOLUME, fadeInDuration));
                    }));
                }
                else
                {
                    MusicSource.Stop();
                    MusicSource.volume = MUSIC_VOLUME;
                    MusicSource.clip = music;
                    MusicSource.Play();
                }
            }
        }
        else
        {
            MusicSource.Stop();
            MusicSource.volume = 0f;
            MusicSource.clip = music;
            MusicSource.Play();
        }
    }

    /// <summary>
    /// Sets the volume directly. A running music fade writes the volume every frame, so that fade
    /// would override this value until it ends.
    /// </summary>
    public void ChangeMusicVolume(float volume)
    {
        MusicSource.volume = volume;
    }

    /// <summary>
    /// Ignores the music mute flag. It always restarts the given clip from volume 0 and fades it to
    /// MUSIC_VOLUME.
    /// </summary>
    public void PlayMusicFadeIn(AudioClip music, float duration = 1f, Action callback = null)
    {
        if (_MusicCoroutine != null)
        {
            StopCoroutine(_MusicCoroutine);
            _MusicCoroutine = null;
        }

        MusicSource.clip = music;
        MusicSource.volume = 0;
        MusicSource.Play();

        _MusicCoroutine = StartCoroutine(FadeAudio(MusicSource, MUSIC_VOLUME, duration, callback));
    }
    /// <summary>
    /// Only lowers the volume. The source keeps playing at volume 0 afterwards.
    /// </summary>
    public void FadeOutMusic(float duration = 1f, Action callback = null)
    {
        if (_MusicCoroutine != null)
        {
            StopCoroutine(_MusicCoroutine);
            _MusicCoroutine = null;
        }
        _MusicCoroutine = StartCoroutine(FadeAudio(MusicSource, 0f, duration, callback));
    }

    /// <summary>
    /// Lets PlayInGameLevelMusic and PlayCastleBreakFireLoopSound step up again from level zero.
    /// </summary>
    public void ResetAudioInGame()
    {
        AudioInGameLevel = 0;
        FireLoopLevel = 0;
    }

    /// <summary>
    /// Only a higher level switches the clip, and it does so at once with no fade. For example, 1,
    /// 2, 2, 1 plays the level 1 clip and then the level 2 clip, and the later calls are ignored.
    /// When muted, the clip still plays at volume 0.
    /// </summary>
    public void PlayInGameLevelMusic(int level)
    {
        if (level > AudioInGameLevel)
        {
            AudioInGameLevel = level;
            MusicSource.clip = GetInGameLevelAudioClip(level);
            if (!PlayerData.Instance.PlayerDataFile.IsMusicMute)
            {
                MusicSource.volume = MUSIC_VOLUME;
            }
            else
            {
                MusicSource.volume = 0f;
            }
            MusicSource.Play();
        }
    }

    /// <summary>
    /// Maps 2 to the level 2 clip and any value of 3 or more to the level 3 clip. The value 1, zero
    /// and negative values all give the level 1 clip.
    /// </summary>
    public AudioClip GetInGameLevelAudioClip(int castleLevel)
    {
        AudioClip clip = AudioClipDefines.Instance.BG_INGAME_LEVEL_1;
        if (castleLevel == 1)
        {
            clip = AudioClipDefines.Instance.BG_INGAME_LEVEL_1;
        }
        else if (castleLevel == 2)
        {
            clip = AudioClipDefines.Instance.BG_INGAME_LEVEL_2;
        }
        else if (castleLevel >= 3)
        {
            clip = AudioClipDefines.Instance.BG_INGAME_LEVEL_3;
        }
        return clip;
    }

    /// <summary>
    /// Moves the volume in a straight line from its value at the call to the target. For example,
    /// going from 0.5 to 0 over 1 second gives 0.375 after 0.25 seconds. Each step waits one frame
    /// before it applies.
    /// </summary>
    IEnumerator FadeAudio(AudioSource audioSource, float destinationVolume, float duration = 0.5f, Action callback = null)
    {
        float time = 0f;
        float begin = audioSource.volume;
        float magnitude = destinationVolume - begin;
        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            float percent = time / duration;
            // Clamping makes the last step land exactly on the target even when the final frame
            // overshoots the duration.
            if (percent > 1f)
            {
                percent = 1;                
            }
            audioSource.volume = begin + magnitude * percent;
        }
        // The callback runs one frame after the target is reached. With a duration of zero or
        // less, the volume is never changed, and only that one-frame wait happens.
        yield return null;
        callback?.Invoke();
    }
}
