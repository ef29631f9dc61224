/*
 * Shows one kind of XP tome book as a selectable slot: how many books remain, the XP bonus as a
 * percentage, and a tick mark for selection. A remaining count of zero or less greys out the icon,
 * blocks Tick, and makes RefreshIconTouchArea disable the touch button.
 */
using UnityEngine;
using UnityEngine.UI;

public class XpTomeBookSlot : PineGameObject {

	public bool Ticked { get; private set; }
	public int Remain {get;private set;}

	[Header("Tome book poperties")]
	public Text AmountBooksTxt;
	public Text DisplayValueTxt;
	public Image SelectedTickImg; 
	public Image SelectedBGImg;
	public Image XpBookIconImg;

	[Header("XP tome bool ID")]
	public XP_TOME_BOOK TomeBookID;

	private Button _TouchArea;
	private TouchDownButtonComponent _TouchButtonDownComponent;

	private readonly Color UN_AVAILABLE_COLOR = new Color(0.35f, 0.35f, 0.35f, 1f);

    public void Initialize() {
		SetInitState();
    }

	public void RefreshText() {
		// The design value is a multiplier. 1.25 becomes (1.25 − 1) × 100 = 25, rounded, and is
		// displayed as "25%".
		float bonus = DesignHelper.GetXpTomeBookBonus((int)TomeBookID);
		bonus =Mathf.RoundToInt((bonus - 1) * 100f);
		DisplayValueTxt.text = PineUtil.CreateStrings(bonus.ToString(), "%");
	}

    public void SetRemainText(int remain) {
        Remain = remain;
        AmountBooksTxt.text = Remain.ToString();
        if (Remain <= 0) {
            XpBookIconImg.color = UN_AVAILABLE_COLOR;
        } else {
            XpBookIconImg.color = Color.white;
        }
    }

	public void AssignData(XpTomeBookData data) {
		Remain = data.number;
		if (Remain <= 0) {
			XpBookIconImg.color = UN_AVAILABLE_COLOR;
		} else {
			XpBookIconImg.color = Color.white;
		}
		AmountBooksTxt.text = Remain.ToString();
		RefreshText();
    }
	/// <summary>
	/// Resets the count to zero and greys the icon. Initialize calls this, so a slot shows 0 until
	/// SetRemainText or AssignData supplies real data.
	/// </summary>
	public void SetInitState() {
		Remain = 0;
        XpBookIconImg.color = UN_AVAILABLE_COLOR;
		AmountBooksTxt.text = Remain.ToString();
		RefreshText();
    }

    public void Tick() {
		// Selection toggles only while books remain; with none left, Tick does nothing.
		if (Remain > 0) {
            if (Ticked) {
                UnTick();
            } else {
                SetTick();
            }
        }
    }

    public void SetTick() {
        Ticked = true;
        SelectedTickImg.color = Color.white;
        SelectedBGImg.color = Color.white;
    }

    public void UnTick() {
        Ticked = false;
        // Hides the tick and background by making them fully transparent rather than disabling
        // them.
        SelectedTickImg.color = PineUtil.COLOR_ZERO_ALPHA;
        SelectedBGImg.color = PineUtil.COLOR_ZERO_ALPHA;
    }

    public void RefreshIconTouchArea() {
        // The Button and its TouchDownButtonComponent are looked up once and cached. The component
        // may be absent, hence the null checks below.
        if (_TouchArea == null) {
            _TouchArea = GetComponentInChildren<Button>();
        }
        if (_TouchButtonDownComponent == null) {
            _TouchButtonDownComponent = _TouchArea.GetComponent<TouchDownButtonComponent>();
        }
        // Zero or negative counts block both the Button and the touch-down component, matching the
        // greyed icon.
        if (Remain <= 0) {
            _TouchArea.interactable = false;
            if (_TouchButtonDownComponent != null) {
                _TouchButtonDownComponent.enabled = false;
            }
        } else {
            _TouchArea.interactable = true;
            if (_TouchButtonDownComponent != null) {
                _TouchButtonDownComponent.enabled = true;
            }
        }
    }
}
