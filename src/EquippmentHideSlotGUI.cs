/// <summary>
/// Card view for a soldier that is not yet usable, showing avatar, name, race, energy cost and
/// either an unlock button or a level requirement. Initialize fills the view and leaves the card
/// unlocked. SetLockCardSlot then switches between the two states, and the buttons open the confirm
/// or detail dialogs.
/// </summary>
public class EquippmentHideSlotGUI : PineGameObject
{
    // const string
    private readonly string REQUIRE_TEXT = "Require Lv ";

    public CharacterSoldierKind SoldierKind { get; private set; }
    public bool IsLocked { get; private set; }
    public int UnlockMoney { get; private set; }
    public bool IsNew { get; private set; }
    public int StarNumber { get; private set; }
    public int RequireLevel { get; private set; }

    // View
    public UnityEngine.UI.Image AvatarImg;
    public UnityEngine.UI.Image NewLabelImg;

    public UnityEngine.UI.Text Nametxt;
    public UnityEngine.UI.Text ArmyTypeTxt;
    public UnityEngine.UI.Text EnergyTxt;
    public UnityEngine.UI.Image EnergyIconImg;
    
    public UnityEngine.UI.Button UnlockBtn;
    public UnityEngine.UI.Text UnlockBtnPriceTxt;
    public UnityEngine.UI.Text RequireUnlockLvTxt;

    protected override void Awake()
    {
        base.Awake();
        C_RectTransform = GetComponent<UnityEngine.RectTransform>();
    }

    /// <summary>
    /// IsLocked starts false and the requirement text starts empty. Both change only through
    /// SetLockCardSlot.
    /// </summary>
    public void Initialize(CharacterSoldierKind kind, Ser_Soldier soldierData, int unlockMoney, int requireLevel)
    {
        this.SoldierKind = kind;
        this.IsLocked = false;
        this.UnlockMoney = unlockMoney;
        this.RequireLevel = requireLevel;

        // The avatar always starts with the normal skin; ChangeSkin replaces it later.
        AvatarImg.sprite = MenuController.Instance.Resource_GC.GetSlotSprite(kind.SoldierRace, 
            kind.SoldierClass, 
            false, 
            true, SOLDIER_SKIN_TYPE.NORMAL);

        Nametxt.text = DesignHelper.GetDesignLanguageSoldierName(soldierData.SoldierNameTxtID);
        ArmyTypeTxt.text = DesignHelper.GetRaceNameText(SoldierKind.SoldierRace);
        EnergyTxt.text = soldierData.Cost.ToString();
        UnlockBtnPriceTxt.text = unlockMoney.ToString();
        RequireUnlockLvTxt.text = string.Empty;
        SetNewLabel(false);
    }

    public void SetLockCardSlot(bool isLock)
    {
        IsLocked = isLock;
        if(isLock)
        {
            UnlockBtn.gameObject.SetActive(false);
            // E.g. RequireLevel 5 shows "Require Lv 5" while the unlock button is hidden.
            RequireUnlockLvTxt.text = REQUIRE_TEXT + RequireLevel.ToString();
            RequireUnlockLvTxt.gameObject.SetActive(true);
        }
        else
        {
            // An unlocked card shows the unlock button, whose price text Initialize set from
            // unlockMoney.
            UnlockBtn.gameObject.SetActive(true);
            RequireUnlockLvTxt.gameObject.SetActive(false);
        }
    }

    public void SetNewLabel(bool isNew)
    {
        IsNew = isNew;
        if(isNew)
        {
            NewLabelImg.gameObject.SetActive(true);
        }
        else
        {
            NewLabelImg.gameObject.SetActive(false);
        }
    }

    public void SetEnable(bool isEnable)
    {
        this.gameObject.SetActive(isEnable);
    }

    #region Button methods
    public void OnBtnUnlockBtnTouch()
    {
        // Sends the kind and the UnlockMoney stored by Initialize to the confirm dialog.
        MenuController.Instance.MenuGUI.DialogPnl.ShowConfirmDialog(SoldierKind, UnlockMoney, true);
    }

    public void OnBtnInfoTouch()
    {
        // Detail info is off for the whole tutorial, and this check runs before the button sound
        // plays.
        if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;

        AudioController.Instance.PlayButtonSound();
        MenuController.Instance.MenuGUI.DialogPnl.ShowCharacterDetailInfoDialog(SoldierKind, true);

    }

    #endregion

    #region Change Skin
    public void ChangeSkin(SOLDIER_SKIN_TYPE skinType)
    {
        // The kind is copied, given the new skin and assigned back as a whole through the private
        // setter. The sprite is then fetched for the same race and class with that skin.
        var kind = this.SoldierKind;
        kind.SoldierSkinType = skinType;
        this.SoldierKind = kind;
        UnityEngine.Sprite skinSprite = MenuController.Instance.Resource_GC.GetSlotSprite(SoldierKind.SoldierRace,
            SoldierKind.SoldierClass,
            false,
            true,
            skinType);
        AvatarImg.sprite = skinSprite;
    }
    #endregion
}
