/*
 * Shows a floating "-cost" label over an existing Text, copying its font and layout so it looks
 * the same, then runs the same fade, rise and destroy sequence as the bought-item popup.
 * AssignData must come before StartAnimation, because the rise target is read from the position
 * AssignData sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextBoughtItem : PineGameObject {
    [Header("Floating Bought Item properties")]
    public CanvasGroup CanvasGroup_GC;
    public Text CostText;
    public Image GemImg;

    protected override void Awake() {
        base.Awake();
        CanvasGroup_GC.alpha = 0f;
    }

    public void AssignData(string text, Text positionObject, bool isGem = true) {
        C_Transform.SetParent(MenuController.Instance.MenuGUI.C_Transform, false);
        C_RectTransform.SetAsLastSibling();

        // With a gem icon, "50" becomes "-50". Otherwise the else branch below replaces this text.
        CostText.text = PineUtil.CreateStrings("-", text);
        // Font, size and alignment come from the source Text so the label matches it.
        CostText.font = positionObject.font;
        CostText.fontSize = positionObject.fontSize;
        CostText.alignment = positionObject.alignment;
        CostText.alignByGeometry = positionObject.alignByGeometry;

        // set pos
        Vector3[] v = new Vector3[4];
        positionObject.rectTransform.GetWorldCorners(v);
        // Midpoint of the bottom-left and top-right world corners, which is the source Text's
        // centre.
        C_RectTransform.position = (v[0] + v[2]) / 2;
        
        // Here the whole root takes the source's world scale, so the text and the icon scale
        // together.
        C_RectTransform.localScale = positionObject.rectTransform.lossyScale;
        // is gem is an image, not a text
        if (isGem) {
            GemImg.color = Color.white;
        } else {
            GemImg.color = PineUtil.COLOR_ZERO_ALPHA;
            // Without a gem, the icon turns transparent and the cost reads "-$ 50".
            CostText.text = PineUtil.CreateStrings("-$ ", text);
        }
    }

    public void StartAnimation() {
        StartCoroutine(AnimationCoroutine());
    }

    public void DestroyFloatingItem() {
        Destroy(gameObject);
    }
    
    IEnumerator AnimationCoroutine() {
        // fade effect
        float animFadeTime = 0.2f;
        LeanTween.value(gameObject, 0, 1, animFadeTime).setEase(LeanTweenType.linear)
            .setOnUpdate((float value) => {
                CanvasGroup_GC.alpha = value;
            });

        // move effect
        float animMoveTime = 1.35f;
        Vector3 desPos = C_RectTransform.position;
        desPos.y += 80f;
        LeanTween.moveY(gameObject, desPos.y, animMoveTime).setEase(LeanTweenType.linear);
        // Fades out over 0.945 s to 1.35 s, ending with the 80-unit rise.
        LeanTween.value(gameObject, 1, 0, animMoveTime * 0.3f).setEase(LeanTweenType.linear)
             .setDelay(animMoveTime * 0.7f)
             .setOnUpdate((float value) => {
                 CanvasGroup_GC.alpha = value;
             });

        // Destroys the object 0.1 s after both tweens have ended.
        yield return new WaitForSeconds(animMoveTime + 0.1f);

        DestroyFloatingItem();
    }


}
