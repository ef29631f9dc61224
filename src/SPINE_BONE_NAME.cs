//define Spine bone names
public static class SPINE_BONE_NAME
{
    /// <summary>
    /// Spine finds bones by exact name, so these strings must match the skeleton's bone names.
    /// </summary>
    public static readonly string SOLDIER_WATER_FOOT_BONE = "water_point";
    //24.08.2018
    public static readonly string SOLDIER_HIP_BONE_NAME = "main_body";
}
