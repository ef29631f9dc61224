/*
 * A shop slot that sells a real-money gem pack. Initialize stores the item, spawns a particle
 * effect under the illustration and adds a treasure highlight for the three largest packs. Refresh
 * then picks the pack sprite from ShopItemID and shifts some icons into place. A tap passes the
 * store ID to UnitIAPManager_GO.BuyProductConsumable, and this slot makes no display changes of
 * its own afterwards. IsOutOfStock always returns false.
 */
using PROJECT.Common;
using PROJECT.Constant;
using PROJECT.ConstEnum;
using UnityEngine;
using UnityEngine.UI;

public class ShopPremiumItemSlot : PineGameObject, IShopItemElement
{
    #region ===== Member Variables =====
    public InAppPurchaseShopItem Item { get; private set; }

    [Header("Item Properties")]
    public Text ItemNameTxt;
    public Text CostTxt;
    public Text ValueTxt;
    public Image IllustrationImg;

    [Header("Effect Prefab")]
    public GameObject EffectPrefab;
    public ParticleSystem TreasureHighlightEffectPrefab;


    /// <summary>
    /// The first ParticleSystem found under the spawned EffectPrefab; AdjustIconPosition
    /// repositions and clones it for the sack pack.
    /// </summary>
    private ParticleSystem _ItemEffect;
    /// <summary>
    /// Set only for the box, chest and mega chest packs.
    /// </summary>
    private ParticleSystem _TreasureHighlightEffect;

    [Header("Buought Floating Effect")]
    public FloatingBoughtItem FloatingItemPrefab;
    public FloatingTextBoughtItem FloatingTextPrefab;
    #endregion

    #region ===== Core Methods =====
    public void Initialize<T>(T parameter, ShopTabGUI shopController)
    {
        InAppPurchaseShopItem item = (InAppPurchaseShopItem)System.Convert.ChangeType(parameter, typeof(InAppPurchaseShopItem));

        Item = item;
        // Parenting with worldPositionStays false keeps the prefab's local position and scale
        // relative to the illustration.
        Transform transEffect = Instantiate(EffectPrefab).transform;
        transEffect.SetParent(IllustrationImg.transform, false);
        _ItemEffect = transEffect.GetComponentInChildren<ParticleSystem>();
        _ItemEffect.Simulate(0f, true);

        // _ItemEffect is created above before Refresh runs, because Refresh calls
        // AdjustIconPosition, which uses _ItemEffect for the sack pack.
        CreateTreasureHighlight();
        Refresh();
    }

