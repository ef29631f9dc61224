/*
 * Shows a confirmation for buying a mini map. Initialize builds one hidden slot per prefab under
 * DialogContent, and AssignData then enables and unlocks only the slot whose MapId matches the
 * requested map. That slot supplies the gem text and the image used for the floating animation,
 * while affordability is checked against the design map price. A successful
 * IAPManagerController.BuyMap starts a coroutine that runs the success callback, spawns a floating
 * copy of the map image and hides the dialog. Short money instead hides the dialog and scrolls the
 * shop to premium items. Initialize must run before AssignData, because AssignData iterates the
 * slots it creates.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ConfirmMiniMapDialogController : IDialogGUIPanel
{
    #region Members

    [Header("Map Content Slot Prefabs")]
    public MapContentSlot[] MapContentSlotPrefabs;
    [Header("Dialog Containt")]
    public Transform DialogContent;
    [Header("Money Text")]
    public Text GemTxt;
    [Header("Floating item prefab")]
    public FloatingBoughtItem FloatingItemPrefab;

    private MINI_MAP _MapID;
    private MapContentSlot[] _MapContentObjects;
    private Action _BuySuccessfulCallback;

    private Boolean _EnoughMoney;
    private Image _FloatingItemImg;

    #endregion

    #region Implementation

    public override void Initialize()
    {
        base.Initialize();
        int count = MapContentSlotPrefabs.Length;
        _MapContentObjects = new MapContentSlot[count];
        for (int index = 0; index < count; index++)
        {
            _MapContentObjects[index] = Instantiate(MapContentSlotPrefabs[index]);
            _MapContentObjects[index].C_Transform.SetParent(DialogContent, false);
            _MapContentObjects[index].C_Transform.localPosition = PineUtil.VECTOR_3_ZERO;
            _MapContentObjects[index].gameObject.SetActive(false);
            // Each slot is created and initialized once here with its index. Later AssignData
            // calls only toggle its lock and enable state.
            _MapContentObjects[index].Initialize(null, null, false, index);
        }
    }

    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);
        // Parameter 0 must be a boxed MINI_MAP and parameter 1 an Action.
        _MapID = (MINI_MAP)parameters[0];
        _BuySuccessfulCallback = (Action)parameters[1];
        int totalTheme = _MapContentObjects.Length;
        for (int index = 0; index < totalTheme; index++)
        {
            // Every slot is visited, so non-matching slots end up locked and disabled. If no slot
            // matches, GemTxt and _FloatingItemImg keep their values from the previous call.
            Boolean isActice = _MapContentObjects[index].MapId == _MapID;
            _MapContentObjects[index].SetLockMapSlot(!isActice);
            _MapContentObjects[index].SetEnableMapSlot(isActice);
            if (isActice)
            {
                // The displayed number comes from the slot's _RequireGem, while affordability
                // below uses DesignHelper.GetDesignMapMoney. The two values are read
                // independently.
                GemTxt.text = _MapContentObjects[index]._RequireGem.ToString();
                _FloatingItemImg = _MapContentObjects[index].MapDisplayImg;
            }
        }
        //Gold text
        int designMapMoney = DesignHelper.GetDesignMapMoney(_MapID);
        // Equality counts as enough. For example, 300 money against a design price of 300 gives
        // white text and lets the buy proceed.
        if (PlayerData.Instance.PlayerDataFile.Money >= designMapMoney)
        {
            GemTxt.color = Color.white;
            _EnoughMoney = true;
        }
        else
        {
            GemTxt.color = Color.red;
            _EnoughMoney = false;
        }
    }

    public override void PrepareShowDialog()
    {
        base.PrepareShowDialog();
    }

    public override void ShowDialog(Action callback = null, bool isAnim = true)
    {
        base.ShowDialog(callback, isAnim);
    }

    public override void HideDialog(Action callback = null, bool isAnim = true)
    {
        base.HideDialog(callback, isAnim);
    }

    public void OnBtnBuyClick()
    {
        if (_EnoughMoney)
        {
            // The coroutine starts only when BuyMap returns true. On false nothing else happens
            // and the dialog stays open.
            if(IAPManagerController.Instance.BuyMap(_MapID))
            {
                StartCoroutine(ProcessBuyTouchCoroutine());
            }
        }
        else
        {
            MenuController.Instance.MenuGUI.DialogPnl.HideDialog(() =>
            {
                ShopTabGUI shopTab = MenuController.Instance.MenuGUI.GetTabShopGUI();
                shopTab.ScrollToPremiumItems();

            });
        }
    }

    private IEnumerator ProcessBuyTouchCoroutine()
    {
        //Callback
        _BuySuccessfulCallback();
        // Two frames pass between the callback and spawning the floating item, and one more before
        // the dialog hides.
        yield return null;
        yield return null;
        //Floating item
        FloatingBoughtItem item = Instantiate(FloatingItemPrefab);
        // Uses the map image captured in AssignData, so AssignData must have found a matching
        // slot.
        item.AssignData(_FloatingItemImg.sprite, 1, _FloatingItemImg.rectTransform);
        item.StartAnimation();
        yield return null;
        //Hide dialog
        MenuController.Instance.MenuGUI.DialogPnl.HideDialog(null);
        _BuySuccessfulCallback = null;
    }
    #endregion
}
