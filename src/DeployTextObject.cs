/*
 * Shows a text label at a given world position and scales it in or out with DOTween. AssignData
 * sets the text and position, then DisplayDeployText and HideDeployText switch visibility, either
 * tweened over 0.3 s or at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DeployTextObject : PineGameObject
{
	private Text _Text;

	protected override void Awake()
	{
		base.Awake ();

		_Text = GetComponentInChildren<Text> ();
	}

	public void AssignData(string text, Vector3 position)
	{
		_Text.text = text;
		C_Transform.position = position;
	}

	public void DisplayDeployText(bool isAnim = true)
	{
		if(isAnim)
		{
			_Text.color = Color.white;
			C_Transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.Linear).SetAutoKill (true);
		}
		else
		{
			_Text.color = Color.white;
			C_Transform.localScale = Vector3.one;
		}
	}

	public void HideDeployText(bool isAnim = true)
	{
		if(isAnim)
		{
			// The color goes transparent only after the shrink finishes, so the text stays visible
			// while it scales down.
			C_Transform.DOScale (Vector3.one*0.01f, 0.3f).SetEase(Ease.Linear).SetDelay(1f/50f).SetAutoKill(true).OnComplete(() => {
				_Text.color = Vector4.zero;
			});
		}
		else
		{
			_Text.color = Vector4.zero;
			C_Transform.localScale = Vector3.one*0.01f;
		}
	}

	public void SetColor(Color color)
	{
		_Text.color = color;
		Color shadowClr = Color.black;
		shadowClr.a = color.a;
	}
}