    public void Refresh()
    {
        ItemNameTxt.text = Item.Name.ToUpper();
        CostTxt.text = Item.Price.ToString();
        ValueTxt.text = Item.Value.ToString();
        string sSpriteImgName = GetSpriteImageNameBaseOnValue();
        IllustrationImg.sprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(sSpriteImgName);
        // Native size is applied before the position is adjusted, so the offsets act on the final
        // sprite size.
        IllustrationImg.SetNativeSize();
        AdjustIconPosition(IllustrationImg.rectTransform, sSpriteImgName);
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
        return false;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
    #endregion

    #region ===== Console Methods =====
    public void OnTriggerEvent()
    {
        Debug.Log("<>=+### Buy Premium Pack: " + Item.Value);
        AudioController.Instance.PlayButtonSound();

        // The purchase is handed off by store ID; this slot does nothing further after the call.
        MenuController.Instance.UnitIAPManager_GO.BuyProductConsumable(Item.IDInStore);
    }
    #endregion

    /// <summary>
    /// Maps the six gem pack IDs, from pouch to mega chest, to PREMIUM_GEMS_1 through _6; any other
    /// ID yields an empty string.
    /// </summary>
    private string GetSpriteImageNameBaseOnValue()
    {
        string sName = string.Empty;

        if (Item.ShopItemID == SHOP_ITEM_ID.POUCH_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_1;
        }
        else if (Item.ShopItemID == SHOP_ITEM_ID.BUNDLE_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_2;
        }
        else if (Item.ShopItemID == SHOP_ITEM_ID.SACK_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_3;
        }
        else if (Item.ShopItemID == SHOP_ITEM_ID.BOX_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_4;
        }
        else if (Item.ShopItemID == SHOP_ITEM_ID.CHEST_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_5;
        }
        else if (Item.ShopItemID == SHOP_ITEM_ID.MEGA_CHEST_OF_GEMS)
        {
            sName = SPRITE_NAME_RESOURCE.PREMIUM_GEMS_6;
        }

        return sName;
    }

    private void AdjustIconPosition(RectTransform iconRT, string spriteName)
    {
        // Reson: Bundle icon is too small not identify which one we should specifiy
        Vector3 vIconAnchoredPos = iconRT.anchoredPosition;
        
        // Sprites 4 and 5 are moved 10 units left from their current anchored position.
        if (spriteName.Equals(SPRITE_NAME_RESOURCE.PREMIUM_GEMS_4))
        {
            vIconAnchoredPos.x -= 10f;
            iconRT.anchoredPosition = vIconAnchoredPos;
        }
        else if (spriteName.Equals(SPRITE_NAME_RESOURCE.PREMIUM_GEMS_5))
        {
            vIconAnchoredPos.x -= 10f;
            iconRT.anchoredPosition = vIconAnchoredPos;
        }

        // Bags of Gems
        if (Item.ShopItemID == SHOP_ITEM_ID.SACK_OF_GEMS)
        {
            // For the sack, the effect moves to a fixed spot and a copy is added as its child,
            // offset below it. Both emitters get a radius of 20, and the effect is restarted so
            // the copy starts in step with it.
            _ItemEffect.GetComponent<RectTransform>().localPosition = new Vector3(8.2f, 24.5f, 0f);
            Transform clone = Instantiate(_ItemEffect.gameObject).transform;
            clone.SetParent(_ItemEffect.transform, false);
            clone.localPosition = new Vector3(-6.3f, -56.3f, 0f);
            // Writes through the shape module go to the particle system itself, so assigning
            // radius on the local copy takes effect.
            var shape = _ItemEffect.shape;
            shape.radius = 20f;
            var shapeClone = clone.GetComponent<ParticleSystem>().shape;
            shapeClone.radius = 20f;
            _ItemEffect.Simulate(0f, true);
        }
        
    }

    private void CreateTreasureHighlight()
    {
        if (Item.ShopItemID == SHOP_ITEM_ID.BOX_OF_GEMS || Item.ShopItemID == SHOP_ITEM_ID.CHEST_OF_GEMS || Item.ShopItemID == SHOP_ITEM_ID.MEGA_CHEST_OF_GEMS)
        {
            _TreasureHighlightEffect = Instantiate(TreasureHighlightEffectPrefab);
            _TreasureHighlightEffect.transform.SetParent(IllustrationImg.rectTransform.parent, false);
            _TreasureHighlightEffect.transform.localScale = IllustrationImg.rectTransform.localScale;
            var hightLightRT = _TreasureHighlightEffect.GetComponent<RectTransform>();
            // UI draws siblings in order, so index 1 draws the highlight just after the first
            // sibling and under the ones that follow.
            hightLightRT.SetSiblingIndex(1);

            if (Item.ShopItemID == SHOP_ITEM_ID.MEGA_CHEST_OF_GEMS)
            {
                // The mega chest uses its own offset from the illustration; box and chest share
                // the other one.
                hightLightRT.localPosition = IllustrationImg.rectTransform.localPosition + new Vector3(3.5f, -6f, 0f);
            }
            else
            {
                hightLightRT.localPosition = IllustrationImg.rectTransform.localPosition + new Vector3(-8.2f, -8f, 0f);
            }

            _TreasureHighlightEffect.Simulate(0f, true);
        }
    }
}
