/*
 * Picks one of the configured sunshine layouts at random and spawns a SunshineGroup under this
 * object with those positions. It then forwards per-frame updates and deletion to that group. With
 * no configs nothing is spawned, and the update and delete calls do nothing.
 */
using UnityEngine;

public class SunShineManager : PineGameObject
{
    // ---------------SUNSHINE GROUP VARIABLES
    public SunshineGroup SunshineGroupPrefab;

    [Header("Sunshine Group Configs")]
    public SunshineGroupConfig[] SunshineGroupConfigs;

    private int _SelectedSunshineGroupArrayIndex;
    private SunshineGroup _SelectedGroup;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize()
    {
        if (SunshineGroupConfigs.Length > 0)
        {
            // The int overload excludes the upper bound, so every index it returns is a valid
            // config.
            _SelectedSunshineGroupArrayIndex = Random.Range(0, SunshineGroupConfigs.Length);
            _SelectedGroup = Instantiate(SunshineGroupPrefab) as SunshineGroup;
            _SelectedGroup.C_Transform.parent = C_Transform;
            _SelectedGroup.C_Transform.localPosition = Vector3.zero;
            _SelectedGroup.SunshinePosArray = SunshineGroupConfigs[_SelectedSunshineGroupArrayIndex].SunshinePosArray;
            _SelectedGroup.Initialize();

            // Applied after Initialize, so on 4:3 screens the group ends up lifted 1.5 units above
            // the parent's origin.
            if (PineUtil.Is4x3Resolution())
            {
                _SelectedGroup.C_Transform.localPosition = Vector3.up * 1.5f;
            }
        }
    }
    public void UpdateSunShineManager(float updateTime)
    {
        if (_SelectedGroup != null)
        {
            _SelectedGroup.UpdateSunShineGroup(updateTime);
        }
    }

    public void DeleteSunshineGroup()
    {
        if (_SelectedGroup != null)
        {
            _SelectedGroup.DeleteSunshineList();
        }
    }
}

[System.Serializable]
public class SunshineGroupConfig
{
	[Header("Sunshine positions")]
	public Vector3[] SunshinePosArray;
}
