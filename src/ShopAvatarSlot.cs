/*
 * A shop slot that sells a golden-skin avatar. Initialize stores the AvatarShopItem, and Refresh
 * fills in the name, the price and the golden large icon. A tap plays the button sound and goes
 * straight to OnConfirmBuyItem, which asks IAPManagerController to make the purchase. On success
 * it plays a floating icon and price effect, refreshes the top bar and shows the slot as sold out.
 * The sold-out flag lives only in this instance and is reported through IsOutOfStock.
 */
using UnityEngine;
using UnityEngine.UI;
using PROJECT.Constant;
using PROJECT.ConstEnum;
using PROJECT.Common;
using PROJECT.GameData;
using Code.Common;

public class ShopAvatarSlot : PineGameObject, IShopItemElement
{
    #region ===== Member Variables =====
    public AvatarShopItem Item { get; private set; }

    [Header("Avatar slot properties")]
    public Image IconImg;
    public Text NameTxt;
    public Text ValueTxt;
    public Text PriceTxt;
    public Button BuyBtn;
    public Text SoldOutTxt;
    public ParticleSystem SparkleEffect;
    private bool _IsOutOfStock;

    [Header("Buought Floating Effect")]
    public FloatingBoughtItem FloatingItemPrefab;
    public FloatingTextBoughtItem FloatingTextPrefab;
    #endregion

    #region ===== Core Methods =====
    public void Initialize<T>(T parameter, ShopTabGUI shopController)
    {
        // The parameter is expected to be an AvatarShopItem; shopController is not used by this
        // slot.
        AvatarShopItem item = (AvatarShopItem)System.Convert.ChangeType(parameter, typeof(AvatarShopItem));

        Item = item;
        Refresh();
    }

    public void Refresh()
    {
        NameTxt.text = Item.Name.ToUpper();
        PriceTxt.text = Item.Price.ToString();
        // Avatars show no value text.
        ValueTxt.text = string.Empty;

        IconImg.sprite = MenuController.Instance.Resource_GC.GetLargeSlotSprite(Item.Kind.SoldierRace, Item.Kind.SoldierClass, SOLDIER_SKIN_TYPE.GOLDEN);
        // Restarts the sparkle effect from time zero.
        SparkleEffect.Simulate(0f, true);
        // Refresh hides the sold-out label but does not change BuyBtn or PriceTxt.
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
        if (IAPManagerController.Instance.BuyGoldenAvatar(Item.Price, Item.Kind))
        {
            FloatingBoughtItem floatingEffect = Instantiate(FloatingItemPrefab);
            // The floating icon gets the icon's scaled size: sizeDelta times local scale, e.g.
            // 100x120 at scale 0.8 gives 80x96.
            floatingEffect.AssignData(IconImg.sprite, 0, IconImg.rectTransform, IconImg.rectTransform.sizeDelta.x * IconImg.transform.localScale.x, IconImg.rectTransform.sizeDelta.y * IconImg.transform.localScale.y);
            floatingEffect.StartAnimation();

            FloatingTextBoughtItem floatingTxt = Instantiate(FloatingTextPrefab);
            // The price flies off from PriceTxt before PriceTxt is hidden below.
            floatingTxt.AssignData(PriceTxt.text, PriceTxt, true);
            floatingTxt.StartAnimation();

            MenuController.Instance.MenuGUI.RefreshTopGUI();
            // When BuyGoldenAvatar returns false, none of this runs and the slot stays for sale.
            _IsOutOfStock = true;
            BuyBtn.interactable = false;
            PriceTxt.gameObject.SetActive(false);
            SoldOutTxt.gameObject.SetActive(true);
        }
    }
}
#endregion
