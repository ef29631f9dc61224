using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop trophy tome book item slot.
/// </summary>
public class ShopTrophyTomeBookItemSlot : PineGameObject, IShopItemElement
{
    #region Members

    [Header("Trophy Tome Book Properties")]
    public Image TomeBookIconImg;
    public Text NameTxt;
    public Text PriceTxt;
    public Text BonusTxt;
    [Header("Trophy high level effect")]
    public RectTransform HighlightEffectPrefab;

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
        // Convert.ChangeType throws InvalidCastException unless the parameter already is a
        // TomeBookShopItem or implements IConvertible toward it, so callers must pass the shop
        // item itself.
        TomeBookShopItem parameterConvert = (TomeBookShopItem)Convert.ChangeType(parameter, typeof(TomeBookShopItem));
        Item = parameterConvert;

        // TomeBookID must be set before Refresh, which uses it to look up the bonus and the icon
        // sprite.
        DefineTrophyTomeBookID();
        Refresh();

        // Only levels 3 to 5 get the highlight particle; levels 1 and 2 leave _HighlightEffect
        // null.
        if (TomeBookID == TROPHY_TOME_BOOK.LEVEL_5
            || TomeBookID == TROPHY_TOME_BOOK.LEVEL_4
            || TomeBookID == TROPHY_TOME_BOOK.LEVEL_3)
        {
            RectTransform bookEff = Instantiate<RectTransform>(HighlightEffectPrefab);
            bookEff.SetParent(TomeBookIconImg.rectTransform.parent, false);
            // Sibling index 1 keeps the effect near the back of the icon's parent, so it draws
            // above the first child and beneath the later ones.
            bookEff.SetSiblingIndex(1);

            // position
            Vector3[] conners = new Vector3[4];
            TomeBookIconImg.rectTransform.GetWorldCorners(conners);

            // Corners 0 and 2 are bottom-left and top-right, so their midpoint is the icon centre
            // in world space; for corners (0,0) and (100,60) the effect sits at (50,30).
            bookEff.SetPositionX((conners[0].x + conners[2].x) / 2);
            bookEff.SetPositionY((conners[0].y + conners[2].y) / 2);

            _HighlightEffect = bookEff.GetComponent<ParticleSystem>();
            // Simulating zero seconds with restart resets the particle state at once, before the
            // effect shows.
            _HighlightEffect.Simulate(0, true);
            // The effect copies the icon's scale so the particles match the icon's drawn size.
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

        // The trophy bonus is a whole number shown with a leading plus, so 15 reads "+15".
        int bonus = DesignHelper.GetTrophyTomeBookBonus((int)TomeBookID);
        BonusTxt.text = PineUtil.CreateStrings("+", bonus.ToString());

        TomeBookIconImg.sprite = MenuController.Instance.Resource_GC.GetTrophyTomeBookSprite(TomeBookID);
        // SetNativeSize resizes the icon to the new sprite's pixel size, and the size sent to the
        // floating item on purchase depends on this.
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
        // This slot never reports itself as out of stock.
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
        // The effects and counters below run only if the purchase call returns true; a failed buy
        // changes nothing here.
        if (IAPManagerController.Instance.BuyTrophyTomeBook(TomeBookID, Item.Price))
        {
            // Show floating object item
            FloatingBoughtItem floating_GC = Instantiate<FloatingBoughtItem>(FloatingItemPrefab);
            // The floating icon gets the on-screen size, which is sizeDelta times local scale, so
            // a 100 by 80 icon at scale 0.5 floats at 50 by 40.
            floating_GC.AssignData(TomeBookIconImg.sprite, 0, TomeBookIconImg.rectTransform, TomeBookIconImg.rectTransform.sizeDelta.x * TomeBookIconImg.transform.localScale.x, TomeBookIconImg.rectTransform.sizeDelta.y * TomeBookIconImg.transform.localScale.y);
            floating_GC.StartAnimation();

            // Show floating text
            FloatingTextBoughtItem floatingText_GC = Instantiate<FloatingTextBoughtItem>(FloatingTextPrefab);
            floatingText_GC.AssignData(PriceTxt.text, PriceTxt, true);
            floatingText_GC.StartAnimation();

            // Update remain 
            int remain = 0;
            // If no entry matches the book, remain stays 0 and the dialog shows zero books.
            int count = PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain.Count;
            for (int i = 0; i < count; i++)
            {
                if (PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain[i].ID == TomeBookID)
                {
                    remain = PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain[i].number;
                    break;
                }
            }
            MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.SetTrophyRemainBooks(TomeBookID, remain);
            MenuController.Instance.MenuGUI.RefreshTopGUI();
        }
    }

    /// <summary>
    /// Method define trophy tome book id.
    /// </summary>
    private void DefineTrophyTomeBookID()
    {
        // Any shop ID outside the five glory tomes falls back to level 1, so TomeBookID always
        // holds a valid level.
        switch (Item.ShopItemID)
        {
            case SHOP_ITEM_ID.TOME_OF_GLORY_1:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_1;
                break;

            case SHOP_ITEM_ID.TOME_OF_GLORY_2:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_2;
                break;

            case SHOP_ITEM_ID.TOME_OF_GLORY_3:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_3;
                break;

            case SHOP_ITEM_ID.TOME_OF_GLORY_4:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_4;
                break;

            case SHOP_ITEM_ID.TOME_OF_GLORY_5:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_5;
                break;

            default:
                TomeBookID = TROPHY_TOME_BOOK.LEVEL_1;
                break;
        }
    }

    /// <summary>
    /// Gets trophy Tome Book ID of this object.
    /// </summary>
    /// <value>The trophy Tome Book identifier.</value>
    public TROPHY_TOME_BOOK TomeBookID { get; private set; }
}
