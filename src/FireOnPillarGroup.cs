/*
 * Inspector data read by PillarDamageEffectController: one FirePrefab copy is spawned under Target
 * at each entry of LocalPositionList.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireOnPillarGroup : PineGameObject
{
    [Header("Target")]
    public Transform Target;

    [Header("Fire on pillar prefab")]
    public FireOnPillarController FirePrefab;

    [Header("Fire local positions")]
    public List<Vector3> LocalPositionList;
}
