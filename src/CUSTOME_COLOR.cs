//define custome color for GC 
public static class CUSTOME_COLOR
{
    /// <summary>
    /// Unity Color takes red, green, blue and alpha from 0 to 1, and alpha 1 makes each colour here
    /// fully opaque.
    /// </summary>
    public static readonly UnityEngine.Color FenceBreak = new UnityEngine.Color(0.32f, 0.219f, 0.145f, 1);

    public static readonly UnityEngine.Color FenceWallSmoking = new UnityEngine.Color(0.57f, 0.57f, 0.57f, 1);

    public static readonly UnityEngine.Color WallBreak = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);

}
