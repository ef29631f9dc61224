/*
 * A shop slot that sells a map for gems. Initialize stores the MapShopItem and the owning
 * ShopTabGUI, and Refresh shows the map name, the gem cost and a minimap sprite chosen by map ID.
 * A tap asks IAPManagerController.BuyMap to make the purchase. On success the slot plays floating
 * icon and cost effects, refreshes the top bar and the start-battle tab's map display, then shows
 * itself as sold out. The sold-out state is kept only in this instance.
 */
using PROJECT.Common;
using PROJECT.Constant;
using PROJECT.ConstEnum;
using UnityEngine;
using UnityEngine.UI;

public class ShopMapItemSlot : PineGameObject, IShopItemElement
{
    #region ===== Member Variables =====
    public MapShopItem Item { get; private set; }
    [Header("Item Properties")]
    public Text MapNameTxt;
    public Image MapIconImg;
    public Text GemCostTxt;
    public Button BuyBtn;
    public Text SoldOutTxt;
    public RectTransform CostPnl;

    [Header("Buought Floating Effect")]
    public FloatingBoughtItem FloatingItemPrefab;
    public FloatingTextBoughtItem FloatingTextPrefab;

    public ShopTabGUI ShopController { get; private set; }

    /// <summary>
    /// Sprite names that GetMapNameSprite passes to the minimap sprite lookup, one per known map.
    /// </summary>
    private const string _MAP_GRASS_LAND_SPRITE_NAME = "field_land";
    private const string _MAP_DEAD_MUG_SPRITE_NAME = "deadmug";
    private const string _MAP_VOLCANO_SPRITE_NAME = "volcano";
    private const string _MAP_ICEBERG_SPRITE_NAME = "iceberg";

    private bool _IsOutOfStock;
    #endregion

    #region ===== Core Methods =====
    public void Initialize<T>(T parameter, ShopTabGUI shopController)
    {
        // The parameter is expected to be a MapShopItem.
        MapShopItem item = (MapShopItem)System.Convert.ChangeType(parameter, typeof(MapShopItem));
        // Stored here and exposed publicly; this class itself does not read it.
        ShopController = shopController;

        Item = item;
        Refresh();
    }

    public void Refresh()
    {
        MapNameTxt.text = Item.Name.ToUpper();
        GemCostTxt.text = Item.GemCost.ToString();

        MapIconImg.sprite = MenuController.Instance.Resource_GC.GetMiniMapSprite(GetMapNameSprite(Item.ID));
        // Resizes the image to the sprite's own pixel size, because minimap sprites may differ in
        // size.
        MapIconImg.SetNativeSize();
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
    public void OnTriggerEvent()
    {
        AudioController.Instance.PlayButtonSound();

        // Purchase is keyed by the map's ID only; the price is not passed from here.
        if (IAPManagerController.Instance.BuyMap(Item.ID))
        {
            FloatingBoughtItem floatingEffect = Instantiate(FloatingItemPrefab);
            floatingEffect.AssignData(MapIconImg.sprite, 0, MapIconImg.rectTransform, MapIconImg.rectTransform.sizeDelta.x * MapIconImg.transform.localScale.x, MapIconImg.rectTransform.sizeDelta.y * MapIconImg.transform.localScale.y);
            floatingEffect.StartAnimation();

            FloatingTextBoughtItem floatingTxt = Instantiate(FloatingTextPrefab);
            floatingTxt.AssignData(GemCostTxt.text, GemCostTxt, true);
            floatingTxt.StartAnimation();

            MenuController.Instance.MenuGUI.RefreshTopGUI();
            // The start-battle tab refreshes its map so the newly bought map is reflected there.
            MenuController.Instance.MenuGUI.GetTabStartBattleGUI().RefreshMap();
            _IsOutOfStock = true;
            BuyBtn.interactable = false;
            // Hides the whole cost panel rather than just the text, unlike the avatar and sticker
            // slots.
            CostPnl.gameObject.SetActive(false);
            SoldOutTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the four known map IDs to sprite names; any other ID returns an empty string.
    /// </summary>
    private string GetMapNameSprite(MINI_MAP mapID)
    {
        string sName = string.Empty;

        switch (mapID)
        {
            case MINI_MAP.HOLLY: sName = _MAP_GRASS_LAND_SPRITE_NAME; break;
            case MINI_MAP.SMUG: sName = _MAP_DEAD_MUG_SPRITE_NAME; break;
            case MINI_MAP.VOLCANO: sName = _MAP_VOLCANO_SPRITE_NAME; break;
            case MINI_MAP.ICE: sName = _MAP_ICEBERG_SPRITE_NAME; break;
        }

        return sName;
    }
    #endregion
}
