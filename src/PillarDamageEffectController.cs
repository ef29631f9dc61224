/*
 * Spawns pillar fire effects from every FireOnPillarGroup and plays, stops, scales or fades them
 * together. Initialize creates one FireOnPillarController per local position and appends it to
 * EffectList, which Awake creates. ShowDamageEffect plays all or part of the list and sets
 * IsPlaying. That flag blocks further shows until StopDamageEffect stops every effect and clears
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PillarDamageEffectController : PineGameObject
{
    [Header("Fire On Pillar Group")]
    public List<FireOnPillarGroup> FireGroupList;

    public List<FireOnPillarController> EffectList { get; private set; }
    public bool IsPlaying { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        EffectList = new List<FireOnPillarController>();
    }

    public void Initialize()
    {
        // Calling this twice appends a second full set of effects.
        for (int wholeGroup = FireGroupList.Count, i = 0; i < wholeGroup; i++)
        {
            var group = FireGroupList[i];
            for (int wholeLocalPos = group.LocalPositionList.Count, k = 0; k < wholeLocalPos; k++)
            {
                var fireEffect = Instantiate(group.FirePrefab);
                // worldPositionStays false makes the listed positions local to Target.
                fireEffect.C_Transform.SetParent(group.Target, false);
                fireEffect.C_Transform.localPosition = group.LocalPositionList[k];
                EffectList.Add(fireEffect);
                // The controller's Initialize runs after placement and leaves the effect stopped.
                fireEffect.Initialize();
            }
        }
    }

    public void ShowDamageEffect(bool showAllEffect, bool showSmokeOnly, bool isRandomScale = true)
    {
        if (!IsPlaying)
        {
            int whole = EffectList.Count;
            if (!showAllEffect)
            {
                // Integer Random.Range excludes its max, so with 10 effects between 5 and 9 play,
                // always the first ones in list order. With 1 effect the call is Range(0, 1),
                // which gives 0.
                whole = Random.Range(whole / 2, whole);
            }
            for (int i = 0; i < whole; i++)
            {
                if (showSmokeOnly)
                {
                    EffectList[i].PlaySmokeOnly();
                }
                else
                {
                    EffectList[i].PlaySmokeAndFire();
                }
                if (isRandomScale)
                {
                    // Float Random.Range includes both ends, so each played effect gets a uniform
                    // scale from 0.75 to 2.
                    var scaleRatio = Random.Range(0.75f, 2f);
                    EffectList[i].C_Transform.localScale = Vector3.one * scaleRatio;
                }
            }
            IsPlaying = true;
        }
    }

    public void StopDamageEffect()
    {
        for (int wholeEffect = EffectList.Count, i = 0; i < wholeEffect; i++)
        {
            EffectList[i].StopEffect();
        }
        // Scales set by a show are not reset here.
        IsPlaying = false;
    }

    public void SetEffectScale(Vector3 scale)
    {
        for (int wholeEffect = EffectList.Count, i = 0; i < wholeEffect; i++)
        {
            EffectList[i].C_Transform.localScale = scale;
        }
    }

    public void SetEffectSmokeAlpha(float alpha)
    {
        for (int wholeEffect = EffectList.Count, i = 0; i < wholeEffect; i++)
        {
            EffectList[i].SetSmokeOpacity(alpha);
        }
    }
}
