/*
 * Swaps the top and bottom wall-column Spine visuals to the asset set for a map, level and side.
 * LeveUpWalls builds the Resources paths and starts ProcessTransformationAsset, which loads one
 * skeleton data asset and one material. If all four scene references are set, it then starts a
 * separate coroutine for each half, and both apply the same shared assets. Each half fades out,
 * swaps data and material, restarts its looping animation and fades back in, or swaps at once when
 * isAnim is false.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class WallLevelUp : PineGameObject
{
    public Spine.Unity.SkeletonAnimation TopSkeletonAnimation;
    public MeshRenderer TopMeshRenderer;
    public Spine.Unity.SkeletonAnimation BottomSkeletonAnimation;
    public MeshRenderer BottomMeshRenderer;

    /// <summary>
    /// The fade-out takes half of this (0.25 s) and the fade-in the full 0.5 s.
    /// </summary>
    private readonly float _ANIM_TIME = 0.5f;
    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region FUNCTION
    public void LeveUpWalls(bool isHome, int level, MINI_MAP mapID, bool isAnim = true)
    {
        //Transfrom wall with animation
        string assetName = string.Empty;
        string materialName = string.Empty;
        GetLevelUpAssetPaths(mapID, level, isHome, ref assetName, ref materialName);
        StartCoroutine(ProcessTransformationAsset(assetName, materialName, isAnim));
    }

    /// <summary>
    /// Loading happens once here, so both halves receive the same asset and material objects
    /// instead of loading them twice.
    /// </summary>
    IEnumerator ProcessTransformationAsset(string assetName, string materialName, bool isAnim)
    {
        ResourceRequest spineAssetRequest = Resources.LoadAsync<Spine.Unity.SkeletonDataAsset>(assetName);
        ResourceRequest materialRequest = Resources.LoadAsync<Material>(materialName);

        // Polls each frame until both requests report done.
        while (!spineAssetRequest.isDone || !materialRequest.isDone)
        {
            yield return null;
        }

        // All four references must be set; if any is null, neither half changes.
        if (TopSkeletonAnimation != null && TopMeshRenderer != null && BottomSkeletonAnimation != null && BottomMeshRenderer != null)
        {
            Spine.Unity.SkeletonDataAsset spineAsset = spineAssetRequest.asset as Spine.Unity.SkeletonDataAsset;
            Material material = materialRequest.asset as Material;

            // Both half coroutines are started in the same frame and run in parallel; neither
            // waits for the other.
            StartCoroutine(PlayTransformAnimCoroutine(TopSkeletonAnimation, TopMeshRenderer,
                "01_gate_up_stay", assetName, materialName, spineAsset, material, isAnim));
            StartCoroutine(PlayTransformAnimCoroutine(BottomSkeletonAnimation, BottomMeshRenderer,
                "01_gate_up_stay", assetName, materialName, spineAsset, material, isAnim));
        }
    }
    /// <summary>
    /// The tween lambdas read fromSkeletonAnim.skeleton on every call, so the fade-in after
    /// Initialize(true) acts on the rebuilt skeleton.
    /// </summary>
    IEnumerator PlayTransformAnimCoroutine(Spine.Unity.SkeletonAnimation fromSkeletonAnim, MeshRenderer fromMeshRenderer, 
        string animName, string assetname, string materialName, Spine.Unity.SkeletonDataAsset spineAsset, Material material, bool isAnim)
    {
        if (isAnim)
        {
            //Fade Out
            float animTime = _ANIM_TIME * 0.5f;
            DOTween.To(() => fromSkeletonAnim.skeleton.a,
                        (float value) => fromSkeletonAnim.skeleton.a = value,
                        0, animTime).SetEase(Ease.OutCubic);
            // The swap waits out the full 0.25 s fade so it happens while the half is transparent;
            // one more frame then passes before the 0.5 s fade-in starts.
            yield return new WaitForSeconds(animTime);
            fromSkeletonAnim.skeletonDataAsset = spineAsset;
            fromMeshRenderer.sharedMaterial = material;
            fromSkeletonAnim.Initialize(true);
            fromSkeletonAnim.state.SetAnimation(0, animName, true);

            //Fade In
            yield return null;
            DOTween.To(() => fromSkeletonAnim.skeleton.a,
                (float value) => fromSkeletonAnim.skeleton.a = value,
                1, _ANIM_TIME).SetEase(Ease.OutCubic);
        }
        else
        {
            // Without the fade, the swap and animation restart happen in the same frame the
            // coroutine is started.
            fromSkeletonAnim.skeletonDataAsset = spineAsset;
            fromMeshRenderer.sharedMaterial = material;
            fromSkeletonAnim.Initialize(true);
            fromSkeletonAnim.state.SetAnimation(0, animName, true);
            yield return null;
        }
    }

    /// <summary>
    /// Any map ID not listed falls back to the Grassland paths.
    /// </summary>
    private void GetLevelUpAssetPaths(MINI_MAP mapID, int level, bool isHome, ref string assetName, ref string materialName)
    {
        switch (mapID)
        {
            case MINI_MAP.HOLLY:
                GetGrasslandAssetPaths(level, isHome, ref assetName, ref materialName);
                break;
            case MINI_MAP.ICE:
                GetIcebergAssetPaths(level, isHome, ref assetName, ref materialName);
                break;
            case MINI_MAP.SMUG:
                GetSmuglandAssetPaths(level, isHome, ref assetName, ref materialName);
                break;
            case MINI_MAP.VOLCANO:
                GetVocalnoAssetPaths(level, isHome, ref assetName, ref materialName);
                break;
            default:
                GetGrasslandAssetPaths(level, isHome, ref assetName, ref materialName);
                break;
        }
    }

    private void GetGrasslandAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
    {
        string homeTeamColor = "Blue";
        if (!isHome)
        {
            homeTeamColor = "Red";
        }

        // Example: level 1, home side gives
        // "Spines/Wall/Column/Grassland/Lv1/Blue/ui_tower_blue_down_level_01_SkeletonData" and the
        // same path ending in "_Material".
        assetName = "Spines/Wall/Column/Grassland/Lv" + level + "/" + homeTeamColor + "/" + "ui_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_SkeletonData";
        materialName = "Spines/Wall/Column/Grassland/Lv" + level + "/" + homeTeamColor + "/" + "ui_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_Material";
    }

    private void GetIcebergAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
    {
        string homeTeamColor = "Blue";
        if (!isHome)
        {
            homeTeamColor = "Red";
        }
        assetName = "Spines/Wall/Column/Iceberg/Lv" + level + "/" + homeTeamColor + "/" + "ui_iceberg_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_SkeletonData";
        materialName = "Spines/Wall/Column/Iceberg/Lv" + level + "/" + homeTeamColor + "/" + "ui_iceberg_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_Material";
    }

    private void GetSmuglandAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
    {
        string homeTeamColor = "Blue";
        if (!isHome)
        {
            homeTeamColor = "Red";
        }

        assetName = "Spines/Wall/Column/Smugland/Lv" + level + "/" + homeTeamColor + "/" + "ui_orc_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_SkeletonData";
        materialName = "Spines/Wall/Column/Smugland/Lv" + level + "/" + homeTeamColor + "/" + "ui_orc_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_Material";
    }

    private void GetVocalnoAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
    {
        string homeTeamColor = "Blue";
        if (!isHome)
        {
            homeTeamColor = "Red";
        }

        // Example: level 3, away side gives
        // "Spines/Wall/Column/Vocalno/Lv3/Red/ui_volcano_tower_red_down_level_03_SkeletonData";
        // the folder and prefix are the only parts that differ between the four builders.
        assetName = "Spines/Wall/Column/Vocalno/Lv" + level + "/" + homeTeamColor + "/" + "ui_volcano_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_SkeletonData";
        materialName = "Spines/Wall/Column/Vocalno/Lv" + level + "/" + homeTeamColor + "/" + "ui_volcano_tower_" + homeTeamColor.ToLower() + "_down_level_0" + level + "_Material";
    }
    #endregion
}
