/*
 * Version update dialog that comes to the front of its siblings when shown and returns the top
 * spot to the verify dialog when hidden. It opens the update URL read from the remote config
 * module.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class VersionUpdateDialog : FreeBaseDialog
{
	[Header("sub panel")]
	public RectTransform SubPnl;
	public CanvasGroup SubCanvasGroup;

	[Header("Connect string dots")]
	public Text ConnectTxt;
	public Text DotsTxt;

	private float _MaxWaitTime = 30f;
	private bool _InCheckingState = false;
	private Coroutine _DotsTextAnimCoroutine = null;

	public override void ShowDialog (Action callback = null, bool isAnim = true)
	{
		base.ShowDialog (callback, isAnim);

		ConnectTxt.color = PineUtil.COLOR_ZERO_ALPHA;
		// The last sibling is drawn last on a UI canvas, so the dialog covers the others.
		C_RectTransform.SetAsLastSibling();
	}

	public override void HideDialog (Action callback = null, bool isAnim = true)
	{
		base.HideDialog (callback, isAnim);
		
		// Set popup
		if(MenuController.Instance.MenuGUI.VertifyDialog_GO.C_RectTransform != null)
		{
			MenuController.Instance.MenuGUI.VertifyDialog_GO.C_RectTransform.SetAsLastSibling();
		}
	}

	public void OnUpdateBtnTouch()
	{
		Application.OpenURL(FirebaseModuleManagerController.Instance.RemoteConfig_GC.GetUpdateVersionUrl());
	}
}
