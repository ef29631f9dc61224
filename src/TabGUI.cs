/*
 * Opens and closes a tab panel with a DOTween sequence that fades the CanvasGroup and slides the
 * tab up from below. A hidden tab is not deactivated; SetActiveTabGUI moves TabPnl to y = 10000
 * and back to 0. Initialize fetches the CanvasGroup and transforms, so it must run before Open or
 * Close. Subclasses hook in through OnPrepareOpen, OnOpen and OnClose.
 */
using DG.Tweening;
using UnityEngine;
using QL;
using System;

public class TabGUI : PineGameObject {

	[Header("Enum Tab ID")]
	public TAB_GUI TabID;

	public RectTransform TabPnl;

	public bool IsOpenning;
	public bool IsActive;

	public CanvasGroup CanvasGroupTab { get; private set; }
	public float AnimTime { get; private set; }

	private float AnimationOpenSpeed = 0.35f;
	private float AnimationCloseSpeed = 0.3f;

	private Sequence _DotweenSequence;

	private float DEACTIVE_HIDE_POSITION = 10000;

	protected override void Awake ()
	{
		base.Awake ();
	}

	public virtual void Initialize()
	{
		IsOpenning = false;
		SetActiveTabGUI(false);
		CanvasGroupTab = GetComponent<CanvasGroup>();
		C_RectTransform = GetComponent<RectTransform>();
		C_Transform = GetComponent<RectTransform>();
		AnimTime = 0.5f;
	}

    /// <summary>
    /// Calls the base Initialize first because that resets AnimTime to 0.5; the given value is
    /// assigned afterwards so it wins.
    /// </summary>
    public virtual void Initialize(float animTime) {
        Initialize();

        AnimTime = animTime;
    }

	public virtual void Open(Action callback = null, bool isAnim = true) {
		// The previous sequence is killed without completing, so its OnComplete, and with it a
		// pending callback or OnClose, never runs when Open or Close interrupts it.
		if (_DotweenSequence != null) {
			_DotweenSequence.Kill(false);
			_DotweenSequence = null;
		}
		OnPrepareOpen();
		if (isAnim) {
			SetActiveTabGUI(true);
			CanvasGroupTab.alpha = 0;
			// The start offset is two thirds of the tab's height below 0; a 900-unit-tall tab
			// starts at y = -600.
			gameObject.transform.SetLocalPositionY(-C_RectTransform.rect.size.y/1.5f);
			if (_DotweenSequence != null) {
				_DotweenSequence.Restart(true);
			} else {
				_DotweenSequence = DOTween.Sequence();
				_DotweenSequence.Append(DOTween.To(()=>CanvasGroupTab.alpha, (value)=> CanvasGroupTab.alpha = value, 1, AnimationOpenSpeed).SetEase(Ease.Linear));
				// Inserted at time 0 so it runs alongside the fade. At 0.98 × 0.35 = 0.343 s, the
				// slide ends just before the 0.35 s fade.
				_DotweenSequence.Insert(0, C_Transform.DOLocalMoveY(0, AnimationOpenSpeed*0.98f).SetEase(Ease.OutBack));
				_DotweenSequence.OnComplete(()=> {
					// Snaps to the exact final values in case easing left them slightly off.
					// OnOpen is only reached through this animated path.
					gameObject.transform.SetLocalPositionY(0);
					CanvasGroupTab.alpha = 1;
					OnOpen();
					if (callback != null) callback();
				});
			}
		} else {
			SetActiveTabGUI(true);
			CanvasGroupTab.alpha = 1;
			gameObject.transform.localPosition = PineUtil.VECTOR_3_ZERO;
			if (callback != null) callback();
		}
	}

	public virtual void Close(Action callback = null, bool isAnim = true) {
		if (_DotweenSequence != null) {
			_DotweenSequence.Kill(false);
			_DotweenSequence = null;
		}
		if (isAnim) {
			CanvasGroupTab.alpha = 1;
			if (_DotweenSequence != null) {
				_DotweenSequence.Restart(true);
			} else {
				_DotweenSequence = DOTween.Sequence();
				_DotweenSequence.Append(DOTween.To(()=>CanvasGroupTab.alpha, (value)=> CanvasGroupTab.alpha = value, 0, AnimationOpenSpeed).SetEase(Ease.Linear));
				_DotweenSequence.Insert(0, C_Transform.DOLocalMoveY(-C_RectTransform.rect.size.y/1.5f, AnimationOpenSpeed*0.98f).SetEase(Ease.InBack));
				_DotweenSequence.OnComplete(()=> {
					SetActiveTabGUI(false);
					// Alpha is restored once the tab has been moved off-screen, so the next
					// instant Open shows it fully opaque.
					CanvasGroupTab.alpha = 1;
					OnClose();
					if (callback != null) callback();
				});
			}
		} else {
			SetActiveTabGUI(false);
			CanvasGroupTab.alpha = 1;
			if (callback != null) callback();
		}
	}

	public virtual void UpdateTabGUI(float updateTime) {
	}

	public void SetActiveTabGUI(bool isActive) {
		// Forces the panel active, so from then on visibility depends only on its y position.
		if (!TabPnl.gameObject.activeSelf) {
			TabPnl.gameObject.SetActive(true);
		}
		if (isActive) {
			IsActive = true;
			TabPnl.transform.SetLocalPositionY(0);
		} else {
			IsActive = false;
			TabPnl.transform.SetLocalPositionY(DEACTIVE_HIDE_POSITION);
		}
		
	}

	protected virtual void OnOpen(){}
	protected virtual void OnClose(){}
	protected virtual void OnPrepareOpen(){}
}
