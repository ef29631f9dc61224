/*
 * Spawns a floating icon with a "+N" count over a given UI element, then fades it in, drifts it
 * upward, fades it out and destroys itself. Call AssignData first, to reparent the object under
 * the menu GUI, set the sprite and text and place it at the element's centre, and then
 * StartAnimation, which runs the timed tweens. Awake hides the object and creates the particle
 * list that the fade-in callback plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatingBoughtItem : PineGameObject {
    [Header("Floating Bought Item properties")]
    public CanvasGroup CanvasGroup_GC;
    public Image DisplayImg;
    public Text QuanlityTxt;
    public Image QuanlityBgImg;
    public RectTransform BackEffectContent;
    public RectTransform FrontEffectContent;

    public ParticleSystem FireworkDusk;
    /// <summary>
    /// Particle systems played with Simulate(0) once the fade-in completes.
    /// </summary>
    List<ParticleSystem> EffectList;

    protected override void Awake() {
        base.Awake();
        // Starts fully transparent so nothing shows before the fade-in tween.
        CanvasGroup_GC.alpha = 0f;
        EffectList = new List<ParticleSystem>();
    }

    public void AssignData(Sprite displaySprite, int quanlity, RectTransform positionObject) {
        // Passing false keeps local values, so the world position set at the end of AssignData
        // decides where the item appears.
        C_Transform.SetParent(MenuController.Instance.MenuGUI.C_Transform, false);
        C_RectTransform.SetAsLastSibling();

        DisplayImg.sprite = displaySprite;
        DisplayImg.SetNativeSize();
        // Copies the target's world scale onto the image only, not onto the root.
        DisplayImg.rectTransform.localScale = positionObject.lossyScale;

        // For example, 5 becomes "+5".
        QuanlityTxt.text = PineUtil.CreateStrings("+", quanlity.ToString());
        // quanlity<=0 thì ko hiệu ứng hiển thị số
        if (quanlity <= 0) {
            QuanlityTxt.color = PineUtil.COLOR_ZERO_ALPHA;
            QuanlityBgImg.color = PineUtil.COLOR_ZERO_ALPHA;
        }

        // set pos
        Vector3[] v = new Vector3[4];
        positionObject.GetWorldCorners(v);
        // Unity's world corners run bottom-left, top-left, top-right, bottom-right, so the
        // midpoint of corners 0 and 2 is the target's centre.
        C_RectTransform.position = (v[0] + v[2]) / 2;
    }

    public void AssignData(Sprite displaySprite, int quanlity, RectTransform positionObject, float spriteWidth, float spriteHeight) {
        AssignData(displaySprite, quanlity, positionObject);
    }

    public void AddBackEffect(ParticleSystem ps) {
    }

    /// <summary>
    /// Must run after AssignData, because the rise target is read from the current position.
    /// </summary>
    public void StartAnimation() {
        StartCoroutine(AnimationCoroutine());
    }

    public void DestroyFloatingItem() {
        Destroy(gameObject);
    }

    IEnumerator AnimationCoroutine() {
        FireworkDusk.Simulate(0);

        // fade effect
        float animFadeTime = 0.2f;
        LeanTween.value(gameObject, 0, 1, animFadeTime).setEase(LeanTweenType.linear)
            .setOnUpdate((float value) => {
                CanvasGroup_GC.alpha = value;
            }).setOnComplete(() => {
                // chơi effect
                for (int i = 0; i < EffectList.Count; i++) {
                    EffectList[i].Simulate(0);
                }
            });

        // move effect
        float animMoveTime = 1.35f;
        // The rise is 80 units upward in world space from wherever AssignData placed the item.
        Vector3 desPos = C_RectTransform.position;
        desPos.y += 80f;
        LeanTween.moveY(gameObject, desPos.y, animMoveTime).setEase(LeanTweenType.linear);
        // The fade-out starts at 1.35 × 0.7 = 0.945 s and lasts 0.405 s, so it ends together with
        // the 1.35 s rise.
        LeanTween.value(gameObject, 1, 0, animMoveTime * 0.3f).setEase(LeanTweenType.linear)
             .setDelay(animMoveTime * 0.7f)
             .setOnUpdate((float value) => {
                 CanvasGroup_GC.alpha = value;
             });

        // The object is destroyed at 1.45 s, 0.1 s after both tweens end.
        yield return new WaitForSeconds(animMoveTime + 0.1f);

        DestroyFloatingItem();
    }

}
