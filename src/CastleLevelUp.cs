/*
 * Swaps a castle's Spine skeleton and material to the asset set for a given map, level and side,
 * with an optional fade, and plays matching sound and music. LevelUpCastle stores the level and
 * side in fields, resolves the Resources paths through the per-map path builders, and starts the
 * coroutine. The coroutine plays an upgrade sound first and loads both assets asynchronously. It
 * then swaps them onto the renderer with or without a fade, and finally switches the background
 * music by game mode and level.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CastleLevelUp : PineGameObject
{
    public Spine.Unity.SkeletonAnimation CastleSkeletonAnimation;
    public MeshRenderer CastleMeshRenderer;

    /// <summary>
    /// Read at the coroutine's start and again after its yields; a later LevelUpCastle call
    /// overwrites them, so an earlier coroutine's closing music choice uses the later level.
    /// </summary>
    private int _Level;
    private bool _IsHome;
    private readonly float _ANIM_TIME = 0.5f;
    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region FUNCTION
    public void LevelUpCastle(bool isHome, int level, MINI_MAP mapID, bool isAnim = true)
    {
		string assetName = string.Empty;
		string materialName = string.Empty;
        _Level = level;
        _IsHome = isHome;

        GetLevelUpAssetPaths(mapID, level, isHome, ref assetName, ref materialName);
        StartCoroutine(PlayTransformAnimCoroutine(CastleSkeletonAnimation, CastleMeshRenderer, "01_castle_stay", assetName, materialName, isAnim));
    }
    #endregion
    #region UI_VIEW
    IEnumerator PlayTransformAnimCoroutine(Spine.Unity.SkeletonAnimation fromSkeletonAnim, MeshRenderer fromMeshRenderer, string animName, string assetName, string materialName, bool isAnim)
    {
        // Level 1 plays no upgrade sound. Above it, the home side plays the upgrade effect except
        // for level 2 in tutorial mode; the other side always plays the enemy upgrade effect.
        if (_Level > 1)
        {
            if (_IsHome)
            {
                if (GAME_SETTING.GAME_MODE != GAME_MODE.TUTORIAL || _Level != 2)
                {
                    AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_UPGRADE, 1f);
                }
            }
            else
            {
                AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_ENEMY_UPGRADE, 1f);
            }
        }
        // The sound starts before loading, so it is heard even if the references below are null.
        ResourceRequest spineAssetRequest = Resources.LoadAsync<Spine.Unity.SkeletonDataAsset>(assetName);
        ResourceRequest materialRequest = Resources.LoadAsync<Material>(materialName);

        while (!spineAssetRequest.isDone || !materialRequest.isDone)
        {
            yield return null;
        }
        Spine.Unity.SkeletonDataAsset spineAsset = spineAssetRequest.asset as Spine.Unity.SkeletonDataAsset;
        Material material = materialRequest.asset as Material;

        // With a null skeleton or renderer the visual swap is skipped, but the music change below
        // still runs.
        if (fromSkeletonAnim != null && fromMeshRenderer != null)
        {
            if (isAnim)
            {
                // Fade out over 0.25 s (half of 0.5), wait the same time, then swap data and
                // material and restart the looping stay animation on track 0; after one more
                // frame, fade back in over 0.5 s. The tween lambdas read fromSkeletonAnim.skeleton
                // on every call, so the fade-in acts on the skeleton that Initialize(true) built.
                float fadeoutTime = _ANIM_TIME * 0.5f;
                DOTween.To(() => fromSkeletonAnim.skeleton.a,
                                        (float value) => fromSkeletonAnim.skeleton.a = value,
                                        0, fadeoutTime).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(fadeoutTime);
                fromSkeletonAnim.skeletonDataAsset = spineAsset;
                fromMeshRenderer.sharedMaterial = material;
                fromSkeletonAnim.Initialize(true);
                fromSkeletonAnim.state.SetAnimation(0, animName, true);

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

        // Music choice: tutorial mode always uses the clip for _Level; otherwise levels above 1
        // use PlayInGameLevelMusic, and level 1 or below uses the clip for AudioController's
        // AudioInGameLevel value.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            AudioController.Instance.PlayMusic(AudioController.Instance.GetInGameLevelAudioClip(_Level), true, 3f, 3f);
        }
        else if(_Level > 1)
        {
            AudioController.Instance.PlayInGameLevelMusic(_Level);
        }
        else
        {
            AudioController.Instance.PlayMusic(AudioController.Instance.GetInGameLevelAudioClip(AudioController.Instance.AudioInGameLevel), true, 3f, 3f);
        }
    }

	/// <summary>
	/// Maps the map ID to a path builder; any value not listed falls back to the Grassland paths.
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

		// Example: level 2, home side gives
		// "Spines/Castle/Grassland/Lv2/Blue/ui_castle_blue_level_02_break_SkeletonData" and the
		// same path ending in "_Material"; the away side uses Red and red. The other builders
		// follow this pattern with their own folder and prefix.
		assetName = "Spines/Castle/Grassland/Lv" + level + "/" + homeTeamColor + "/" + "ui_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_SkeletonData";
		materialName = "Spines/Castle/Grassland/Lv" + level + "/" + homeTeamColor + "/" + "ui_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_Material";
	}

	private void GetIcebergAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
	{
		string homeTeamColor = "Blue";
		if (!isHome)
		{
			homeTeamColor = "Red";
		}

		assetName = "Spines/Castle/Iceberg/Lv" + level + "/" + homeTeamColor + "/" + "ui_iceberg_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_SkeletonData";
		materialName = "Spines/Castle/Iceberg/Lv" + level + "/" + homeTeamColor + "/" + "ui_iceberg_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_Material";
	}

	private void GetSmuglandAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
	{
		string homeTeamColor = "Blue";
		if (!isHome)
		{
			homeTeamColor = "Red";
		}

		assetName = "Spines/Castle/Smugland/Lv" + level + "/" + homeTeamColor + "/" + "ui_orc_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_SkeletonData";
		materialName = "Spines/Castle/Smugland/Lv" + level + "/" + homeTeamColor + "/" + "ui_orc_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_Material";
	}

	private void GetVocalnoAssetPaths(int level, bool isHome, ref string assetName, ref string materialName)
	{
		string homeTeamColor = "Blue";
		if (!isHome)
		{
			homeTeamColor = "Red";
		}

		assetName = "Spines/Castle/Vocalno/Lv" + level + "/" + homeTeamColor + "/" + "ui_skeleton_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_SkeletonData";
		materialName = "Spines/Castle/Vocalno/Lv" + level + "/" + homeTeamColor + "/" + "ui_skeleton_castle_" + homeTeamColor.ToLower() + "_level_0" + level + "_break" + "_Material";
	}

	#endregion
}
