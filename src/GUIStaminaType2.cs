/*
 * Extends the energy bar with two fill layers. An under layer follows the exact energy fraction on
 * every update, while the main fill bounces to the whole-unit level only when the integer energy
 * changes, and a small arrow flashes at the under layer's edge. While energy sits exactly at max,
 * a long arrow grows, slides to the bar's end, fades and restarts, stepped by the per-frame
 * updateTime. DisplayConsumeArea and HideConsumeArea show and hide a white outline of a given
 * energy amount drawn from the bar's start, and dividers are placed by hand rather than by the
 * layout group's spacing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIStaminaType2 : GUIStamina
{
    #region --- VARIABLE ---
    public RectTransform EnergyCoreUnder;

    public Image WhiteFrameImg;

    public Image WhiteSpacingImg;
    public Image WhiteSpacingEndLineImg;
    public Image WhiteSpacingEndCurveImg;

    public Image ArrowImg;
    public Image LongArrowImg;

    /// <summary>
    /// Whole-unit energy from the last update; a change starts the bounce tween, and
    /// DisplayConsumeArea compares against it to choose the outline's end style.
    /// </summary>
    private int _StoreCurrentEnergy;

    /// <summary>
    /// Full length of the long arrow, read before it is ever resized; it bounds the grow phase.
    /// </summary>
    private float _LongArrowOriginWidth;
    private readonly float _LongArrowSpeed = 1000;
    #endregion --- VARIABLE ---

    #region --- FUNCTION ---
    /// <summary>
    /// Initializes the GUI stamina.
    /// </summary>
    /// <param name="clientID">Client I.</param>
    public override void Initialize(string clientID)
    {
        base.Initialize(clientID);

        _StoreCurrentEnergy = 0;
        // Vector4.zero converts to a fully transparent color, so every overlay image starts
        // hidden; Vector4.one later makes an image opaque white.
        WhiteFrameImg.color = Vector4.zero;
        WhiteSpacingImg.color = Vector4.zero;
        WhiteSpacingEndLineImg.color = Vector4.zero;
        WhiteSpacingEndCurveImg.color = Vector4.zero;
        ArrowImg.color = Vector4.zero;
        LongArrowImg.color = Vector4.zero;
        _LongArrowOriginWidth = LongArrowImg.rectTransform.sizeDelta.x;
    }

    /// <summary>
    /// Updates the GUI stamina.
    /// </summary>
    /// <param name="currentEnergy">Current energy.</param>
    /// <param name="maxEnergy">Max energy.</param>
    public override void UpdateGUIStamina(float currentEnergy, float maxEnergy, float updateTime)
    {
        // Multiplying and dividing by 100 cancels out, so this is the energy truncated to a whole
        // number, for example 4.7 becomes 4.
        int storeCurrentEnergy = (int)(currentEnergy * 100 / 100);
        float energyPercent = currentEnergy / maxEnergy;
        float sizeX = this.MaxSizeEnergyCore.x * energyPercent;
        sizeX = sizeX > this.MaxSizeEnergyCore.x ? this.MaxSizeEnergyCore.x : sizeX;
        // The under layer follows the exact fraction: width 300, energy 4.7 and max 10 give 141.
        this.EnergyCoreUnder.sizeDelta = new Vector2(sizeX, this.EnergyCoreUnder.sizeDelta.y);

        if (_StoreCurrentEnergy != storeCurrentEnergy)
        {
            _StoreCurrentEnergy = storeCurrentEnergy;
            // The main fill targets whole units only, so the same numbers make it tween to 120
            // over 0.25 s; dividing the int by the float max keeps the fraction.
            float size = MaxSizeEnergyCore.x * (storeCurrentEnergy / maxEnergy);
            size = size > this.MaxSizeEnergyCore.x ? this.MaxSizeEnergyCore.x : size;
            LeanTween.value(this.gameObject, this.EnergyCore.sizeDelta.x, size, 0.25f).setEase(LeanTweenType.easeOutBounce).setOnUpdate(
(float value) =>
                {
                    this.EnergyCore.sizeDelta = new Vector2(value, this.EnergyCore.sizeDelta.y);
                }
            );
            // The short arrow fades in over 0.25 s, then a nested tween fades it back out, so it
            // flashes once per whole-unit change.
            LeanTween.value(ArrowImg.gameObject, Color.white * 0, Color.white, 0.25f).setEase(LeanTweenType.linear).setOnUpdate(
(Color value) =>
                {
                    this.ArrowImg.color = value;
                }
            ).setOnComplete(() =>
                    {
                        LeanTween.value(ArrowImg.gameObject, Color.white, Color.white * 0, 0.25f).setEase(LeanTweenType.linear).setOnUpdate(
            (Color value) =>
                            {
                                this.ArrowImg.color = value;
                            }
                        );
                    }
                );
        }
        this.EnergyCurrentText.text = "" + (int)currentEnergy;
        if (this.EnergyMaxText != null)
        {
            this.EnergyMaxText.text = "Max: " + maxEnergy;
        }

        if (_MaxEnergy != maxEnergy)
        {
            _MaxEnergy = maxEnergy;
            RefreshSpacingLines();
        }

        // The short arrow follows the under layer's exact edge, not the bouncing main fill.
        this.ArrowImg.rectTransform.anchoredPosition = new Vector2(sizeX, this.ArrowImg.rectTransform.anchoredPosition.y);
        // _MaxEnergy was just synced to maxEnergy, so this needs an exact float match; any lower
        // value hides the long arrow and zeroes its position and width, so the next full bar
        // starts the animation from scratch.
        if (currentEnergy == _MaxEnergy)
        {
            // After a fade the alpha is 0 and the position and width are reset, so this makes the
            // arrow opaque again and the animation repeats for as long as energy stays full.
            if (LongArrowImg.color.a == 0)
            {
                LongArrowImg.color = Vector4.one;
            }
            if (GAME_SETTING.GAME_MODE != GAME_MODE.TUTORIAL)
            {
                UpdateWhenFullStamina(updateTime);
            }

        }
        else
        {
            LongArrowImg.color = Vector4.zero;
            LongArrowImg.rectTransform.anchoredPosition = new Vector2(0, LongArrowImg.rectTransform.anchoredPosition.y);
            LongArrowImg.rectTransform.sizeDelta = new Vector2(0, LongArrowImg.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Refreshs the spacing lines.
    /// </summary>
    public override void RefreshSpacingLines()
    {
        // Unlike the base class, replay mode alone does not show dividers here; only the home
        // client gets them.
        if (GameManagerController.Instance.GetIsHome(ClientID))
        {
            // Create spacing line
            float spacingAvg = MaxSizeEnergyCore.x / _MaxEnergy;
            int numSpacingActve = (int)_MaxEnergy - 1;
            if (numSpacingActve > _SpacingLines.Count)
            {
                int instantCount = numSpacingActve - _SpacingLines.Count;
                for (int i = 0; i < instantCount; i++)
                {
                    RectTransform newSpacingLine = Instantiate<RectTransform>(_SpacingLines[0]);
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
            // Active lines are placed at multiples of the segment width, all at the first line's
            // y: width 300 and max 10 put 9 lines at x 30, 60 and so on up to 270.
            int lineActived = 1;
            float y = _SpacingLines[0].localPosition.y;
            for (int i = 0; i < _SpacingLines.Count; i++)
            {
                if (_SpacingLines[i].gameObject.activeSelf)
                {
                    _SpacingLines[i].localPosition = new Vector3(lineActived * spacingAvg, y, _SpacingLines[i].localPosition.z);
                    lineActived++;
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

    /// <summary>
    /// Displaies the consume area.
    /// </summary>
    /// <param name="consumedEnergy">Consumed energy.</param>
    public void DisplayConsumeArea(float consumedEnergy)
    {
        WhiteFrameImg.color = Vector4.one;
        WhiteSpacingImg.color = Vector4.one;

        // The amount is truncated to whole units, turned into a width and clamped to the full bar:
        // width 300, max 10 and 3 consumed give 90.
        int nextConsumeStaminaInt = (int)(consumedEnergy * 100 / 100);
        float nextConsumeStamina = MaxSizeEnergyCore.x * (nextConsumeStaminaInt / _MaxEnergy);
        nextConsumeStamina = nextConsumeStamina > this.MaxSizeEnergyCore.x ? this.MaxSizeEnergyCore.x : nextConsumeStamina;
        // When the stored whole energy is above the amount, the outline spans the full width and
        // ends in a straight line; otherwise it is 4 units shorter and ends in the curved cap, so
        // stored 5 with 5 consumed gives an outline 86 wide.
        if (_StoreCurrentEnergy > consumedEnergy)
        {
            WhiteFrameImg.rectTransform.sizeDelta = new Vector2(nextConsumeStamina, WhiteFrameImg.rectTransform.sizeDelta.y);
        }
        else
        {
            WhiteFrameImg.rectTransform.sizeDelta = new Vector2(nextConsumeStamina - 4, WhiteFrameImg.rectTransform.sizeDelta.y);
        }

        // lineIndex is fixed at 0, so the outline starts at x 0.
        int lineIndex = 0;
        float lineX = lineIndex * (MaxSizeEnergyCore.x / _MaxEnergy);
        WhiteFrameImg.rectTransform.anchoredPosition = new Vector2(lineX, WhiteFrameImg.rectTransform.anchoredPosition.y);

        WhiteSpacingImg.rectTransform.anchoredPosition = Vector3.zero;

        if (_StoreCurrentEnergy > consumedEnergy)
        {
            WhiteSpacingEndLineImg.color = Vector4.one;
            WhiteSpacingEndCurveImg.color = Vector4.zero;
            WhiteSpacingEndLineImg.rectTransform.anchoredPosition = new Vector2(WhiteSpacingImg.rectTransform.anchoredPosition.x + nextConsumeStamina, WhiteSpacingEndLineImg.rectTransform.anchoredPosition.y);
        }
        else
        {
            WhiteSpacingEndLineImg.color = Vector4.zero;
            WhiteSpacingEndCurveImg.color = Vector4.one;
            WhiteSpacingEndCurveImg.rectTransform.anchoredPosition = new Vector2(WhiteSpacingImg.rectTransform.anchoredPosition.x + nextConsumeStamina - 4, WhiteSpacingEndCurveImg.rectTransform.anchoredPosition.y);
        }

    }

    /// <summary>
    /// Hides the consume area.
    /// </summary>
    public void HideConsumeArea()
    {
        // Only the four outline images are hidden; both arrows are left as they are.
        WhiteFrameImg.color = Vector4.zero;
        WhiteSpacingImg.color = Vector4.zero;
        WhiteSpacingEndLineImg.color = Vector4.zero;
        WhiteSpacingEndCurveImg.color = Vector4.zero;
    }

    /// <summary>
    /// Runs one step of a three-phase animation chosen by the arrow's current state. Width and
    /// position first grow together until either one reaches the original width. Then the position
    /// slides to the under layer's width. Finally the alpha drops by 2 per second, which takes
    /// about half a second from opaque.
    /// </summary>
    private void UpdateWhenFullStamina(float updateTime)
    {
        Vector3 longArrowPos = LongArrowImg.rectTransform.anchoredPosition;
        Vector3 longArrowSize = LongArrowImg.rectTransform.sizeDelta;
        Color longArrowColor = LongArrowImg.color;
        if (longArrowPos.x < _LongArrowOriginWidth && longArrowSize.x < _LongArrowOriginWidth)
        {
            // At 1000 units per second, a 0.016 s frame moves 16 units; any overshoot is clamped
            // to the original width.
            float dis = _LongArrowSpeed * updateTime;
            longArrowSize.x += dis;
            longArrowPos.x += dis;
            if (longArrowSize.x > _LongArrowOriginWidth)
            {
                longArrowSize.x = _LongArrowOriginWidth;
                longArrowPos.x = _LongArrowOriginWidth;
            }
        }
        else if (longArrowPos.x < this.EnergyCoreUnder.sizeDelta.x)
        {
            longArrowPos.x += _LongArrowSpeed * updateTime;
            if (longArrowPos.x > this.EnergyCoreUnder.sizeDelta.x)
            {
                longArrowPos.x = this.EnergyCoreUnder.sizeDelta.x;
            }
        }
        else if (longArrowPos.x == this.EnergyCoreUnder.sizeDelta.x && longArrowColor.a > 0)
        {
            longArrowColor.a += -(updateTime * 2);
            if (longArrowColor.a < 0)
            {
                // Once the arrow has faded, its position and width return to zero, so the caller's
                // alpha check restarts the sequence on the next full update.
                longArrowColor.a = 0;
                longArrowPos.x = 0;
                longArrowSize.x = 0;
            }
        }
        LongArrowImg.rectTransform.sizeDelta = longArrowSize;
        LongArrowImg.rectTransform.anchoredPosition = longArrowPos;
        LongArrowImg.color = longArrowColor;
    }
    #endregion
}
