/*
 * Drives an upgrade widget with two alternating panels: a cooldown panel showing an mm:ss
 * countdown, and a ready panel with an upgrade button and a looping level-up alert. UpdateGUI is
 * meant to be called repeatedly with fresh values, and whichever panel is active decides which
 * branch runs. The cooldown branch hands over to the ready panel through DisplayUpgradePnl once
 * isReadyUpgrade is true. Initialize creates the string builder the countdown uses, so it must run
 * before a cooldown is formatted. While stopped, the widget shows "MAX" instead of a countdown.
 */
using Spine.Unity;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GUIUpgrade : PineGameObject
{
    public RectTransform UpgradeReadyPnl;
    public RectTransform UpgradeProcessPnl;
    public SkeletonGraphic _SkeletonGraphic;
    public Text CooldownUpgradeTxt;
    public Text NextToUpgradeTxt;
    public Text NextToUpgradeTxt2;
    public Button UpgradeBtn;
    public Image UpgradeDisableImg;
    public SkeletonGraphic LevelUpAlertGUIPrefab;
    /// <summary>
    /// Runtime copy of the alert prefab made in Awake; all showing and hiding of it goes through
    /// SetAlertLevelUp.
    /// </summary>
    private SkeletonGraphic _LevelUpAlertGUI;
    /// <summary>
    /// Lets SetAlertLevelUp run only on transitions rather than on every UpdateGUI call, which
    /// would restart the looping animation each time.
    /// </summary>
    private bool _IsLevelUpAlerting;

    private StringBuilder _StrBuilder;

    /// <summary>
    /// False after StopRunning, which switches UpdateGUI to the MAX state.
    /// </summary>
    private bool _IsRunning;

    // Auto-properties
    public string ClientID { get; private set; }
    public int Level { get; private set; }

    // Unity's methods
    protected override void Awake()
    {
        base.Awake();

        _LevelUpAlertGUI = Instantiate(LevelUpAlertGUIPrefab);
        // The parent setter keeps the world position, so the next line places the alert over the
        // process panel in local space.
        _LevelUpAlertGUI.transform.parent = this.transform;
        _LevelUpAlertGUI.transform.localPosition = UpgradeProcessPnl.transform.localPosition;
        _LevelUpAlertGUI.transform.localScale = Vector3.one;
        // Index 2 among this object's children fixes its draw order, since later siblings render
        // on top in a UI canvas.
        _LevelUpAlertGUI.transform.SetSiblingIndex(2);
        _IsLevelUpAlerting = false;
        // Starts hidden: transparent and reset to its setup pose.
        SetAlertLevelUp(false);
    }

    // Public methods

    public void Initialize(string clientID)
    {
        this.ClientID = clientID;

        _StrBuilder = new StringBuilder();

        _IsRunning = true;
    }

    public void UpdateGUI(float cooldownTime, float energyNextUpgrade, int level, bool isReadyUpgrade, bool isEnoughEnergy)
    {
        if (_IsRunning)
        {
            NextToUpgradeTxt.text = energyNextUpgrade.ToString();
            NextToUpgradeTxt2.text = NextToUpgradeTxt.text;

            // With the ready panel showing, UpdateGUI goes back to the countdown once the upgrade
            // is no longer ready; otherwise it keeps the button state current.
            if (UpgradeReadyPnl.gameObject.activeSelf)
            {
                if (!isReadyUpgrade)
                {
                    UpgradeReadyPnl.gameObject.SetActive(false);
                    UpgradeProcessPnl.gameObject.SetActive(true);

                    if (_IsLevelUpAlerting)
                    {
                        _IsLevelUpAlerting = false;
                        SetAlertLevelUp(false);
                    }
                }
                else
                {
                    // The button is interactable only when isEnoughEnergy is true; the disable image
                    // is opaque otherwise and fully transparent when interactable.
                    if (!isEnoughEnergy)
                    {
                        UpgradeBtn.interactable = false;
                        UpgradeDisableImg.color = Color.white;
                    }
                    else
                    {
                        UpgradeBtn.interactable = true;
                        UpgradeDisableImg.color = Color.white * 0f;
                    }

                    if (!_IsLevelUpAlerting)
                    {
                        _IsLevelUpAlerting = true;
                        SetAlertLevelUp(true);
                    }
                }
            }
            else if (UpgradeProcessPnl.gameObject.activeSelf)
            {
                // Empties the builder for reuse; Capacity 0 is allowed only because Length is
                // already 0.
                _StrBuilder.Length = 0;
                _StrBuilder.Capacity = 0;

                // Example: cooldownTime 125.6 gives min 2 and sec RoundToInt(5.6) = 6, producing
                // "02:06"; values of 10 or more print without a leading zero.
                int min = (int)(cooldownTime / 60);
                if (min < 10)
                {
                    _StrBuilder.Append("0");
                    _StrBuilder.Append(min);
                }
                else
                {
                    _StrBuilder.Append(min);
                }

                _StrBuilder.Append(":");

                int sec = Mathf.RoundToInt(cooldownTime % 60);
                if (sec < 10)
                {
                    _StrBuilder.Append("0");
                    _StrBuilder.Append(sec);
                }
                else
                {
                    _StrBuilder.Append(sec);
                }

                CooldownUpgradeTxt.text = _StrBuilder.ToString();

                if (Level != level)
                {
                    Level = level;
                }

                // Only switches panels; the ready-panel branch sets the button and the alert on
                // the next call.
                if (isReadyUpgrade)
                {
                    DisplayUpgradePnl();
                }
            }
        }
        else
        {
            // Stopped state: force the countdown panel, silence the alert and show fixed
            // placeholder text.
            UpgradeReadyPnl.gameObject.SetActive(false);
            UpgradeProcessPnl.gameObject.SetActive(true);

            if (_IsLevelUpAlerting)
            {
                _IsLevelUpAlerting = false;
                SetAlertLevelUp(false);
            }

            CooldownUpgradeTxt.text = "MAX";
            NextToUpgradeTxt.text = "--";
        }
    }

    public void DisplayUpgradePnl()
    {
        // Does nothing if the ready panel is already shown, and copies the cost text so both
        // panels agree.
        if (!UpgradeReadyPnl.gameObject.activeSelf)
        {
            UpgradeProcessPnl.gameObject.SetActive(false);
            UpgradeReadyPnl.gameObject.SetActive(true);
            NextToUpgradeTxt2.text = NextToUpgradeTxt.text;
        }
    }

    public void OnUpgradeBtnPress()
    {
        // In tutorial mode, presses are ignored except during the upgrade step, which is marked
        // done after the press is forwarded.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && !TutorialGameplayController.Instance.IsInUpgradeStep())
        {
            return;
        }

        GUIController.Instance.OnUpgradeBtnPress();

        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            TutorialGameplayController.Instance.DoneTutStep();
        }
    }

    public void StartRunning()
    {
        this._IsRunning = true;
    }

    public void StopRunning()
    {
        this._IsRunning = false;
    }

    private void SetAlertLevelUp(bool isAlert)
    {
        if (isAlert)
        {
            this._LevelUpAlertGUI.color = Color.white;
            this._LevelUpAlertGUI.AnimationState.SetAnimation(0, "fx_level_up", true);
        }
        else
        {
            // Hiding makes the alert transparent and rewinds both the skeleton, to its setup pose,
            // and the current track entry, to time zero.
            this._LevelUpAlertGUI.color = Color.white * 0f;
            this._LevelUpAlertGUI.Skeleton.SetToSetupPose();
            if (this._LevelUpAlertGUI.AnimationState.GetCurrent(0) != null)
            {
                this._LevelUpAlertGUI.AnimationState.GetCurrent(0).MixTime = 0f;
                this._LevelUpAlertGUI.AnimationState.GetCurrent(0).TrackTime = 0f;
            }
        }
    }
}
