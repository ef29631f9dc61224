/*
 * Base for pop-up dialogs that open by fading in while sliding up from below and close by fading
 * out while sliding down, both driven by one DOTween sequence. Subclasses fill AssignData and
 * PrepareShowDialog, and Initialize must run first to cache the transforms and the CanvasGroup. A
 * hidden dialog keeps its GameObject active and is parked at local Y 10000 instead. IsActive
 * tracks which state SetActiveDialogGUI last set.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class FreeBaseDialog : PineGameObject
{
	public bool IsActive {get; protected set;}

	/// <summary>
	/// This is both the parked local Y of a hidden dialog and the Y that DeactivePnl is moved to.
	/// </summary>
	protected const float _HIDE_POSITION_DEACTIVE = 10000f;

	[Header("Free Dialog Comonents")]
	public CanvasGroup CanvasGroupComponent;
	public Image DeactivePnl;

	protected Vector3 OriginPosition;
	protected Sequence _DotweenSequence;

	protected float AnimationOpenSpeed = 0.35f;
	protected float AnimationCloseSpeed = 0.3f;

	public virtual void Initialize()
	{
		C_RectTransform = GetComponent<RectTransform>();
		C_Transform = transform;
		CanvasGroupComponent = GetComponent<CanvasGroup>();
	}

	public virtual void AssignData(params object[] parameters)
	{
	}

	public virtual void PrepareShowDialog()
	{
	}

	public virtual void ShowDialog(Action callback = null, bool isAnim = true)
	{
		// Any running open or close tween is killed first, so two sequences never drive alpha and
		// position at once.
		if(_DotweenSequence != null)
		{
			_DotweenSequence.Kill();
			_DotweenSequence = null;
		}

		PrepareShowDialog ();

		if(isAnim)
		{
			SetActiveDialogGUI(true);
			CanvasGroupComponent.alpha = 0f;
			// The dialog starts below its rest position by two thirds of its height, e.g. a height
			// of 600 starts it at -400, then tweens to 0 with an overshoot.
			gameObject.transform.SetLocalPositionY(-C_RectTransform.rect.size.y/1.5f);

			if(_DotweenSequence != null)
			{
				_DotweenSequence.Restart(true);
			}
			else
			{
				_DotweenSequence = DOTween.Sequence();

				_DotweenSequence.Append(DOTween.To(() => CanvasGroupComponent.alpha, (float value) => { CanvasGroupComponent.alpha = value; }, 1f, AnimationOpenSpeed).SetEase(Ease.Linear));

				_DotweenSequence.Insert(0f, C_Transform.DOLocalMoveY(0f, AnimationOpenSpeed*.98f).SetEase(Ease.OutBack));

				// The callback runs only once the tween completes, and the end values are set
				// again so the dialog sits exactly at Y 0 with full alpha.
				_DotweenSequence.OnComplete(() => {
					gameObject.transform.SetLocalPositionY(0);
					CanvasGroupComponent.alpha = 1f;

					if(callback != null) callback();
				});
			}
		}
		else
		{
			SetActiveDialogGUI(true);
			CanvasGroupComponent.alpha = 1f;

			gameObject.transform.localPosition = PineUtil.VECTOR_3_ZERO;
			if(callback != null) callback();
		}

		DeactivePnl.rectTransform.SetPositionY(_HIDE_POSITION_DEACTIVE);
	}

	public virtual void HideDialog(Action callback = null, bool isAnim = true)
	{
		if(_DotweenSequence != null)
		{
			_DotweenSequence.Kill();
			_DotweenSequence = null;
		}

		if(isAnim)
		{
			CanvasGroupComponent.alpha = 1f;

			if(_DotweenSequence != null)
			{
				_DotweenSequence.Restart(true);
			}
			else
			{
				_DotweenSequence = DOTween.Sequence();

				_DotweenSequence.Append(DOTween.To(() => CanvasGroupComponent.alpha, (float value) => { CanvasGroupComponent.alpha = value; }, 0f, AnimationOpenSpeed).SetEase(Ease.Linear));
				
				_DotweenSequence.Insert(0f, C_Transform.DOLocalMoveY(-C_RectTransform.rect.size.y/1.5f, AnimationOpenSpeed*.98f).SetEase(Ease.InBack));

				_DotweenSequence.OnComplete(() => {
					SetActiveDialogGUI(false);
					CanvasGroupComponent.alpha = 1f;

					DeactivePnl.rectTransform.SetPositionY(_HIDE_POSITION_DEACTIVE);
					
					if(callback != null) callback();
				});
			}
		}
		else
		{
			SetActiveDialogGUI(false);
			CanvasGroupComponent.alpha = 1f;

			DeactivePnl.rectTransform.SetPositionY(_HIDE_POSITION_DEACTIVE);
			
			if(callback != null) callback();
		}

		// Closing any dialog during tutorial step 5 ends the tutorial: the mode switches to
		// offline and the step is marked complete, whether or not the close was animated.
		if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && TutorialMenuController.Instance.IsInStep5())
		{
			GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;
			TutorialMenuController.Instance.CompleteTutStep(true);
		}
	}

	public virtual void SetActiveDialogGUI(bool isActive)
	{
		if(!this.gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		if(!isActive)
		{
			C_Transform.SetLocalPositionY(_HIDE_POSITION_DEACTIVE);
			IsActive = false;
		}
		else
		{
			C_Transform.SetLocalPositionY(OriginPosition.y);
			IsActive = true;
		}
	}
}
