using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop XP tome book item slot.
/// </summary>
public class ShopXpTomeBookItemSlot : PineGameObject, IShopItemElement
{
    #region Members

    [Header("Trophy Tome Book Properties")]
    public Image TomeBookIconImg;
    public Text NameTxt;
    public Text PriceTxt;
    public Text BonusTxt;
    [Header("Trophy high level effect")]
    public RectTransform HighlightEffectPrefab;     // Use for high level tome books only

    [Header("Buought Floating Effect")]
    public FloatingBoughtItem FloatingItemPrefab;
    public FloatingTextBoughtItem FloatingTextPrefab;

    private ParticleSystem _HighlightEffect;

    #endregion

    #region Implements Interface IShopItemElement Methods

    /// <summary>
    /// Gets or sets the item.
    /// </summary>
    /// <value>The item.</value>
    public TomeBookShopItem Item { get; private set; }

    /// <summary>
    /// Initialize the object valid for this instance
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parameter"></param>
    public void Initialize<T>(T parameter, ShopTabGUI shopController)
    {
        // Convert.ChangeType throws unless the parameter is a TomeBookShopItem, so callers must
        // pass the shop item itself.
        TomeBookShopItem parameterConvert = (TomeBookShopItem)Convert.ChangeType(parameter, typeof(TomeBookShopItem));
        Item = parameterConvert;

        // The XP book ID has to be resolved before Refresh reads it for the bonus and the sprite.
        DefineXpTomeBookID();
        Refresh();

        // Levels 3 to 5 get the highlight particle; at lower levels _HighlightEffect stays null.
        if (TomeBookID == XP_TOME_BOOK.LEVEL_5
            || TomeBookID == XP_TOME_BOOK.LEVEL_4
            || TomeBookID == XP_TOME_BOOK.LEVEL_3)
        {
            RectTransform bookEff = Instantiate<RectTransform>(HighlightEffectPrefab);
            bookEff.SetParent(TomeBookIconImg.rectTransform.parent, false);
            // Sibling index 1 draws the effect above the first child of the icon's parent and
            // beneath the later ones.
            bookEff.SetSiblingIndex(1);

            // position
            Vector3[] conners = new Vector3[4];
            TomeBookIconImg.rectTransform.GetWorldCorners(conners);

            // The midpoint of corners 0 and 2 (bottom-left and top-right) is the world-space
            // centre of the icon.
            bookEff.SetPositionX((conners[0].x + conners[2].x) / 2);
            bookEff.SetPositionY((conners[0].y + conners[2].y) / 2);

            _HighlightEffect = bookEff.GetComponent<ParticleSystem>();
            // A zero-time simulate with restart puts the particle system back at its start.
            _HighlightEffect.Simulate(0, true);

            _HighlightEffect.transform.localScale = TomeBookIconImg.rectTransform.localScale;
        }
    }

    /// <summary>
    /// Refresh object
    /// </summary>
    public void Refresh()
    {
        NameTxt.text = Item.Name.ToUpper();
        PriceTxt.text = Item.Price.ToString();

        // The XP bonus is a multiplier, so 1.25 becomes (1.25 - 1) * 100 = 25 and is shown as
        // "25%".
        float bonus = Mathf.RoundToInt((DesignHelper.GetXpTomeBookBonus((int)TomeBookID) - 1) * 100);
        BonusTxt.text = PineUtil.CreateStrings(bonus.ToString(), "%");

        TomeBookIconImg.sprite = MenuController.Instance.Resource_GC.GetXpTomeBookSprite(TomeBookID);
        // The icon resizes to the sprite's native size, and the floating effect on purchase uses
        // that size.
        TomeBookIconImg.SetNativeSize();
    }

    /// <summary>
    /// Gets the infomation.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>The infomation.</returns>
    public T GetInfomation<T>()
    {
        return (T)Convert.ChangeType(Item, typeof(T));
    }

    /// <summary>
    /// Gets the shop item ID.
    /// </summary>
    /// <returns>The shop item ID.</returns>
    public SHOP_ITEM_ID GetShopItemID()
    {
        return Item.ShopItemID;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is out of stock.
    /// </summary>
    /// <value><c>true</c> if this instance is out of stock; otherwise, <c>false</c>.</value>
    public bool IsOutOfStock()
    {
        // XP books are never reported as out of stock.
        return false;
    }

    /// <summary>
    /// Gets the game object.
    /// </summary>
    /// <returns>The game object.</returns>
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Method trigger event buy this object
    /// </summary>
    public void OnTriggerEvent()
    {
        AudioController.Instance.PlayButtonSound();

        OnConfirmBuyItem();
    }

    #endregion

    /// <summary>
    /// Method trigger buy item
    /// </summary>
    private void OnConfirmBuyItem()
    {
        // Effects and the remaining count update only on a successful purchase.
        if (IAPManagerController.Instance.BuyXpTomeBook(TomeBookID, Item.Price))
        {
            // Show floating object item
            FloatingBoughtItem floating_GC = Instantiate<FloatingBoughtItem>(FloatingItemPrefab);
            // The floating icon's size is sizeDelta times local scale, matching what the player
            // sees.
            floating_GC.AssignData(TomeBookIconImg.sprite, 0, TomeBookIconImg.rectTransform, TomeBookIconImg.rectTransform.sizeDelta.x * TomeBookIconImg.transform.localScale.x, TomeBookIconImg.rectTransform.sizeDelta.y * TomeBookIconImg.transform.localScale.y);
            floating_GC.StartAnimation();

            // Show floating text
            FloatingTextBoughtItem floatingText_GC = Instantiate<FloatingTextBoughtItem>(FloatingTextPrefab);
            floatingText_GC.AssignData(PriceTxt.text, PriceTxt, true);
            floatingText_GC.StartAnimation();

            // Update remain 
            int remain = 0;
            // With no matching entry the remaining count stays 0.
            int count = PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain.Count;
            for (int i = 0; i < count; i++)
            {
                if (PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain[i].ID == TomeBookID)
                {
                    remain = PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain[i].number;
                    break;
                }
            }
            MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.SetXpRemainBooks(TomeBookID, remain);
            MenuController.Instance.MenuGUI.RefreshTopGUI();
        }
    }

    /// <summary>
    /// Method define xp tome book id.
    /// </summary>
    private void DefineXpTomeBookID()
    {
        // Unknown shop IDs fall back to XP level 1.
        switch (Item.ShopItemID)
        {
            case SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1:
                TomeBookID = XP_TOME_BOOK.LEVEL_1;
                break;

            case SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_2:
                TomeBookID = XP_TOME_BOOK.LEVEL_2;
                break;

            case SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_3:
                TomeBookID = XP_TOME_BOOK.LEVEL_3;
                break;

            case SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_4:
                TomeBookID = XP_TOME_BOOK.LEVEL_4;
                break;

            case SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_5:
                TomeBookID = XP_TOME_BOOK.LEVEL_5;
                break;

            default:
                TomeBookID = XP_TOME_BOOK.LEVEL_1;
                break;
        }
    }

    public XP_TOME_BOOK TomeBookID { get; private set; }
}
