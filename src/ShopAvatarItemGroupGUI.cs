/*
 * Removes an avatar from a shop group by finding the first slot whose avatar matches on both race
 * and class, destroying its GameObject and dropping it from ShopItems.
 */
using UnityEngine;
using UnityEngine.UI;
using PROJECT.Constant;
using PROJECT.ConstEnum;
using PROJECT.Common;

public class ShopAvatarItemGroupGUI : ShopItemGroupGUI
{
    #region ===== Core Methods =====

    public void RemoveItem(CharacterSoldierKind kind)
    {
        int count = ShopItems.Count;
        for (int i = 0; i < count; i++) 
        {
            AvatarShopItem avatarInfo = ShopItems[i].GetInfomation<AvatarShopItem>();
            if (avatarInfo.Kind.SoldierRace == kind.SoldierRace && avatarInfo.Kind.SoldierClass == kind.SoldierClass)
            {
                ShopAvatarSlot shopAvatarSlot = ShopItems[i] as ShopAvatarSlot;
                GameObject.Destroy(shopAvatarSlot.gameObject);
                ShopItems.RemoveAt(i);
                // Stops after the first match; RemoveAt shifts later entries and the cached count
                // would no longer hold.
                break;
            }
        }
    }

    #endregion
}
