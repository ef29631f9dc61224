/*
 * One Trophy book entry: it holds the remaining count, greys the icon and disables its button when
 * the count is 0 or less, shows the design bonus as text, and tracks a tick that can be set only
 * while books remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyTomeBookSlot : PineGameObject
{
    [Header("Tome book poperties")]
    public Text AmountBooksTxt;
    public Text DisplayValueTxt;
    public Image SelectedTickImg;
    public Image SelectedBGImg;
    public Image TrophyBookIconImg;

    [Header("Trophy tome bool ID")]
    public TROPHY_TOME_BOOK TomeBookID;

    private Sprite _NotSelectedSprite;
    private Button _TouchArea;
    private TouchDownButtonComponent _TouchButtonDownComponent;

    /// <summary>
    /// Grey tint for icons with no books left.
    /// </summary>
    private readonly Color UN_AVAILABLE_COLOR = new Color(0.35f, 0.35f, 0.35f, 1f);

    public bool Ticked { get; private set; }
    public int Remain { get; private set; }

    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize()
    {
        SetInitState();
    }

    public void RefreshText()
    {
        // Example: a bonus of 5 from DesignHelper shows as "+5".
        float displayBonus = DesignHelper.GetTrophyTomeBookBonus((int)TomeBookID);
        DisplayValueTxt.text = PineUtil.CreateStrings("+", displayBonus.ToString());
    }

    public void SetRemainText(int remain)
    {
        // Stores the count and greys the icon at 0 or below; the button's touch state changes only
        // in RefreshIconTouchArea.
        Remain = remain;
        AmountBooksTxt.text = Remain.ToString();

        if (Remain <= 0)
        {
            TrophyBookIconImg.color = UN_AVAILABLE_COLOR;
        }
        else
        {
            TrophyBookIconImg.color = Color.white;
        }
    }

    public void AssignData(TrophyTomeBookData data)
    {
        Remain = data.number;
        if (data.number <= 0)
        {
            TrophyBookIconImg.color = UN_AVAILABLE_COLOR;
        }
        else
        {
            TrophyBookIconImg.color = Color.white;
        }
        AmountBooksTxt.text = Remain.ToString();
        RefreshText();
    }

    public void SetInitState()
    {
        // Zero books and greyed until AssignData or SetRemainText supplies a count.
        Remain = 0;
        TrophyBookIconImg.color = UN_AVAILABLE_COLOR;
        AmountBooksTxt.text = Remain.ToString();
        RefreshText();
    }

    /// <summary>
    /// Toggles the tick, but only while books remain; at 0 or below it does nothing, whether the
    /// slot is ticked or not.
    /// </summary>
    public void Tick()
    {
        if (Remain > 0)
        {
            if (Ticked)
            {
                UnTick();
            }
            else
            {
                SetTick();
            }
        }
    }

    public void SetTick()
    {
        // Selection shows through image colours: white when ticked, fully transparent when not.
        Ticked = true;
        SelectedTickImg.color = Color.white;
        SelectedBGImg.color = Color.white;
    }

    public void UnTick()
    {
        Ticked = false;
        SelectedTickImg.color = PineUtil.COLOR_ZERO_ALPHA;
        SelectedBGImg.color = PineUtil.COLOR_ZERO_ALPHA;
    }

    public void RefreshIconTouchArea()
    {
        // The Button and TouchDownButtonComponent are looked up once and cached; the search covers
        // this object and its children and expects a Button there, while the touch-down component
        // may be absent.
        if (_TouchArea == null)
        {
            _TouchArea = GetComponentInChildren<Button>();
        }
        if (_TouchButtonDownComponent == null)
        {
            _TouchButtonDownComponent = _TouchArea.GetComponent<TouchDownButtonComponent>();
        }

        // Example: Remain 0 greys the icon and makes the button and touch-down handler inert;
        // Remain 3 restores white and re-enables both.
        if (Remain <= 0)
        {
            TrophyBookIconImg.color = UN_AVAILABLE_COLOR;
            _TouchArea.interactable = false;
            if (_TouchButtonDownComponent != null)
            {
                _TouchButtonDownComponent.enabled = false;
            }
        }
        else
        {
            TrophyBookIconImg.color = Color.white;
            _TouchArea.interactable = true;
            if (_TouchButtonDownComponent != null)
            {
                _TouchButtonDownComponent.enabled = true;
            }
        }
    }
}
