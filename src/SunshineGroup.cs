/*
 * Builds and runs a set of Sunshine objects, one for each entry of SunshinePosArray. Initialize
 * creates, places and initializes each one under this object. UpdateSunShineGroup forwards the
 * frame time to all of them. DeleteSunshineList destroys them from last to first and leaves the
 * list empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SunshineGroup : PineGameObject
{
    public Sunshine SunshinePrefab;

    [Header("Position of Sunshine Array")]
    public Vector3[] SunshinePosArray;

    private List<Sunshine> SunshineList;
    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize()
    {
        SunshineList = new List<Sunshine>();

        for (int i = 0; i < SunshinePosArray.Length; i++)
        {
            var sunshine = Instantiate(SunshinePrefab);
            sunshine.C_Transform.SetParent(C_Transform, false);
            // The entry sets the world position, then z is overwritten with the group's z, so only
            // the x and y of each entry matter.
            sunshine.C_Transform.position = SunshinePosArray[i];
            sunshine.C_Transform.SetPositionZ(C_Transform.position.z);
            sunshine.Initialize();
            SunshineList.Add(sunshine);
        }
    }

    public void UpdateSunShineGroup(float updateTime)
    {
        for (int i = 0; i < SunshineList.Count; i++)
        {
            SunshineList[i].UpdateSunShine(updateTime);
        }
    }

    public void DeleteSunshineList()
    {
        while (SunshineList.Count > 0)
        {
            Sunshine destroyObj = SunshineList[SunshineList.Count - 1];
            SunshineList.RemoveAt((SunshineList.Count - 1));
            destroyObj.DestroyPineGameObject(0.0f);
        }

        SunshineList.Clear();
    }
}
