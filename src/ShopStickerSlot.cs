/*
 * A shop slot that sells a sticker set. Initialize stores the StickerShopItem, and Refresh shows
 * the name, the price and the set's default sticker at native size. A tap plays the button sound
 * and calls OnConfirmBuyItem, which asks IAPManagerController.BuyStickerSet to buy using the price
 * and set ID. On success it plays a floating icon and price effect, refreshes the top bar,
 * disables the button and shows the sold-out label. The sold-out state is kept only in this
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using PROJECT.Constant;
using PROJECT.ConstEnum;
using PROJECT.Common;
using PROJECT.GameData;
using Code.Common;

public class ShopStickerSlot : PineGameObject, IShopItemElement
{
    #region ===== Member Variables =====
    public StickerShopItem  Item {get; private set; }

    [Header("Avatar slot properties")]
    public Image IconImg;
    public Text NameTxt;
    public Text PriceTxt;
    public Button BuyBtn;
    public Text SoldOutTxt;
    private bool _IsOutOfStock;

    [Header("Buought Floating Effect")]
    public FloatingBoughtItem FloatingItemPrefab;
    public FloatingTextBoughtItem FloatingTextPrefab;
    #endregion

    #region ===== Core Methods =====
    public void Initialize<T>(T parameter, ShopTabGUI shopController)
    {
        // The parameter is expected to be a StickerShopItem; shopController is not used by this
        // slot.
        StickerShopItem item = (StickerShopItem)System.Convert.ChangeType(parameter, typeof(StickerShopItem));

        Item = item;
        Refresh();
    }
    
    public void Refresh()
    {
        NameTxt.text = Item.Name.ToUpper();
        PriceTxt.text = Item.Price.ToString();

        // The icon comes from the sticker set's default sprite rather than the menu resource
        // lookup used by other slots.
        IconImg.sprite = StickerHelper.GetDefaultAvatarStickerSprite(Item.StickerSetID);
        IconImg.SetNativeSize();
        // Refresh hides the sold-out label but leaves BuyBtn and PriceTxt as they are.
        SoldOutTxt.gameObject.SetActive(false);
    }

    public T GetInfomation<T>()
    {
        return (T)System.Convert.ChangeType(Item, typeof(T));
    }
    
    public SHOP_ITEM_ID GetShopItemID()
    {
       return Item.ShopItemID;
    }

    public bool IsOutOfStock()
    {
        return _IsOutOfStock;
    }
    
    public GameObject GetGameObject()
    {
        return gameObject;
    }
    #endregion

    #region ===== Console Methods =====
    public void OnTouchEvent()
    {
        AudioController.Instance.PlayButtonSound();
        OnConfirmBuyItem();
    }

    /// <summary>
    /// Called when user was really buy the item
    /// </summary>
    public void OnConfirmBuyItem()
    {
        if (IAPManagerController.Instance.BuyStickerSet(Item.Price, Item.StickerSetID))
        {
            FloatingBoughtItem floatingEffect = Instantiate(FloatingItemPrefab);
            // The floating icon is sized from the icon's sizeDelta times its local scale.
            floatingEffect.AssignData(IconImg.sprite, 0, IconImg.rectTransform, IconImg.rectTransform.sizeDelta.x * IconImg.transform.localScale.x, IconImg.rectTransform.sizeDelta.y * IconImg.transform.localScale.y);
            floatingEffect.StartAnimation();

            FloatingTextBoughtItem floatingTxt = Instantiate(FloatingTextPrefab);
            
            // The price text flies off from PriceTxt before PriceTxt is hidden below.
            floatingTxt.AssignData(PriceTxt.text, PriceTxt, true);
            floatingTxt.StartAnimation();

            MenuController.Instance.MenuGUI.RefreshTopGUI();
            // Reached only when BuyStickerSet returns true; otherwise the slot stays for sale.
            _IsOutOfStock = true;
            BuyBtn.interactable = false;
            PriceTxt.gameObject.SetActive(false);
            SoldOutTxt.gameObject.SetActive(true);
        }
    }
}
#endregion
