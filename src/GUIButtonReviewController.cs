/*
 * Playback controls for a battle replay. Pause, resume and a 1x/2x speed toggle all act on the
 * global Time.timeScale, and a close button opens an exit confirmation that ends the replay scene.
 * Start puts the controls in the running 1x state with the dialog hidden. The dialog's open and
 * close tweens share one DOTween sequence field, which is killed before a new one starts.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GUIButtonReviewController : PineGameObject 
{
	[Header("Review Buttons")]
	public Button PlayBtn;
	public Button PauseBtn;

	public Image SpeedX1Img;
	public Image SpeedX2Img;

	[Header("Review Dialog")]
	public CanvasGroup ReviewDialogCanvasGroup;
	public RectTransform ReviewDialog;
	public Button ReviewDialogCancelBtn;
	public Button ReviewDialogOkBtn;

	private Sequence _SequenceDialogAnimation = null;
	/// <summary>
	/// Holds the speed in effect when pausing and restores it on resume, so a replay paused at 2x
	/// resumes at 2x.
	/// </summary>
	private float _SpeedBeforePause = 1f;
	private const float _ReviewDialogAnimDuration = 0.25f;

	void Start () 
	{
		PlayBtn.gameObject.SetActive (false);
		PauseBtn.gameObject.SetActive (true);
		SpeedX1Img.color = Color.white;
		SpeedX2Img.color = PineUtil.COLOR_ZERO_ALPHA;

		CloseConfirmExitDialog (isAnim: false);
	}
	
	public void OnPlayBtnTouch () 
	{
		// This acts only when paused; a timeScale of 0 is the paused state that both buttons
		// check.
		if (Time.timeScale == 0) 
		{
			Time.timeScale = _SpeedBeforePause;
			PlayBtn.gameObject.SetActive (false);
			PauseBtn.gameObject.SetActive (true);
		}
	}

	public void OnPauseBtnTouch () 
	{
		if (Time.timeScale > 0) 
		{
			_SpeedBeforePause = Time.timeScale;
			Time.timeScale = 0;
			PlayBtn.gameObject.SetActive (true);
			PauseBtn.gameObject.SetActive (false);
		}
	}
	
	public void OnCloseBtnTouch () 
	{
		OpenConfirmExitDialog (isAnim: true);
	}
	
	public void OnSpeedBtnTouch () 
	{
		// The toggle switches only between exactly 1 and 2. At any other timeScale, including 0
		// while paused, a tap does nothing and the icons stay as they are.
		if (Time.timeScale == 1) 
		{
			Time.timeScale = 2f;
			SpeedX1Img.color = PineUtil.COLOR_ZERO_ALPHA;
			SpeedX2Img.color = Color.white;
		} 
		else if (Time.timeScale == 2)
		{
			Time.timeScale = 1f;
			SpeedX1Img.color = Color.white;
			SpeedX2Img.color = PineUtil.COLOR_ZERO_ALPHA;
		}
	}

	public void OnReviewDialogExitCancelTouch()
	{
		CloseConfirmExitDialog (isAnim: true);
	}

	public void OnReviewDialogExitOkTouch()
	{
		// Both buttons are disabled first so that further taps cannot call ExitScene again.
		ReviewDialogCancelBtn.interactable = false;
		ReviewDialogOkBtn.interactable = false;

		ReplayBattleController.Instance.ExitScene ();
	}

	private void OpenConfirmExitDialog(bool isAnim = true)
	{
		if(_SequenceDialogAnimation != null)
		{
			_SequenceDialogAnimation.Kill ();
			_SequenceDialogAnimation = null;
		}

		if(isAnim)
		{
			ReviewDialogCanvasGroup.alpha = 0;
			// The dialog starts three heights below its rest position, e.g. a height of 200 starts
			// it at -600, and slides to 0 with an overshoot while fading in.
			ReviewDialog.SetLocalPositionY (- ReviewDialog.rect.size.y * 3f);

			_SequenceDialogAnimation = DOTween.Sequence ();
			_SequenceDialogAnimation.Append (DOTween.To (() => ReviewDialogCanvasGroup.alpha, 
					(float value) => {ReviewDialogCanvasGroup.alpha = value;}, 1f, _ReviewDialogAnimDuration).SetEase (Ease.Linear));
			_SequenceDialogAnimation.Insert (0, ReviewDialog.DOLocalMoveY (0f, _ReviewDialogAnimDuration).SetEase (Ease.OutBack));
		}
		else
		{
			ReviewDialogCanvasGroup.alpha = 1;
			ReviewDialog.SetLocalPositionY (0);
		}
	}

	private void CloseConfirmExitDialog(bool isAnim = true)
	{
		if(isAnim)
		{
			if(_SequenceDialogAnimation != null)
			{
				_SequenceDialogAnimation.Kill();
				_SequenceDialogAnimation = null;
			}

			// The close tween always starts from the fully shown state, even if the dialog was
			// partway through opening.
			ReviewDialogCanvasGroup.alpha = 1;
			ReviewDialog.SetLocalPositionY (0);

			_SequenceDialogAnimation = DOTween.Sequence ();
			_SequenceDialogAnimation.Append (DOTween.To (() => ReviewDialogCanvasGroup.alpha, 
			                                             (float value) => {ReviewDialogCanvasGroup.alpha = value;}, 0f, _ReviewDialogAnimDuration).SetEase (Ease.Linear));
			_SequenceDialogAnimation.Insert (0, ReviewDialog.DOLocalMoveY (- ReviewDialog.rect.size.y * 3f, _ReviewDialogAnimDuration).SetEase (Ease.InBack));
		}
		else
		{
			ReviewDialogCanvasGroup.alpha = 0;
			ReviewDialog.SetLocalPositionY (- ReviewDialog.rect.size.y * 3f);
		}
	}
}
