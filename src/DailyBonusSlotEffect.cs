/*
 * Wraps the glow and flying-dust particle systems of a daily treasure's front effect. Two flags,
 * reset to true in Awake, decide which systems Play restarts and which GetEffects returns, while
 * Stop always stops both.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class DailyBonusSlotEffect : PineGameObject
{
    #region Members

    [Header("Effect components")]
    public ParticleSystem GlowEffect;
    public ParticleSystem FlyingDuskEffect;

    public Boolean IsGlowEffectAvailable;
    public Boolean IsFlyingDuskAvailable;
    
    #endregion

    #region Implementation

    protected override void Awake()
    {
        base.Awake();
        // Awake runs during Instantiate, so DailyBonusSlot can clear these flags right after
        // creating the effect without Awake overwriting them.
        IsGlowEffectAvailable = true;
        IsFlyingDuskAvailable = true;
    }


    /// <summary>
    /// Stop show effect.
    /// </summary>
    public void Stop()
    {
        GlowEffect.Stop();
        FlyingDuskEffect.Stop();
    }

    /// <summary>
    /// Play show effect.
    /// </summary>
    public void Play()
    {
        // A disabled effect is stopped explicitly, so earlier playback does not keep running.
        if (IsGlowEffectAvailable)
        {
            GlowEffect.Simulate(0f);
            GlowEffect.Play();
        }
        else
        {
            GlowEffect.Stop();
        }
        if (IsFlyingDuskAvailable)
        {
            FlyingDuskEffect.Simulate(0f);
            FlyingDuskEffect.Play();
        }
        else
        {
            FlyingDuskEffect.Stop();
        }
    }

    public ParticleSystem[] GetEffects()
    {
        // Returns an empty array when both flags are false.
        List<ParticleSystem> results = new List<ParticleSystem>();
        if(IsGlowEffectAvailable)
        {
            results.Add(GlowEffect);
        }
        if(IsFlyingDuskAvailable)
        {
            results.Add(FlyingDuskEffect);
        }
        return results.ToArray();
    }
    #endregion
}
