/*
 * Swaps the sprites of the top and bottom fence pieces on either the blue or the red side to the
 * sprites for a map and level, with an optional color fade. Each level-up call resolves two sprite
 * names and fetches the sprites from the game manager's resource holder. It then starts one
 * coroutine per renderer, and these coroutines run independently.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FenceLevelUp : PineGameObject
{
    public SpriteRenderer FenceTopBlue;
    public SpriteRenderer FenceBottomBlue;
    public SpriteRenderer FenceTopRed;
    public SpriteRenderer FenceBottomRed;

    private readonly float ANIM_TIME = 0.5f;
    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region FUNCTION

    /// <summary>
    /// The blue side resolves names with isHome true and the red side with false; both swap top
    /// then bottom with the same isAnim.
    /// </summary>
    public void LevelUpFenceBlue(int upLevel, MINI_MAP mapID, bool isAnim = true)
    {
        string topSpriteName = string.Empty;
        string bottomSpriteName = string.Empty;
        GetNextLevelSpriteName(upLevel, true, mapID, ref topSpriteName, ref bottomSpriteName);

        //Top Fence
        Sprite topSprite = GameManagerController.Instance.Resource_GC.GetFenceSprite(topSpriteName);
        TransformSpirte(FenceTopBlue, topSprite, isAnim);

        //Bottom Fence
        Sprite bottomSprite = GameManagerController.Instance.Resource_GC.GetFenceSprite(bottomSpriteName);
        TransformSpirte(FenceBottomBlue, bottomSprite, isAnim);
    }

    public void LevelUpFenceRed(int upLevel, MINI_MAP mapID, bool isAnim = true)
    {
        string topSpriteName = string.Empty;
        string bottomSpriteName = string.Empty;
        GetNextLevelSpriteName(upLevel, false, mapID, ref topSpriteName, ref bottomSpriteName);

        //Top Fence
        Sprite topSprite = GameManagerController.Instance.Resource_GC.GetFenceSprite(topSpriteName);
        TransformSpirte(FenceTopRed, topSprite, isAnim);

        //Bottom Fence
        Sprite bottomSprite = GameManagerController.Instance.Resource_GC.GetFenceSprite(bottomSpriteName);
        TransformSpirte(FenceBottomRed, bottomSprite, isAnim);

        // Each call at level 3 negates the current x scale of both red pieces, mirroring them
        // horizontally.
        if(upLevel == 3)
        {
            FenceTopRed.transform.localScale = new Vector3(FenceTopRed.transform.localScale.x * -1, FenceTopRed.transform.localScale.y, FenceTopRed.transform.localScale.z);
            FenceBottomRed.transform.localScale = new Vector3(FenceBottomRed.transform.localScale.x * -1, FenceBottomRed.transform.localScale.y, FenceBottomRed.transform.localScale.z);
        }
    }

    public void TransformSpirte(SpriteRenderer fenceRender, Sprite sprite, bool isAnim)
    {
        StartCoroutine(TransformSpriteCoroutine(fenceRender, sprite, isAnim));
    }

    IEnumerator TransformSpriteCoroutine(SpriteRenderer fenceRender, Sprite sprite, bool isAnim)
    {
        if (isAnim)
        {
            //Fade Out
            float animTime = ANIM_TIME * 0.5f;
            // The fade-out tweens the whole color to transparent white over 0.25 s; after the same
            // wait the sprite is swapped and the color tweens back to opaque white over 0.5 s, so
            // any earlier tint ends as white.
            Color desColor = Color.white;
            desColor.a = 0;
            DOTween.To(() => fenceRender.color,
                        (Color color) => fenceRender.color = color,
                        desColor, animTime).SetEase(Ease.OutCubic);

            //Transformat Sprite
            yield return new WaitForSeconds(animTime);
            fenceRender.sprite = sprite;

            //Fade In
            DOTween.To(() => fenceRender.color,
                    (Color color) => fenceRender.color = color,
                    Color.white, ANIM_TIME).SetEase(Ease.OutCubic);
        }
        else
        {
            //Transformat Sprite
            fenceRender.sprite = sprite;
            // Without the fade the sprite is swapped at once and the color is left unchanged.
            yield return null;
        }
    }

    private void GetNextLevelSpriteName(int level, bool isHome, MINI_MAP mapID, 
        ref string topSpriteName, ref string bottomSpriteName)
    {
        // Grassland uses its own naming scheme; every other map, including unlisted ones, goes
        // through GetOtherLevelUpSpriteName.
        if(mapID == MINI_MAP.HOLLY)
        {
            topSpriteName = GetGrasslandLevelUpSpriteName(level, true, isHome);
            bottomSpriteName = GetGrasslandLevelUpSpriteName(level, false, isHome);
        }
        else
        {
            topSpriteName = GetOtherLevelUpSpriteName(mapID, level, true, isHome);
            bottomSpriteName = GetOtherLevelUpSpriteName(mapID, level, false, isHome);
        }
    }

    /// <summary>
    /// Suffix by side and piece: home top _a, home bottom _b, away top _c, away bottom _d. Example:
    /// level 2, away bottom gives "wall_castle_lv02_d".
    /// </summary>
    private string GetGrasslandLevelUpSpriteName(int level, bool isTop, bool isHome)
    {
        string spriteNamePart = "_b";
        if(isHome)
        {
            spriteNamePart = "_a";
            if(!isTop)
            {
                spriteNamePart = "_b";
            }
        }
        else
        {
            spriteNamePart = "_c";
            if(!isTop)
            {
                spriteNamePart = "_d";
            }
        }

        string spriteName = "wall_castle_lv0" + level + spriteNamePart;
        return spriteName;
    }

    private string GetOtherLevelUpSpriteName(MINI_MAP miniMapID, int level, bool isTop, bool isHome)
    {
        string worldPart;
        switch (miniMapID)
        {
		case MINI_MAP.ICE:
            worldPart = "iceberg";
			break;
		case MINI_MAP.SMUG:
            worldPart = "orc";
			break;
		case MINI_MAP.VOLCANO:
            worldPart = "volcano";
			break;
		// Unlisted map IDs reuse the volcano name part.
		default:
            worldPart = "volcano";
            break;
        }

        // Only levels 2 and 3 change the level part; any other level, including 0 or 4, yields
        // lv01.
        string levelPart = "lv01";
        if(level == 2)
        {
            levelPart = "lv02";
        }else if(level == 3)
        {
            levelPart = "lv03";
        }

        string teamPart = "red";
        if(isHome)
        {
            teamPart = "blue";
        }
        // Example: ICE, level 2, home gives "wall_iceberg_castle_blue_lv02"; the top and bottom
        // names are identical here because isTop does not enter the name.
        string spriteName = "wall_" + worldPart + "_castle_" + teamPart + "_" + levelPart;
        return spriteName;
    }
    #endregion
}
