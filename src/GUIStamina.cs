/*
 * Draws an energy bar whose fill width follows current over max energy, with a text readout and,
 * for the home client or in replay, divider lines that split the bar into one segment per energy
 * unit. Awake collects the dividers already under the layout group. Initialize records the full
 * bar width from the fill's starting size. Each UpdateGUIStamina call resizes the fill and
 * rebuilds the dividers only when the max changes. Initialize must run before any update, because
 * the full width is zero until then.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIStamina : PineGameObject
{

    #region --- VARIABLE ---
    public RectTransform EnergyCore;
    public Text EnergyCurrentText;
    public Text EnergyMaxText;
    public HorizontalLayoutGroup SpacingLineGroup;
    /// <summary>
    /// The max size energy core.
    /// </summary>
    protected Vector2 MaxSizeEnergyCore;
    /// <summary>
    /// The spacing lines.
    /// </summary>
    protected List<RectTransform> _SpacingLines;
    /// <summary>
    /// The max energy.
    /// </summary>
    protected float _MaxEnergy;

    /// <summary>
    /// Gets the client I.
    /// </summary>
    /// <value>The client I.</value>
    public string ClientID
    {
        get;
        protected set;
    }

    #endregion --- VARIABLE ---

    #region --- UNTIY FUNCTION ---

    protected override void Awake()
    {
        base.Awake();
        // Every existing child becomes a divider, and the first one is the template that later
        // clones copy, so the group needs at least one child.
        _SpacingLines = new List<RectTransform>();
        for (int i = 0; i < SpacingLineGroup.transform.childCount; i++)
        {
            _SpacingLines.Add(SpacingLineGroup.transform.GetChild(i) as RectTransform);
        }
    }
    #endregion --- UNTIY FUNCTION ---

    #region --- FUNCTION ---
    /// <summary>
    /// Initializes the GUI stamina.
    /// </summary>
    /// <param name="clientID">Client I.</param>
    public virtual void Initialize(string clientID)
    {
        ClientID = clientID;
        // The fill's size at this moment is taken as the 100% width, so the fill must be at full
        // size when this runs.
        this.MaxSizeEnergyCore = this.EnergyCore.sizeDelta;
    }
    /// <summary>
    /// Updates the GUI stamina.
    /// </summary>
    /// <param name="currentEnergy">Current energy.</param>
    /// <param name="maxEnergy">Max energy.</param>
    public virtual void UpdateGUIStamina(float currentEnergy, float maxEnergy, float updateTime)
    {
        // With a full width of 300, current 4 and max 10, the fraction is 0.4 and the fill is 120
        // wide; only the upper bound is clamped, so energy above max still draws 300.
        float energyPercent = currentEnergy / maxEnergy;
        float sizeX = this.MaxSizeEnergyCore.x * energyPercent;
        sizeX = sizeX > this.MaxSizeEnergyCore.x ? this.MaxSizeEnergyCore.x : sizeX;
        this.EnergyCore.sizeDelta = new Vector2(sizeX, this.EnergyCore.sizeDelta.y);
        this.EnergyCurrentText.text = "" + (int)currentEnergy;
        if (this.EnergyMaxText != null)
        {
            this.EnergyMaxText.text = PineUtil.CreateStrings("Max: ", maxEnergy.ToString());
        }
        // _MaxEnergy starts at 0, so the first update with a nonzero max builds the dividers, and
        // later calls rebuild them only when the max changes.
        if (_MaxEnergy != maxEnergy)
        {
            _MaxEnergy = maxEnergy;
            RefreshSpacingLines();
        }
    }

    /// <summary>
    /// Refreshs the spacing lines.
    /// </summary>
    public virtual void RefreshSpacingLines()
    {
        if (GameManagerController.Instance.IsIntoReplayMode() || GameManagerController.Instance.GetIsHome(ClientID))
        {
            // Create spacing line
            float spacingAvg = MaxSizeEnergyCore.x / _MaxEnergy;
            // Dividers sit between units, so there is one fewer than the max: width 300 and max 10
            // give a spacing of 30 and 9 visible lines.
            this.SpacingLineGroup.spacing = spacingAvg;
            int numSpacingActve = (int)_MaxEnergy - 1;
            if (numSpacingActve > _SpacingLines.Count)
            {
                int instantCount = numSpacingActve - _SpacingLines.Count;
                for (int i = 0; i < instantCount; i++)
                {
                    RectTransform newSpacingLine = Instantiate<RectTransform>(_SpacingLines[0]);
                    // Assigning parent keeps the world transform, so the clone's local scale is
                    // reset to one afterwards.
                    newSpacingLine.parent = SpacingLineGroup.transform;
                    newSpacingLine.transform.localScale = Vector3.one;
                    _SpacingLines.Add(newSpacingLine);
                }

                for (int i = 0; i < _SpacingLines.Count; i++)
                {
                    _SpacingLines[i].gameObject.SetActive(true);
                    _SpacingLines[i].name = PineUtil.CreateStrings("Line_", i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < _SpacingLines.Count; i++)
                {
                    _SpacingLines[i].name = PineUtil.CreateStrings("Line_", i.ToString());
                    _SpacingLines[i].gameObject.SetActive(i < numSpacingActve);
                }
            }
        }
        else
        {
            for (int i = 0; i < _SpacingLines.Count; i++)
            {
                _SpacingLines[i].gameObject.SetActive(false);
            }
        }
    }


    #endregion
}
