/*
 * Adds a letter-spacing effect and a drop shadow to UI Text, and upper-cases the text. Start
 * processes the Text on this object and every child Text, inactive ones included. It skips any
 * object that already has LetterSpacing or carries the exception tag. Awake sets fixed values, so
 * the spacing is 8, the shadow black and the shadow offset (0, -2).
 */
using UnityEngine;
using UnityEngine.UI;
using IxriLio.Helper.Attribute;

public class LetterSpacingHelper : MonoBehaviour
{
    #region Constant Definitions
    [Header("Spacing and Shadow")]
    public float Spacing;
    public Color ShadowColor;
    public Vector2 ShadowDistance;
    private string _ExceptTab = "NotAutoAddSpacingLetterComponent";
    #endregion

    #region Implement MonoBehavior's Methods
    private void Awake()
    {
        // These assignments replace whatever was set in the Inspector, so only code running after
        // Awake can change them.
        this.Spacing = 8.0f;
        this.ShadowColor = Color.black;
        this.ShadowDistance = new Vector2(0, -2);
    }

    private void Start()
    {
        if (GetComponent<Text>() != null)
        {
            AddLetterSpacingEffect(GetComponent<Text>());
        }

        // The results include this object's own Text. It already has LetterSpacing, so its second
        // pass adds nothing, but it is still upper-cased.
        Text[] uiTexts = this.gameObject.GetComponentsInChildren<Text>(true);
        for (int i = 0, countI = uiTexts.Length; i < countI; i++)
        {
            this.AddLetterSpacingEffect(uiTexts[i]);
            // Texts that are tagged or already spaced are upper-cased too.
            uiTexts[i].text = uiTexts[i].text.ToUpper();
        }
    }
    #endregion

    #region Support Methods
    private void AddLetterSpacingEffect(Text uiText)
    {
        var uiGameObject = uiText.gameObject;
        if (uiGameObject.GetComponent<LetterSpacing>() == null && !uiText.CompareTag(this._ExceptTab))
        {
            var shadow = uiGameObject.GetComponent<Shadow>();
            if (shadow != null)
            {
                // The old Shadow is removed and a new one added after LetterSpacing, so the shadow
                // comes after the spacing in component order. The new shadow takes this helper's
                // colour and offset, not the old shadow's.
                GameObject.Destroy(shadow);
                var effect = uiGameObject.AddComponent<LetterSpacing>();
                effect.spacing = this.Spacing;
                effect.SetUseRichText(uiText.supportRichText);

                var _ShadowEffect = uiGameObject.AddComponent<Shadow>();
                _ShadowEffect.effectColor = this.ShadowColor;
                _ShadowEffect.effectDistance = this.ShadowDistance;
            }
            else
            {
                var effect = uiGameObject.AddComponent<LetterSpacing>();
                effect.spacing = this.Spacing;
                effect.SetUseRichText(uiText.supportRichText);
            }
        }
    }
    #endregion
}
