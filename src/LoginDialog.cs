/*
 * Login dialog that lets the player change the stored name and sign in as a guest through an
 * anonymous sign-in on the Firebase module manager. Both login handlers save the typed name and
 * close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoginDialog : FreeBaseDialog 
{
	[Header("Login Dialog Comonents")]
	public InputField NameInputTxt;
	public Button GooglePlusBtn;
	public Button GooglePlayBtn;

	private void Awake()
	{
		GooglePlusBtn.gameObject.SetActive(false);
		GooglePlayBtn.gameObject.SetActive(true);
	}

	public override void Initialize()
	{
		base.Initialize ();

		NameInputTxt.placeholder.GetComponent<Text>().text = PineUtil.CreateStrings(new string[] { "Name: ", PlayerData.Instance.PlayerDataFile.PlayerName });
	}

	public void OnFBLoginTouch()
	{
		ApplyPlayerName();
		HideDialog();
	}

	public void OnGuestLoginTouch()
	{
		// DeactivePnl is moved from its parked position to the origin when the sign-in starts.
		DeactivePnl.rectTransform.position = PineUtil.VECTOR_3_ZERO;
		FirebaseModuleManagerController.Instance.Authentication_GC.AnonymousSignIn(
			(bool isSuccessful) => 
			{
				if(isSuccessful)
				{
					ApplyPlayerName();
					HideDialog();
					PlayerData.Instance.SetAuthenticationMethod(AUTHENTICATION_METHOD.ANONYMOUS);
				}
			});

		// These run right after the request, without waiting for its result; the success callback
		// repeats them and records the anonymous method.
		ApplyPlayerName();
		HideDialog();
	}

	private void ApplyPlayerName()
	{
		if(!PlayerData.Instance.PlayerDataFile.PlayerName.Equals(NameInputTxt.text) && !string.IsNullOrEmpty(NameInputTxt.text))
		{
			PlayerData.Instance.PlayerDataFile.PlayerName = NameInputTxt.text;
			PlayerData.Instance.SavePlayerFileData();
			// Change BattleGUI UI
			MenuController.Instance.MenuGUI.GetTabStartBattleGUI().PlayerNameTxt.text = NameInputTxt.text;
		}
	}
}
