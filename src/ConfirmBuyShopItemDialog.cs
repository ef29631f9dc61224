/*
 * Shows a purchase confirmation panel whose content comes from a positional parameter array: name,
 * icon sprite, description, integer price, buy callback, auto-hide flag, and optional back and
 * front effect prefabs. AssignData compares the price with the player's money once and stores the
 * result. The confirm button then takes one of two paths. If the player can afford the item, it
 * runs the buy callback and, when auto-hide is set, launches a floating icon and closes the
 * dialog. If not, it closes the dialog and scrolls the shop tab to its premium items. Effect
 * instances created in AssignData stay alive until HideDialog destroys them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class ConfirmBuyShopItemDialog : IDialogGUIPanel
{
    #region Members

    [Header("Confirm Board components")]
    public Text NameTxt;
    public Image DisplayIconImg;
    public Text DescriptionTxt;
    public Text PriceTxt;
    public Button ConfirmBtn;
    public Image UnavailableBuyImg;
    public RectTransform ExtraContent;
    public RectTransform FrontContent;
    [Header("Floating item prefab")]
    public FloatingBoughtItem FloatingItemPrefab;
    
    /// <summary>
    /// Callback when you confirm buying item, if money not enought, open confirm IAP page
    /// </summary>
    private Action BuyCallback;
    /// <summary>
    /// Set from parameter 5. Only when it is true does a confirmed purchase spawn the floating icon
    /// and close the dialog.
    /// </summary>
    private Boolean _AutoHideAfterConfirm;
    private GameObject _ExtraGO;
    private GameObject _FrontEffectGO;

    /// <summary>
    /// Computed once in AssignData and not refreshed if the player's money changes while the dialog
    /// stays open.
    /// </summary>
    private Boolean _IsEnoughMoney;

    #endregion

    #region Implementation

    public override void Initialize()
    {
        base.Initialize();
        BuyCallback = null;
    }

    /// <summary>
    /// Assign item data.
    /// </summary>
    public override void AssignData(params object[] parameters)
    {
        // Parameters are read by index and cast directly, so indices 0 to 5 must be present with
        // these types, and index 3 must be a boxed int. A short array or a wrong type throws
        // partway through filling the UI.
        NameTxt.text = parameters[0].ToString();
        DisplayIconImg.sprite = (Sprite)parameters[1];
        DisplayIconImg.SetNativeSize();
        DescriptionTxt.text = parameters[2].ToString();
        int price = (int)parameters[3];
        PriceTxt.text = price.ToString();
        BuyCallback = (Action)parameters[4];
        _AutoHideAfterConfirm = (Boolean)parameters[5];
        //Extra content
        if (parameters.Length > 6 && parameters[6] != null)
        {
            // Index 6 is an optional prefab placed under ExtraContent, behind the item.
            // Simulate(0, true) resets the particle system and its children to their start time.
            GameObject goPrefab = (GameObject)parameters[6];
            _ExtraGO = Instantiate(goPrefab);
            _ExtraGO.transform.SetParent(ExtraContent, false);
            // The prefab needs a RectTransform, or GetComponent returns null and this line throws.
            _ExtraGO.GetComponent<RectTransform>().localPosition = PineUtil.VECTOR_3_ZERO;
            ParticleSystem ps = _ExtraGO.GetComponent<ParticleSystem>();
            if(ps != null)
            {
                ps.Simulate(0, true);
            }
        }
        if (parameters.Length > 7 && parameters[7] != null)
        {
            // Index 7 is handled the same way, under FrontContent.
            GameObject goPrefab = (GameObject)parameters[7];
            _FrontEffectGO = Instantiate(goPrefab);
            _FrontEffectGO.transform.SetParent(FrontContent, false);
            _FrontEffectGO.GetComponent<RectTransform>().localPosition = PineUtil.VECTOR_3_ZERO;
            ParticleSystem ps = _FrontEffectGO.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Simulate(0, true);
            }
        }
        UnavailableBuyImg.gameObject.SetActive(false);

        // A price equal to the player's money counts as enough. For example, a price of 150
        // against 100 money gives false and red price text, and the confirm button then reroutes
        // to the shop instead of buying.
        _IsEnoughMoney = price <= PlayerData.Instance.PlayerDataFile.Money;
        //Set gold text
        if (_IsEnoughMoney)
        {
            PriceTxt.color = Color.white;
        }
        else
        {
            PriceTxt.color = Color.red;
        }
    }


    /// <summary>
    /// Hide confirmation dialog.
    /// </summary>
    public override void HideDialog(Action callback, bool isAnim = true)
    {
        base.HideDialog(callback, isAnim);
        // Both effect instances are destroyed when the dialog hides. Nulling the fields means
        // OnConfirmBtnTouch and the next AssignData see no leftover effect.
        if(_ExtraGO != null)
        {
            Destroy(_ExtraGO.gameObject);
            _ExtraGO = null;
        }
        if(_FrontEffectGO != null)
        {
            Destroy(_FrontEffectGO.gameObject);
            _FrontEffectGO = null;
        }
    }

    public void OnConfirmBtnTouch()
    {
        if (_IsEnoughMoney)
        {
            // The callback runs before any animation. When auto-hide is false the dialog stays
            // open and keeps the callback, so another touch fires it again.
            if(BuyCallback != null) BuyCallback();
            if (_AutoHideAfterConfirm)
            {
                //Floating item
                FloatingBoughtItem item = Instantiate(FloatingItemPrefab);
                item.AssignData(DisplayIconImg.sprite, 1, DisplayIconImg.rectTransform);
                if (_ExtraGO != null)
                {
                    ParticleSystem ps = _ExtraGO.GetComponent<ParticleSystem>();
                    // Hands the back effect's particle system, if the prefab had one, to the
                    // floating item. ps is null when that prefab carries no ParticleSystem.
                    item.AddBackEffect(ps);
                }
                item.StartAnimation();
                MenuController.Instance.MenuGUI.DialogPnl.HideDialog(() =>
                {
                    // The callback is cleared only once the hide completes.
                    BuyCallback = null;
                });
            }
        }
        else
        {
            // When money is short, the dialog hides first and the shop tab scrolls to premium
            // items only after the hide completes.
            MenuController.Instance.MenuGUI.DialogPnl.HideDialog(() =>
            {
                ShopTabGUI shopTab = MenuController.Instance.MenuGUI.GetTabShopGUI();
                shopTab.ScrollToPremiumItems();
            });
        }
    }

    #endregion
}
