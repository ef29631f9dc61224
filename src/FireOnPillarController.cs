/*
 * Controls a pillar's smoke and flame particle systems. Initialize stops them and switches both to
 * Hierarchy scaling, so scaling this object's transform also resizes the particles.
 */
using UnityEngine;

public class FireOnPillarController : PineGameObject
{
    [Header("Smoke on pillar")]
    public ParticleSystem Smoke;

    [Header("Flame on pillar")]
    public ParticleSystem Fire;

    public void Initialize()
    {
        StopEffect();
        var mainModuleSmoke = Smoke.main;
        mainModuleSmoke.scalingMode = ParticleSystemScalingMode.Hierarchy;
        var mainModuleFire = Fire.main;
        mainModuleFire.scalingMode = ParticleSystemScalingMode.Hierarchy;
    }

    public void StopEffect()
    {
        // withChildren true also stops particle systems nested under Smoke.
        Smoke.Stop(true);
    }

    public void PlaySmokeAndFire()
    {
        // Only Smoke is played, with its children, so Fire shows here only if it sits under Smoke.
        Smoke.Play(true);
    }

    public void PlaySmokeOnly()
    {
        // Plays Smoke alone and stops Fire explicitly.
        Smoke.Play(false);
        Fire.Stop(true);
    }

    public void SetSmokeOpacity(float alpha)
    {
        var mainModuleSmoke = Smoke.main;
        // startColor only affects particles emitted after this call.
        mainModuleSmoke.startColor = new ParticleSystem.MinMaxGradient(new Color(1f, 1f, 1f, alpha));
    }
}
