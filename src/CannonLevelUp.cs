/*
 * Swaps the cannon's body and foot Spine visuals to a new level's assets. LevelUpCannon builds the
 * Resources paths from the level number and starts one coroutine per part. Each coroutine loads
 * the skeleton data and material asynchronously, fades the skeleton's alpha out, swaps in the new
 * data, restarts a looping animation on track 0 and fades back in. The two coroutines run side by
 * side and share no state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CannonLevelUp : PineGameObject
{
    public Spine.Unity.SkeletonAnimation CannonBodySkeletonAnimation;
    public MeshRenderer CannonBodyMeshRenderer;
    public Spine.Unity.SkeletonAnimation CannonFootSkeletonAnimation;
    public MeshRenderer CannonFootMeshRenderer;

    /// <summary>
    /// Base duration in seconds: the fade-out uses half of it (0.25 s) and the fade-in the whole
    /// 0.5 s.
    /// </summary>
    private readonly float _ANIM_TIME = 0.5f;
    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
    }

    #endregion
    #region FUNCTION
    /// <summary>
    /// Example: level 3 gives "Spines/Cannon/Lv3/Cannon_Ske_SkeletonData" and the matching
    /// "_Material" path; both parts are animated because isAnim is passed as true.
    /// </summary>
    public void LevelUpCannon(int level)
    {
        //Upgrade Cannon Body
        string assetName = "Spines/Cannon/Lv" + level + "/Cannon_Ske_SkeletonData";
        string materialName = "Spines/Cannon/Lv" + level + "/Cannon_Ske_Material";
        StartCoroutine(PlayTransformAnimCoroutine(CannonBodySkeletonAnimation, CannonBodyMeshRenderer, "anim_stand_cannon_body", assetName, materialName, true));

        //Upgrade Cannon Foot
        assetName = "Spines/Cannon/Lv" + level + "/Cannon_Ske_SkeletonData";
        materialName = "Spines/Cannon/Lv" + level + "/Cannon_Ske_Material";
        StartCoroutine(PlayTransformAnimCoroutine(CannonFootSkeletonAnimation, CannonFootMeshRenderer, "anim_stand_wheel", assetName, materialName, true));
    }
    #endregion
    #region UI_VIEW
    IEnumerator PlayTransformAnimCoroutine(Spine.Unity.SkeletonAnimation fromSkeletonAnim, MeshRenderer fromMeshRenderer, string animName, string assetName, string materialName, bool isAnim)
    {
        ResourceRequest spineAssetRequest = Resources.LoadAsync<Spine.Unity.SkeletonDataAsset>(assetName);
        ResourceRequest materialRequest = Resources.LoadAsync<Material>(materialName);

        // Waits a frame at a time until both loads finish, so neither asset is read while still
        // loading.
        while (!spineAssetRequest.isDone || !materialRequest.isDone)
        {
            yield return null;
        }
        Spine.Unity.SkeletonDataAsset spineAsset = spineAssetRequest.asset as Spine.Unity.SkeletonDataAsset;
        Material material = materialRequest.asset as Material;

        // If either reference is null the loaded assets are dropped and the part is left as it
        // was.
        if (fromSkeletonAnim != null && fromMeshRenderer != null)
        {
            if (isAnim)
            {
                //Fade Out
                float animTime = _ANIM_TIME * 0.5f;
                DOTween.To(() => fromSkeletonAnim.skeleton.a,
                            (float value) => fromSkeletonAnim.skeleton.a = value,
                            0, animTime).SetEase(Ease.OutCubic);

                yield return new WaitForSeconds(animTime);
                // Runs once the fade-out has had its full time, so the swap happens while the part
                // is transparent; Initialize(true) rebuilds the skeleton from the new data before
                // the animation is set.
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
                fromSkeletonAnim.skeletonDataAsset = spineAsset;
                fromMeshRenderer.sharedMaterial = material;
                fromSkeletonAnim.Initialize(true);
                fromSkeletonAnim.state.SetAnimation(0, animName, true);
                yield return null;
            }
        }
    }
    #endregion
}
