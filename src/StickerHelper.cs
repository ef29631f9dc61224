#region NAMESPACE
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// Sticker sets: the stickers of each set, their avatar sprites and Spine assets, and the player's
/// history of used stickers (newest first, at most GAME_SETTING.MAX_SAVE_USED_STICKER), kept in
/// the saved player data.
/// </summary>
public static class StickerHelper
{
    #region STICKER SETS
    /// <summary>
    /// The race sets share the emoticon animations; each set holds 6 stickers, one per avatar slot.
    /// </summary>
    private static readonly string[] EMOTICON_STICKERS = {
        STICKER_ANIM_NAME_ID.ANGRY, STICKER_ANIM_NAME_ID.BRAVO, STICKER_ANIM_NAME_ID.CRY,
        STICKER_ANIM_NAME_ID.HAPPY, STICKER_ANIM_NAME_ID.SURPRISE, STICKER_ANIM_NAME_ID.TAUNT };
    private static readonly string[] TEXT_STICKERS = {
        STICKER_ANIM_NAME_ID.GOOD_GAME, STICKER_ANIM_NAME_ID.GOODLUCK, STICKER_ANIM_NAME_ID.LOL,
        STICKER_ANIM_NAME_ID.OKAY, STICKER_ANIM_NAME_ID.WELL_PLAYED, STICKER_ANIM_NAME_ID.WHOOPS };
    private static readonly string[] QUEEN_STICKERS = {
        STICKER_ANIM_NAME_ID.CHANH_CHOE, STICKER_ANIM_NAME_ID.LO_SO, STICKER_ANIM_NAME_ID.BUC_MINH,
        STICKER_ANIM_NAME_ID.KE_BAY, STICKER_ANIM_NAME_ID.LA_LANG, STICKER_ANIM_NAME_ID.NU_QUYEN };

    /// <summary>
    /// USED_STICKERS gives the history, newest first; the stickers keep their own set.
    /// </summary>
    public static void GetStickers(STICKER_SET stickerSetID, out Sticker[] stickers)
    {
        if (stickerSetID == STICKER_SET.USED_STICKERS)
        {
            stickers = PlayerData.Instance.PlayerDataFile.UsedStickers.ToArray();
            return;
        }

        string[] animNames = EMOTICON_STICKERS;
        if (stickerSetID == STICKER_SET.TEXT)
        {
            animNames = TEXT_STICKERS;
        }
        else if (stickerSetID == STICKER_SET.QUEEN)
        {
            animNames = QUEEN_STICKERS;
        }

        stickers = new Sticker[animNames.Length];
        for (int i = 0; i < animNames.Length; i++)
        {
            stickers[i] = new Sticker(stickerSetID, animNames[i]);
        }
    }
    #endregion

    #region HISTORIES
    /// <summary>
    /// Moves the sticker to the front of the history (no duplicates), drops the oldest past the
    /// limit and saves the player file.
    /// </summary>
    public static void AddStickerToHistories(Sticker sticker)
    {
        List<Sticker> usedStickers = PlayerData.Instance.PlayerDataFile.UsedStickers;
        usedStickers.RemoveAll((Sticker used) => (used.SetID == sticker.SetID && used.AnimNameID == sticker.AnimNameID));
        usedStickers.Insert(0, sticker);
        while (usedStickers.Count > GAME_SETTING.MAX_SAVE_USED_STICKER)
        {
            usedStickers.RemoveAt(usedStickers.Count - 1);
        }
        PlayerData.Instance.SavePlayerFileData();
    }
    #endregion

    #region SPRITES AND SPINE
    public static void LoadStickerSetAvatar(STICKER_SET stickerSetID)
    {
        ResourceManager.Instance.LoadStickers(stickerSetID);
    }

    /// <summary>
    /// Avatar sprites are named after the sticker's animation; the set's pack is loaded on first use.
    /// </summary>
    public static Sprite GetAvatarStickerSprite(STICKER_SET stickerSetID, string animNameID)
    {
        if (stickerSetID != STICKER_SET.USED_STICKERS && GetStickerPack(stickerSetID) == null)
        {
            LoadStickerSetAvatar(stickerSetID);
        }
        return ResourceManager.Instance.GetStickerSprite(stickerSetID, animNameID);
    }

    /// <summary>
    /// The set's icon: its first sticker, or the clock for the history set.
    /// </summary>
    public static Sprite GetDefaultAvatarStickerSprite(STICKER_SET stickerSetID)
    {
        if (stickerSetID == STICKER_SET.USED_STICKERS)
        {
            return GetAvatarStickerSprite(stickerSetID, SPRITE_NAME_RESOURCE.USED_STICKER);
        }
        Sticker[] stickers;
        GetStickers(stickerSetID, out stickers);
        return GetAvatarStickerSprite(stickerSetID, stickers[0].AnimNameID);
    }

    public static void GetSpineDataAsset(STICKER_SET stickerSetID, ref string skeletonDataAssetPath, ref string materialPath)
    {
        string spinePath = GAME_PATH.STICKER_GUNNER_SPINE_DATA;
        switch (stickerSetID)
        {
            case STICKER_SET.AXE: spinePath = GAME_PATH.STICKER_AXE_SPINE_DATA; break;
            case STICKER_SET.QUEEN: spinePath = GAME_PATH.STICKER_QUEEN_SPINE_DATA; break;
            case STICKER_SET.TEXT: spinePath = GAME_PATH.STICKER_TEXT_SPINE_DATA; break;
            case STICKER_SET.TREANT: spinePath = GAME_PATH.STICKER_TREANT_SPINE_DATA; break;
        }
        skeletonDataAssetPath = spinePath + GAME_PATH.SPINE_SKELETON_DATA_AFFIX;
        materialPath = spinePath + GAME_PATH.SPINE_MATERIAL_AFFIX;
    }

    private static Sprite[] GetStickerPack(STICKER_SET stickerSetID)
    {
        switch (stickerSetID)
        {
            case STICKER_SET.AXE: return ResourceManager.Instance.AxeStickers;
            case STICKER_SET.QUEEN: return ResourceManager.Instance.QueenStickers;
            case STICKER_SET.TEXT: return ResourceManager.Instance.TextStickers;
            case STICKER_SET.TREANT: return ResourceManager.Instance.TreantStickers;
            default: return ResourceManager.Instance.GunnerStickers;
        }
    }
    #endregion
}
