/*
 * Animates a menu tab between a closed state at its original layout and an open state shifted by
 * AnimOffset, with an enlarged icon, a visible title and an opaque selection plate. The open and
 * close tweens use DOTween. A separate notification badge pulses with LeanTween. Awake records the
 * original positions and scales that both Open and Close return to, so the inspector layout must
 * already be in its closed state when Awake runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuSelectTab : PineGameObject {

	[Header("Menu properties")]
	public Image ChosenPlateImg;
	public RectTransform ContentGUI;
	public Text TitleTxt;
	public Image TabImg;

	[Header("Animation paramters")]
	public Vector3 AnimOffset;
	public Vector3 AnimContentOffset;
	public Vector3 AnimIconScale;
	public float AnimTime;
	public float IconAnimTime;
	public float TextAnimTime;

	[Header("Notification")]
	public CanvasGroup NotificationCanvasGroup;

	private Vector3 _OriPosition;
	private Vector3 _OriContentScale;
	private Vector3 _OriContentPosition;
	private Vector3 _OriIconScale;

	/// <summary>
	/// The title starts at zero scale, invisible, and only grows when the tab opens.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		_OriPosition = C_Transform.localPosition;
		_OriContentPosition = ContentGUI.transform.localPosition;
		_OriContentScale = ContentGUI.transform.localScale;
		_OriIconScale = TabImg.rectTransform.localScale;

		TitleTxt.rectTransform.localScale = PineUtil.VECTOR_3_ZERO;
		TitleTxt.color = Color.white;
	}

	public virtual void Open(bool isAnim = true) {
		if (isAnim) {
			gameObject.transform.DOLocalMove(_OriPosition + AnimOffset, AnimTime).SetEase(Ease.OutCirc).SetAutoKill(true);
			// A zero content offset skips the content tween entirely, so content that shouldn't
			// move isn't tweened to its own position.
			if (AnimContentOffset.sqrMagnitude != 0) {
				ContentGUI.transform.DOLocalMove(_OriContentPosition + AnimContentOffset, AnimTime).SetEase(Ease.OutCirc).SetAutoKill(true);
			}
			TabImg.rectTransform.DOScale(AnimIconScale, IconAnimTime).SetEase(Ease.OutCubic).SetAutoKill(true);
			TitleTxt.rectTransform.DOScale(PineUtil.VECTOR_3_ONE, TextAnimTime).SetEase(Ease.OutBack).SetAutoKill(true);
			ChosenPlateImg.color = Color.white;
		} else {
			// Running tweens are killed before snapping; otherwise an unfinished animated Open or
			// Close would keep moving the transform after the instant assignment. Passing false
			// means the killed tween does not jump to its end value first.
			if (DOTween.IsTweening(gameObject.transform)) {
				DOTween.Kill(gameObject.transform, false);
			}
			C_Transform.localPosition = _OriPosition + AnimOffset;
			if (DOTween.IsTweening(ContentGUI.transform)) {
				DOTween.Kill(ContentGUI.transform, false);
			}
			ContentGUI.transform.localPosition = _OriContentPosition + AnimContentOffset;
			DOTween.Kill(TabImg.rectTransform, false);
			DOTween.Kill(TitleTxt.rectTransform, false);
			TabImg.rectTransform.localScale = AnimIconScale;
			TitleTxt.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
			ChosenPlateImg.color = Color.white;
		}
	}

	public virtual void Close(bool isAnim = true) {
		if (isAnim) {
			gameObject.transform.DOLocalMove(_OriPosition, AnimTime).SetEase(Ease.OutCirc).SetAutoKill(true);
			if (AnimContentOffset.sqrMagnitude != 0) {
				ContentGUI.transform.DOLocalMove(_OriContentPosition, AnimTime).SetEase(Ease.OutCirc).SetAutoKill(true);
			}
			TabImg.rectTransform.DOScale(_OriIconScale, IconAnimTime).SetEase(Ease.InCubic).SetAutoKill(true);
			TitleTxt.rectTransform.DOScale(PineUtil.VECTOR_3_ZERO, TextAnimTime).SetEase(Ease.InBack).SetAutoKill(true);
			// Color.white * 0 is (0,0,0,0), making the selection plate fully transparent rather
			// than black.
			ChosenPlateImg.color = Color.white * 0;
		} else {
			if (DOTween.IsTweening(gameObject.transform)) {
				DOTween.Kill(gameObject.transform, false);
			}
			C_Transform.localPosition = _OriPosition;
			if (DOTween.IsTweening(ContentGUI.transform)) {
				DOTween.Kill(ContentGUI.transform, false);
			}
			ContentGUI.transform.localPosition = _OriContentPosition;
			DOTween.Kill(TabImg.rectTransform, false);
			DOTween.Kill(TitleTxt.rectTransform, false);
			TabImg.rectTransform.localScale = _OriIconScale;
			TitleTxt.rectTransform.localScale = PineUtil.VECTOR_3_ZERO;
			ChosenPlateImg.color = Color.white * 0;
		}
	}

	public void ShowNotification() {
		if (NotificationCanvasGroup != null) {
			NotificationCanvasGroup.alpha = 1;
			// The check keeps repeated calls from stacking extra pulse tweens on the badge. The
			// loop count of -1 makes the ping-pong between the current scale and 1.1 run until
			// StopNotification cancels it.
			if (!LeanTween.isTweening(NotificationCanvasGroup.gameObject)) {
				LeanTween.scale(NotificationCanvasGroup.gameObject, PineUtil.VECTOR_3_ONE * 1.1f, 0.75f).setEase(LeanTweenType.linear).setLoopType(LeanTweenType.pingPong).setLoopCount(-1);
			}
		}
	}

	public void StopNotification() {
		if (NotificationCanvasGroup != null) {
			if (LeanTween.isTweening(NotificationCanvasGroup.gameObject)) {
				LeanTween.cancel(NotificationCanvasGroup.gameObject);
			}
			// Setting alpha to 0 hides the badge whatever scale the cancelled pulse left it at.
			NotificationCanvasGroup.alpha = 0;
		}

	}
}
