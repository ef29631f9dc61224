/*
 * Runs the start-battle tab of the menu. It sets up the map selector, player name, announcer text
 * and achievement badge, then hands button presses to MenuController dialogs; in tutorial mode it
 * ignores most buttons. An online start saves the selected mini map, sets IsSearchingBattle, asks
 * MenuController to find a match and runs StartSearchingBattle, which dims the tab, slides the
 * cancel button and searching text into view and animates dots. Cancelling clears the flag, stops
 * the dot loop through _IsAllowAnim and runs CancelSearchingBattle to play the reverse animation.
 * Initialize must run first, because it caches the map canvas group and the original positions the
 * coroutines use.
 */
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartBattleTabGUI : TabGUI {
	#region PUBLIC_MEMBERS
	[Header("Buttons")]
	public MapContentManager MapSlotManager_GC;
	public RectTransform ReplayBtn;
	public Button FightBtn;

	[Header("General properties")]
	public Text PlayerNameTxt;
	public Text AnnounceTxt;
	public Image NotificationImg;
	public Text NotificationTxt;

	[Header("Deactive canvas group, use for Searching battle phase")]
	public CanvasGroup DeactiveCanvasGroup;
	public RectTransform DeactivePanel;

	[Header("Searching Battle")]
	public Button CancelBtn;
	public Text SearchingBattleTxt;
	public string PreFindText;
	public Image DeactiveScrollview;

	[Header("Tome book controller")]
	public TomeBookBonusController TomeBookDialog;
    #endregion

    #region PROPERTIES
    public bool IsSearchingBattle { get; private set; }
    #endregion

    #region PRIVATE_MEMBERS
    /// <summary>
    /// Cached in Initialize. DisplaySelectMapPanel fades it, so that method needs Initialize to
    /// have run.
    /// </summary>
    private CanvasGroup _MapSlotManagerCanvasGroup;
	/// <summary>
	/// Handle of the latest map-panel fade, kept so the next call can cancel it by unique id and
	/// two fades do not fight over the alpha.
	/// </summary>
	private LTDescr _MapSlotManagerCanvasGroupLeanTween;

	/// <summary>
	/// Dot counter for the searching text. It steps through 0 to 3 and wraps when it reaches 4.
	/// </summary>
	private int _DotsNumber;
	/// <summary>
	/// Keeps the dot loop in StartSearchingBattle running. OnBtnCancelSearchingTouch clears it.
	/// </summary>
	private bool _IsAllowAnim;
	/// <summary>
	/// Resting positions captured in Initialize. Both coroutines move the button and text 400 units
	/// below these and back.
	/// </summary>
	private Vector3 _CancelBtnOriLocalPos;
    private Vector3 _SearchingTxtOriLocalPos;

    [Header("Avatar Image Profile")]
    public Image AvatarProfileImg;

    /// <summary>
    /// Only created by PrepareForTutorial, so it stays null outside tutorial mode.
    /// </summary>
    public Image _TutAvatarProfileHighlightImg { get; private set; }
	#endregion

	#region INIT_METHODS
	public override void Initialize() 
	{
		base.Initialize ();
       

        MapSlotManager_GC.Initialize ();

		_MapSlotManagerCanvasGroup = MapSlotManager_GC.GetComponent<CanvasGroup> ();
		DeactiveCanvasGroup.alpha = 0f;
		PlayerNameTxt.text = MenuController.Instance.PlayerData_GC.PlayerDataFile.PlayerName;
		SetAnnouceText (MenuController.Instance.PlayerData_GC.PlayerDataFile.WinnerAnnouncer);

		RefreshAchievementNotification ();

		// Captured before either coroutine can move these elements, so later searches always
		// return to the layout from the scene.
		_CancelBtnOriLocalPos = CancelBtn.image.rectTransform.localPosition;
		_SearchingTxtOriLocalPos = SearchingBattleTxt.rectTransform.localPosition;

		// The search controls start hidden and the scroll-view blocker lets clicks through until a
		// search begins.
		CancelBtn.gameObject.SetActive (false);
		SearchingBattleTxt.gameObject.SetActive (false);
		DeactiveScrollview.raycastTarget = false;

        TomeBookDialog.Initialize ();

        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            PrepareForTutorial();
        }
    }

	public void SetAnnouceText(string text)
	{
		AnnounceTxt.text = text;
	}

	protected override void OnOpen()
	{
		// Each opening hides the dimming overlay completely and recounts the claimable
		// achievements for the badge.
		DeactiveCanvasGroup.gameObject.SetActive(false);
		RefreshAchievementNotification();
		MapSlotManager_GC.SetPlayEffects (true);
        if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && TutorialMenuController.Instance.IsInStep5())
        {
            TutorialMenuController.Instance.DisplayTutorial();
        }
	}

	protected override void OnClose()
	{
		MapSlotManager_GC.SetPlayEffects (false);
		TomeBookDialog.Hide (false);
	}

	protected override void OnPrepareOpen()
	{
		MapSlotManager_GC.ResetMapScrollViewPosition ();
	}
	#endregion

	#region PRIVATE_METHODS
	/// <summary>
	/// Fades the overlay in or out over 0.15 s. The object is activated even when fading out, so
	/// after hiding it stays active at alpha 0. Any running tween on it is cancelled first, so the
	/// new fade starts from a fixed value.
	/// </summary>
	private void DisplayDeactivePlane(bool display)
	{
		DeactiveCanvasGroup.gameObject.SetActive (true);
		float startAlpha = 0f;
		float endAlpha = 1f;
		if(display == false)
		{
			startAlpha = 1;
			endAlpha = 0;
		}

		if(LeanTween.isTweening(DeactiveCanvasGroup.gameObject))
		{
			LeanTween.cancel (DeactiveCanvasGroup.gameObject);
		}

		LeanTween.value (DeactiveCanvasGroup.gameObject, startAlpha, endAlpha, 0.15f).setEase (LeanTweenType.easeInCubic).setOnUpdate ((float value) => {
			DeactiveCanvasGroup.alpha = value;
		});
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Fades the map selector and fight button together over 0.15 s and fades the overlay the
	/// opposite way. Showing the panel hides the overlay, and hiding the panel shows it.
	/// </summary>
	public void DisplaySelectMapPanel(bool isDisplay)
	{
		if (_MapSlotManagerCanvasGroupLeanTween != null && LeanTween.isTweening(_MapSlotManagerCanvasGroupLeanTween.uniqueId)) {
			LeanTween.cancel(_MapSlotManagerCanvasGroupLeanTween.uniqueId);
			_MapSlotManagerCanvasGroupLeanTween = null;
		}

		float startAlpha = 1f;
		float endAlpha = 0;
		if(isDisplay == true)
		{
			startAlpha = 0f;
			endAlpha = 1;
		}

		_MapSlotManagerCanvasGroupLeanTween = LeanTween.value (gameObject, startAlpha, endAlpha, 0.15f).setEase (LeanTweenType.easeInCubic).setOnUpdate ((float value) => {
			_MapSlotManagerCanvasGroup.alpha = value;
			// Multiplying white scales every channel. For example, value 0.5 gives (0.5, 0.5, 0.5,
			// 0.5), so the button darkens as it turns transparent.
			FightBtn.image.color = Color.white * value;
		});

		DisplayDeactivePlane (!isDisplay);
	}

	public void RefreshMap()
	{
		MapSlotManager_GC.Refresh ();
	}

	public void RefreshAchievementNotification()
	{
		int totalCanGetRewardAchievement = AchievementManagerController.Instance.GetTotalCanGetRewardAchievement ();
		// The scale is reset before any new pulse, so a pulse that was cancelled midway cannot
		// leave the badge stuck between 1.0 and 1.1.
		NotificationImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
		if (totalCanGetRewardAchievement > 0) {
			NotificationTxt.text = totalCanGetRewardAchievement.ToString();
			NotificationImg.gameObject.SetActive (true);
			LeanTween.cancel (NotificationImg.gameObject);
			// A loop count of -1 repeats forever: the badge grows from 1.0 to 1.1 and back, taking
			// 0.75 s each way, until a later refresh cancels it.
			LeanTween.scale (NotificationImg.gameObject, PineUtil.VECTOR_3_ONE * 1.1f, 0.75f).setEase (LeanTweenType.linear).setLoopType (LeanTweenType.pingPong).setLoopCount (-1);
		} else {
			LeanTween.cancel (NotificationImg.gameObject);
			NotificationTxt.text = "0";
			NotificationImg.gameObject.SetActive (false);
		}
	}

	public void OnBtnStarBattleOnlinePressed()
	{
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;
        // Matchmaking starts only when the authentication module reports a signed-in user.
        // Otherwise the lost-connection dialog opens.
        if (FirebaseModuleManagerController.Instance.Authentication_GC.User != null) {
			AudioController.Instance.PlayMusic(AudioClipDefines.Instance.BG_INGAME_LOADING, true, 2f, 2f);
			// The chosen map is written to static scene data before matchmaking starts, so it is
			// already set when a match is found.
			PLAYER_SCENE_DATA.SELECTED_MINI_MAP = MapSlotManager_GC.GetSeletedMiniMap();
			IsSearchingBattle = true;
			MenuController.Instance.StartFindingMatchProcessing ();
			StartCoroutine (StartSearchingBattle ());
        }
        else {
			MenuController.Instance.MenuGUI.LostConnectionDialog_GO.ShowDialog (null, true);
        }
    }

	public void OnBtnStartBattleOfflinePressed()
	{
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;
        MenuController.Instance.PlayOfflineMode ();
	}

	public void OnBtnAvatarInfoTouch()
	{
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            // In tutorial mode only step 5 responds, and it opens the login dialog instead of the
            // profile.
            if(TutorialMenuController.Instance.IsInStep5())
                MenuController.Instance.MenuGUI.LoginDialog_GO.ShowDialog(null, true);
            return;
        }

		MenuController.Instance.MenuGUI.DialogPnl.ShowProfileDialog (true);
	}

	public void OnBtnActivityLogTouch()
	{
		if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
			return;
		MenuController.Instance.MenuGUI.DialogPnl.ShowActivityLog (true);
	}

	public void OnBtnAchievementTouch()
	{
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;
        MenuController.Instance.MenuGUI.DialogPnl.ShowAchievementDialog (true);
	}

	public void OnBtnSettingTouch()
	{
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;
        MenuController.Instance.MenuGUI.DialogPnl.ShowSettingDialog (true);
	}

	public void OnBtnCancelSearchingTouch()
	{
		// The cancel button is active only while a search is shown, so presses at other times do
		// nothing.
		if (CancelBtn.gameObject.activeSelf == true) {
			IsSearchingBattle = false;
			MenuController.Instance.CancelFindingMatch();
			// The dot loop notices this at its next wake, up to 0.2 s later, and then ends.
			_IsAllowAnim = false;
			StartCoroutine(CancelSearchingBattle());
			AudioController.Instance.PlayMusic (AudioClipDefines.Instance.BG_INGAME_MAIN_MENU, true, 2f, 2f);
		}
	}

    private void PrepareForTutorial()
    {
        // Loads the highlight prefab and re-parents it under the avatar with worldPositionStays
        // false. It is then centred and made fully transparent, so it stays invisible until its
        // colour is changed.
        _TutAvatarProfileHighlightImg = Instantiate(Resources.Load<Image>("Prefabs/GUI/Menu/Tutorial/TutTabStartBattleAvatarProfiileFrameHighlight"), this.transform);
        _TutAvatarProfileHighlightImg.rectTransform.SetParent(AvatarProfileImg.rectTransform, false);
        _TutAvatarProfileHighlightImg.rectTransform.localPosition = PineUtil.VECTOR_3_ZERO;
        _TutAvatarProfileHighlightImg.color = PineUtil.COLOR_ZERO_ALPHA;
    }
    #endregion

    #region COROUTINES
    /// <summary>
    /// Sets up the searching state: it blocks the left tab and the map scroll view with raycast
    /// targets, shows the overlay and starts the cancel button and text 400 units low. Over 0.3 s
    /// it then enlarges the map selector to 1.2, fades the fight button out and slides both
    /// controls up with an easeOutBack overshoot.
    /// </summary>
    private IEnumerator StartSearchingBattle()
	{
		_DotsNumber = 0;
		_IsAllowAnim = true;
		MenuController.Instance.MenuGUI.LeftTabDeactivePnl.raycastTarget = true;
		DeactiveCanvasGroup.gameObject.SetActive (true);
		DeactiveScrollview.raycastTarget = true;

		Vector3 newBtnLocalPos = _CancelBtnOriLocalPos;
		newBtnLocalPos.y -= 400f;
		CancelBtn.image.rectTransform.localPosition = newBtnLocalPos;
		CancelBtn.gameObject.SetActive (true);
		Vector3 newSearchingTxtLocalPos = _SearchingTxtOriLocalPos;
		newSearchingTxtLocalPos.y -= 400f;
		SearchingBattleTxt.rectTransform.localPosition = newSearchingTxtLocalPos;
		SearchingBattleTxt.gameObject.SetActive (true);
		MapSlotManager_GC.Page_GC.GetComponent<CanvasGroup> ().alpha = 0f;

		// Each SetAsLastSibling puts its element after the current last one. The last call ends up
		// drawn on top: the overlay panel lowest, then the cancel button, the text and the map
		// selector, with the scroll-view blocker above them.
		DeactivePanel.SetAsLastSibling ();
		CancelBtn.image.rectTransform.SetAsLastSibling ();
		SearchingBattleTxt.rectTransform.SetAsLastSibling ();
		MapSlotManager_GC.C_RectTransform.SetAsLastSibling ();
		DeactiveScrollview.rectTransform.SetAsLastSibling ();

		float animTime = 0.3f;
		LeanTween.scale (MapSlotManager_GC.gameObject, PineUtil.VECTOR_3_ONE * 1.2f, animTime).setEase(LeanTweenType.easeOutExpo);
		LeanTween.color (FightBtn.image.rectTransform, PineUtil.COLOR_ZERO_ALPHA, animTime).setEase(LeanTweenType.easeOutExpo);
		LeanTween.value (DeactiveCanvasGroup.gameObject, 0f, 1f, animTime).setEase (LeanTweenType.easeOutExpo).setOnUpdate ((float value) => {
			DeactiveCanvasGroup.alpha = value;
		});
		LeanTween.moveLocalY (CancelBtn.gameObject, _CancelBtnOriLocalPos.y, animTime).setEase (LeanTweenType.easeOutBack);
		LeanTween.moveLocalY (SearchingBattleTxt.gameObject, _SearchingTxtOriLocalPos.y, animTime).setEase (LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (animTime);

		AudioController.Instance.PlaySound (AudioClipDefines.Instance.EFFECT_FIGHT_FIND_MATCH, 1f);
		// After the intro, the cancel button is raised again above the scroll-view blocker, which
		// was the last element placed.
		CancelBtn.image.rectTransform.SetAsLastSibling ();

		// Every 0.2 s a dot is added. The text shows PreFindText followed by ".", "..", "...",
		// then the bare text again when the counter reaches 4, so one full cycle takes 0.8 s.
		float time = 0.2f;
		int maxDot = 4;
		StringBuilder strBuilder = new StringBuilder (PreFindText);
		while (_IsAllowAnim) {
			yield return new WaitForSeconds (time);
			_DotsNumber++;
			if (_DotsNumber >= maxDot) {
				_DotsNumber = 0;
				strBuilder = new StringBuilder (PreFindText);
			} else {
				strBuilder.Append (".");
			}
			SearchingBattleTxt.text = strBuilder.ToString ();
		}
	}

	/// <summary>
	/// Waits one frame, then reverses the intro over 0.3 s: the map returns to scale 1, the fight
	/// button to white, the overlay to alpha 0, and the controls drop 400 units with easeInBack.
	/// </summary>
	private IEnumerator CancelSearchingBattle()
	{
		yield return null;
		DeactiveScrollview.rectTransform.SetAsLastSibling ();
		float animTime = 0.3f;
		LeanTween.scale (MapSlotManager_GC.gameObject, PineUtil.VECTOR_3_ONE, animTime).setEase(LeanTweenType.easeInExpo);
		LeanTween.color (FightBtn.image.rectTransform,  Color.white, animTime).setEase(LeanTweenType.easeOutExpo);
		LeanTween.value (DeactiveCanvasGroup.gameObject, 1f, 0f, animTime).setEase (LeanTweenType.easeInExpo).setOnUpdate ((float value) => {
			DeactiveCanvasGroup.alpha = value;
		});
		LeanTween.moveLocalY (CancelBtn.gameObject, _CancelBtnOriLocalPos.y - 400f, animTime).setEase (LeanTweenType.easeInBack);
		LeanTween.moveLocalY (SearchingBattleTxt.gameObject, _SearchingTxtOriLocalPos.y - 400f, animTime).setEase (LeanTweenType.easeInBack);
		yield return new WaitForSeconds (animTime);

		// Once they are hidden, the controls snap back to their original positions, ready for the
		// next search to offset them again.
		CancelBtn.image.rectTransform.localPosition = _CancelBtnOriLocalPos;
		SearchingBattleTxt.rectTransform.localPosition = _SearchingTxtOriLocalPos;
		CancelBtn.gameObject.SetActive (false);
		SearchingBattleTxt.gameObject.SetActive (false);
		MenuController.Instance.MenuGUI.LeftTabDeactivePnl.raycastTarget = false;
		DeactiveCanvasGroup.gameObject.SetActive (false);
		DeactiveScrollview.raycastTarget = false;

		DeactivePanel.SetAsLastSibling ();
		CancelBtn.image.rectTransform.SetAsLastSibling ();
		SearchingBattleTxt.rectTransform.SetAsLastSibling ();
		// The map selector and scroll-view blocker go to the front of the sibling order, so they
		// are drawn beneath the other elements again.
		MapSlotManager_GC.C_RectTransform.SetAsFirstSibling ();
		DeactiveScrollview.rectTransform.SetAsFirstSibling ();
	}
	#endregion
}
