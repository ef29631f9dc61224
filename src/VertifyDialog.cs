/*
 * Waiting dialog that shows an animated row of dots while it is open. ShowRefreshDialog opens it
 * only when it is hidden and otherwise runs the callback at once.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Text;

public class VertifyDialog : FreeBaseDialog
{
	[Header("Connect string dots")]
	public Text ConnectTxt;
	public Text DotsTxt;

	private Coroutine _DotsTextAnimCoroutine = null;

	public override void ShowDialog (Action callback, bool isAnim = true)
	{
		// The base call runs first and makes the GameObject active, which StartCoroutine needs.
		base.ShowDialog (callback, isAnim);

		PlayDotsTextAnimation(true);
	}

	public void ShowRefreshDialog(Action callback, bool isAnim = true)
	{
		if(!IsActive)
		{
			ShowDialog(callback, isAnim);
		}
		else
		{
			if(callback != null) callback();
		}
	}

	private void PlayDotsTextAnimation(bool isPlay)
	{
		if(isPlay)
		{
			_DotsTextAnimCoroutine = StartCoroutine(PlayDotsTextAnimCoroutine());
		}
		else
		{
			if(_DotsTextAnimCoroutine != null)
			{
				StopCoroutine(_DotsTextAnimCoroutine);
				_DotsTextAnimCoroutine = null;
			}
		}
	}

	private IEnumerator PlayDotsTextAnimCoroutine()
	{
		float time = 0.2f;
		int maxDot = 4;
		int dotsNumber = 0;

		string preDefineText = string.Empty;
		StringBuilder strBuilder = new StringBuilder(preDefineText);

		while(true)
		{
			yield return new WaitForSeconds(time);

			// Every 0.2 s one dot is added, giving ".", "..", "...", and then the fourth tick
			// clears the text, so one cycle takes 0.8 s.
			dotsNumber += 1;
			if(dotsNumber >= maxDot)
			{
				dotsNumber = 0;
				strBuilder = new StringBuilder(preDefineText);
			}
			else
			{
				strBuilder.Append(".");
			}

			DotsTxt.text = strBuilder.ToString();
		}
	}
}
