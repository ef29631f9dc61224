/*
 * Shows a details dialog for one soldier kind and keeps its avatar, skin buttons and effects in
 * step. AssignData reads the kind from its first parameter and loads that kind's design data for
 * levels 1, 2 and 3. It fills each stat text with one value when all three levels match, or with a
 * white/green/yellow "a/b/c" rich-text string when they differ, and then hides stat rows whose
 * number is zero. The skin buttons work only when the player has unlocked the golden skin.
 * Switching skin saves the choice through PlayerData, refreshes the equipment tab, restarts the
 * highlight tweens and fades the avatar to the new sprite. ShowDialog starts the clip review, the
 * shiny tween and the dust particles, and HideDialog stops them, so Initialize must run once
 * before AssignData and the show/hide calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each override below calls its IDialogGUIPanel base version first, then adds this dialog's own
/// work.
/// </summary>
public class CharacterDetailDialogController: IDialogGUIPanel
{
	[Header("Info Close Button")]
	public Image BtnClose;

	[Header("Info Components")]
	public Text NameTxt;
	public Image AvatarImg;
	public Text TypeTxt;
	public Text RequireLevelTxt;
	public Text EnergyTxt;
	public Text DetailInfoTxt;

	[Header("Info State Components")]
	public Text StaminaTxt;
	public Text HitPointsTxt;
	public Text DamageTxt;
	public Text AreaDamageTxt;
	public Text RangeTxt;
	public Text AtkSpeedTxt;
	public Text SummonMinionNameTxt;
	public Text SummonNumberTxt;
	public Text DeployTimeTxt;
	public Text CountTxt;
	public Text MoveSpeedTxt;
	public RectTransform DetailInfoBtn;

	[Header("State Items")]
	public Transform[] StateItems;

	[Header("Clip Review")]
	public ClipReviewController ClipReview_GC;

	[Header("Shiny Clip")]
	public Image ShinyClip;

	[Header("Effect Dust Failling")]
	public ParticleSystem DustFalling_PS;

	[Header("Change Skin Objects")]
	public Button NormalSkinBtn;
	public Button GoldenSkinBtn;
	public Image NormalSkinBtnImage;
	public Image GoldenSkinBtnImage;
	public Image NormalSkinHighlightImg;
	public Image GoldenSkinHighlightImg;

	[Header("Summon Minions Info")]
	public SummonDetailInfo SummonDetailPnl;

	/// <summary>
	/// Set by AssignData. Its SoldierSkinType changes when the player switches skin, and the skin
	/// buttons, avatar and clip review all read it.
	/// </summary>
	private CharacterSoldierKind _Kind;
	/// <summary>
	/// Kept so StopReview can cancel a review that is still waiting out its delay.
	/// </summary>
	private Coroutine _ReviewClipCoroutine;
	/// <summary>
	/// Kept so a new avatar change can stop a fade already running before starting its own.
	/// </summary>
	private Coroutine _AvatarImgFadeCoroutine;
	/// <summary>
	/// Rest position of the avatar: each animated skin change drops the image 10 units below this y
	/// and then returns it here.
	/// </summary>
	private Vector3 _OriginAvatarPosition;
	/// <summary>
	/// Highlight coroutine for the skin buttons; a new skin touch stops the previous one first.
	/// </summary>
	private Coroutine _ActiveCoroutine;

	/// <summary>
	/// Created only in tutorial mode by PrepareForTutorial, so it stays null in other modes.
	/// </summary>
	public Image _TutCloseBtnHighlight { get; private set; }

	public override void Initialize()
	{
		base.Initialize ();

		ClipReview_GC.Initialize ();

		// The shiny overlay starts fully transparent, so StartPlayShinyAnim fades it in from zero
		// alpha.
		ShinyClip.color = PineUtil.COLOR_ZERO_ALPHA;
		DustFalling_PS.Stop (false, ParticleSystemStopBehavior.StopEmittingAndClear);

		// Captured before any fade runs, so every later fade has a fixed y to return to.
		_OriginAvatarPosition = AvatarImg.rectTransform.localPosition;

		SummonDetailPnl.Initialize (this);

		if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) {
			PrepareForTutorial ();
		}
	}

	public override void AssignData(params object[] parameters)
	{
		// The first parameter must be a CharacterSoldierKind, or the cast throws.
		_Kind = (CharacterSoldierKind) parameters [0];

		Ser_Soldier level1Data = DesignHelper.GetDesignSoldierData (_Kind.SoldierRace, _Kind.SoldierClass, 1);
		Ser_Soldier level2Data = DesignHelper.GetDesignSoldierData (_Kind.SoldierRace, _Kind.SoldierClass, 2);
		Ser_Soldier level3Data = DesignHelper.GetDesignSoldierData (_Kind.SoldierRace, _Kind.SoldierClass, 3);

		NameTxt.text = DesignHelper.GetDesignLanguageSoldierName (level1Data.SoldierNameTxtID);
		AvatarImg.sprite = MenuController.Instance.Resource_GC.GetLargeSlotSprite (_Kind.SoldierRace, _Kind.SoldierClass, _Kind.SoldierSkinType);
		TypeTxt.text = DesignHelper.GetRaceNameText (_Kind.SoldierRace);
		RequireLevelTxt.text = DesignHelper.GetDesignRequireLevelOfCharacter (_Kind.SoldierRace, _Kind.SoldierClass).ToString ();
		DetailInfoTxt.text = DesignHelper.GetSoldierDesc (level1Data.SoldierDescriptionTxtID);

		// When the level costs are the same, for example 3, 3, 3, the text is plain "3". When they
		// differ, for example 3, 4, 5, all three are shown as a coloured "3/4/5".
		if (level1Data.Cost == level2Data.Cost && level1Data.Cost == level3Data.Cost) {
			StaminaTxt.text = level1Data.Cost.ToString ();
		} else {
			StaminaTxt.text = GetRichTextFormatStates (level1Data.Cost.ToString (), level2Data.Cost.ToString (), level3Data.Cost.ToString ());
		}

		if (level1Data.Hp == level2Data.Hp && level1Data.Hp == level3Data.Hp) {
			HitPointsTxt.text = level1Data.Hp.ToString ();
		} else {
			HitPointsTxt.text = GetRichTextFormatStates (level1Data.Hp.ToString (), level2Data.Hp.ToString (), level3Data.Hp.ToString ());
		}

		int level1Damage = 0;
		int level2Damage = 0;
		int level3Damage = 0;
		int level1AreaDam = 0;
		int level2AreaDam = 0;
		int level3AreaDam = 0;
		CheckRangeOrSingleDam (level1Data, out level1Damage, out level1AreaDam);
		CheckRangeOrSingleDam (level2Data, out level2Damage, out level2AreaDam);
		CheckRangeOrSingleDam (level3Data, out level3Damage, out level3AreaDam);

		// Only the level-1 value decides here. When it is 0 the row shows "0", which ArrangeItem
		// later hides. Otherwise the three-part string is used even when all levels are equal.
		if (level1Damage > 0) {
			DamageTxt.text = GetRichTextFormatStates (level1Damage.ToString (), level2Damage.ToString (), level3Damage.ToString ());
		} else {
			DamageTxt.text = "0";
		}

		if (level1AreaDam > 0) {
			AreaDamageTxt.text = GetRichTextFormatStates (level1AreaDam.ToString (), level2AreaDam.ToString (), level3AreaDam.ToString ());
		} else {
			AreaDamageTxt.text = "0";
		}

		if (level1Data.Range == level2Data.Range && level1Data.Range == level3Data.Range) {
			RangeTxt.text = GetRangeinfo (level1Data);
		} else {
			RangeTxt.text = GetRichTextFormatStates (GetRangeinfo (level1Data), GetRangeinfo (level2Data), GetRangeinfo (level3Data));
		}

		if (level1Data.Attack_Speed == level2Data.Attack_Speed && level1Data.Attack_Speed == level3Data.Attack_Speed) {
			// Attack time is attack speed plus attack frames, cut (not rounded) to two decimals.
			// For example, 1.2 + 0.456 = 1.656, which becomes 165 and then 1.65, shown as "1.65
			// s".
			float value = ((int)((level1Data.Attack_Speed + level1Data.AttackFrames) * 100f)) / 100f;
			AtkSpeedTxt.text = value + " s";
		} else {
			float msgValue = ((int)((level1Data.Attack_Speed + level1Data.AttackFrames) * 100f)) / 100f;
			string attackSpeed1 = msgValue + " s";

			msgValue = ((int)((level2Data.Attack_Speed + level2Data.AttackFrames) * 100f)) / 100f;
			string attackSpeed2 = msgValue + " s";

			msgValue = ((int)((level3Data.Attack_Speed + level3Data.AttackFrames) * 100f)) / 100f;
			string attackSpeed3 = msgValue + " s";
			AtkSpeedTxt.text = GetRichTextFormatStates (attackSpeed1.ToString (), attackSpeed2.ToString (), attackSpeed3.ToString ());
		}

		// Classes that summon nothing get "0" from GetSummmonNumber, so their row is hidden later.
		string summonAmount1 = GetSummmonNumber (level1Data);
		string summonAmount2 = GetSummmonNumber (level2Data);
		string summonAmount3 = GetSummmonNumber (level3Data);
		if (summonAmount1.Equals (summonAmount2) && summonAmount1.Equals (summonAmount3)) {
			SummonNumberTxt.text = summonAmount1;
		} else {
			SummonNumberTxt.text = GetRichTextFormatStates (summonAmount1, summonAmount2, summonAmount3);
		}

		SummonMinionNameTxt.text = GetSummmonNameTxt (level1Data);
		if (level1Data.Deploy_Time == level2Data.Deploy_Time && level1Data.Deploy_Time == level3Data.Deploy_Time) {
			DeployTimeTxt.text = level1Data.Deploy_Time.ToString () + " s";
		} else {
			string deployTime1 = level1Data.Deploy_Time.ToString () + " s";
			string deployTime2 = level2Data.Deploy_Time.ToString () + " s";
			string deployTime3 = level3Data.Deploy_Time.ToString () + " s";
			DeployTimeTxt.text = GetRichTextFormatStates (deployTime1, deployTime2, deployTime3);
		}

		if (level1Data.Size == level2Data.Size && level1Data.Size == level3Data.Size) {
			// When the sizes differ, only the level-1 part gets the "x " prefix. Sizes 3, 4, 5
			// give "x 3/4/5".
			CountTxt.text = "x " + (level1Data.Size).ToString ();
		} else {
			string count1 = "x " + (level1Data.Size).ToString ();
			string count2 = (level2Data.Size).ToString ();
			string count3 = (level3Data.Size).ToString ();
			CountTxt.text = GetRichTextFormatStates (count1, count2, count3);
		}

		string moveSpeed1 = GetSpeedInfo (level1Data);
		string moveSpeed2 = GetSpeedInfo (level2Data);
		string moveSpeed3 = GetSpeedInfo (level3Data);
		if (moveSpeed1.Equals (moveSpeed2) && moveSpeed1.Equals (moveSpeed3)) {
			MoveSpeedTxt.text = GetSpeedInfo (level1Data);
		} else {
			MoveSpeedTxt.text = GetRichTextFormatStates (moveSpeed1, moveSpeed2, moveSpeed3);
		}

		// Design HP Wingrider self-falldown
		if ((SOLDIER_CLASS)(level1Data.JobClass) == SOLDIER_CLASS.WINGS_RIDER) {
			// For this class the HP text set above is overwritten with level HP plus its fall-down
			// HP. This always uses the three-part form, even when the sums are equal.
			float hp1 = level1Data.Hp + DesignHelper.GetDesignWingsRiderFalldownHP (level1Data.Level);
			float hp2 = level2Data.Hp + DesignHelper.GetDesignWingsRiderFalldownHP (level2Data.Level);
			float hp3 = level3Data.Hp + DesignHelper.GetDesignWingsRiderFalldownHP (level3Data.Level);
			HitPointsTxt.text = GetRichTextFormatStates (hp1.ToString (), hp2.ToString (), hp3.ToString ());
		}

		// This must run after every stat text is set, because it decides which rows to show by
		// reading those texts.
		ArrangeItem ();

		// Check Unlock Golden Skin Types
		int index = PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.FindIndex (skin => skin.SoldierRace == _Kind.SoldierRace && skin.SoldierClass == _Kind.SoldierClass);
		if (index > -1) {
			NormalSkinBtn.interactable = true;
			NormalSkinBtnImage.color = Color.white;
			GoldenSkinBtn.interactable = true;
			GoldenSkinBtnImage.color = Color.white;
		} else {
			NormalSkinBtn.interactable = false;
			NormalSkinBtnImage.color = PineUtil.COLOR_ZERO_ALPHA;
			GoldenSkinBtn.interactable = false;
			GoldenSkinBtnImage.color = PineUtil.COLOR_ZERO_ALPHA;
		}

		// The golden button is interactable only after the unlocked branch above ran, so the slot
		// sprites and highlights are set only in that case.
		if (GoldenSkinBtn.IsInteractable ()) {
			NormalSkinBtnImage.sprite = MenuController.Instance.Resource_GC.GetSlotSprite (_Kind.SoldierRace, _Kind.SoldierClass, false, false, SOLDIER_SKIN_TYPE.NORMAL);
			GoldenSkinBtnImage.sprite = MenuController.Instance.Resource_GC.GetSlotSprite (_Kind.SoldierRace, _Kind.SoldierClass, false, false, SOLDIER_SKIN_TYPE.GOLDEN);

			// Check Active SkinType of this class
			CharacterSoldierKind activeGold = PlayerData.Instance.PlayerDataFile.EquippedSkinTypes.Find (kind => kind.SoldierRace == _Kind.SoldierRace && kind.SoldierClass == _Kind.SoldierClass);		
			_Kind.SoldierSkinType = activeGold.SoldierSkinType;
			if (activeGold.SoldierSkinType == SOLDIER_SKIN_TYPE.GOLDEN) {
				HideActiveSkinBtnImg (NormalSkinHighlightImg, false);
				StartActiveSkinBtnImg (GoldenSkinHighlightImg);
			} else {
				HideActiveSkinBtnImg (GoldenSkinHighlightImg, false);
				StartActiveSkinBtnImg (NormalSkinHighlightImg);
			}
		} else {
			HideActiveSkinBtnImg (NormalSkinHighlightImg, false);
			HideActiveSkinBtnImg (GoldenSkinHighlightImg, false);
		}
		// The avatar sprite is swapped at once, with no fade, when the data is first assigned.
		ChangeAvatarImg (_Kind.SoldierSkinType, false);

		// Only the three summoning classes give the summon panel the minion race and class to
		// describe, anchored at DetailInfoBtn.
		if ((SOLDIER_CLASS)level1Data.JobClass == SOLDIER_CLASS.NECROMANCER) {
			SummonDetailPnl.AssignData (SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.NECROMANCER_MINION, DetailInfoBtn);
		} else if ((SOLDIER_CLASS)level1Data.JobClass == SOLDIER_CLASS.TREANT) {
			SummonDetailPnl.AssignData (SOLDIER_RACE.ELF, SOLDIER_CLASS.TREANT_MINION, DetailInfoBtn);
		} else if ((SOLDIER_CLASS)level1Data.JobClass == SOLDIER_CLASS.BOMB_SHIP) {
			SummonDetailPnl.AssignData (SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.BOMB_SHIP_MINION, DetailInfoBtn);
		}
	}

	public override void PrepareShowDialog()
	{
		base.PrepareShowDialog ();
		// The summon panel is hidden without animation, so it never opens still showing from the
		// previous kind.
		SummonDetailPnl.Hide (null, false);
	}

	public override void ShowDialog (Action callback = null, bool isAnim = true)
	{
		base.ShowDialog (callback, isAnim);

		// The clip review starts after a 0.1 s delay, set in DisplayReviewCoroutine.
		DisplayReview ();
		StartPlayShinyAnim ();
		DustFalling_PS.Play ();

		if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) {
			TutorialMenuController.Instance.DisplayTutorial ();
		}
	}

	/// <summary>
	/// Stops the review, the shiny loop, the dust particles and the avatar tweens, and clears the
	/// golden highlight without animation. In tutorial mode it also completes the current tutorial
	/// step.
	/// </summary>
	public override void HideDialog (Action callback = null, bool isAnim = true)
	{
		base.HideDialog (callback, isAnim);

		StopReview ();
		StopPlayShinyAnim ();
		DustFalling_PS.Stop (false, ParticleSystemStopBehavior.StopEmittingAndClear);
		LeanTween.cancel (AvatarImg.gameObject);
		HideActiveSkinBtnImg (GoldenSkinHighlightImg, false);
		SummonDetailPnl.Hide (null, false);

		if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) {
			TutorialMenuController.Instance.CompleteTutStep (true);
		}
	}

	public void OnBtnInfoTouch()
	{
		SummonDetailPnl.Show (DetailInfoBtn, null, true);
	}

	/// <summary>
	/// A touch on the skin that is already active is ignored, so the save and the fade run only on
	/// a real change.
	/// </summary>
	public void OnNormalBtnTouch()
	{
		if(_Kind.SoldierSkinType != SOLDIER_SKIN_TYPE.NORMAL) {
			ChangeSkinBtnTouch (SOLDIER_SKIN_TYPE.NORMAL, NormalSkinHighlightImg, GoldenSkinHighlightImg);
		}
	}

	public void OnGoldenBtnTouch()
	{
		if(_Kind.SoldierSkinType != SOLDIER_SKIN_TYPE.GOLDEN) {
			ChangeSkinBtnTouch (SOLDIER_SKIN_TYPE.GOLDEN, GoldenSkinHighlightImg, NormalSkinHighlightImg);
		}
	}

	/// <summary>
	/// Stores the new skin in _Kind, saves it to player data and refreshes that slot in the
	/// equipment tab. It then restarts the highlight swap, fades the avatar to the new sprite and
	/// tells the clip review to change skin.
	/// </summary>
	private void ChangeSkinBtnTouch(SOLDIER_SKIN_TYPE skinType, Image displayImage, Image hideImage)
	{
		_Kind.SoldierSkinType = skinType;

		PlayerData.Instance.ChangeDataSoldierSkin (_Kind.SoldierRace, _Kind.SoldierClass, _Kind.SoldierSkinType);
		MenuController.Instance.MenuGUI.GetTabCardEquipment ().RefreshSkinSlot (_Kind);

		// Stopping the previous highlight coroutine first keeps two quick touches from leaving
		// both highlights animating.
		if (_ActiveCoroutine != null) {
			StopCoroutine (_ActiveCoroutine);
			_ActiveCoroutine = null;
		}
		_ActiveCoroutine = StartCoroutine (ActiveSkinCoroutine (displayImage, hideImage));

		ChangeAvatarImg (_Kind.SoldierSkinType);
		ClipReview_GC.ChangeSkin (_Kind.SoldierSkinType, true);
	}

	/// <summary>
	/// Necromancer and treant report the size of their level-1 minion, whatever the summoner's
	/// level. Bomb ship uses SubSize from its own level data. Every other class gets "0".
	/// </summary>
	private string GetSummmonNumber(Ser_Soldier designData)
	{
		string data = "0";

		switch ((SOLDIER_CLASS)(designData.JobClass)) {
		case SOLDIER_CLASS.NECROMANCER:
			Ser_Soldier minionData = DesignHelper.GetDesignSoldierClassNecromancerMinion (1);
			data = minionData.Size.ToString ();
			break;
		case SOLDIER_CLASS.TREANT:
			Ser_Soldier minion2Data = DesignHelper.GetDesignSoldierClassTreantMinion (1);
			data = minion2Data.Size.ToString ();
			break;
		case SOLDIER_CLASS.BOMB_SHIP:
			data = designData.SubSize.ToString ();
			break;
		default:
			break;
		}

		return data;
	}

	/// <summary>
	/// Gives the level-1 minion's localized name for the three summoning classes, and an empty
	/// string for every other class.
	/// </summary>
	private string GetSummmonNameTxt(Ser_Soldier designData)
	{
		string data = string.Empty;

		switch ((SOLDIER_CLASS)(designData.JobClass)) {
		case SOLDIER_CLASS.NECROMANCER:
			data = DesignHelper.GetDesignLanguageSoldierName (DesignHelper.GetDesignSoldierClassNecromancerMinion (1).SoldierNameTxtID);
			break;
		case SOLDIER_CLASS.TREANT:
			data = DesignHelper.GetDesignLanguageSoldierName (DesignHelper.GetDesignSoldierClassTreantMinion (1).SoldierNameTxtID);
			break;
		case SOLDIER_CLASS.BOMB_SHIP:
			data = DesignHelper.GetDesignLanguageSoldierName (DesignHelper.GetDesignSoldierClassBombShipMinion (1).SoldierNameTxtID);
			break;
		default:
			break;
		}

		return data;
	}

	/// <summary>
	/// Compares the speed with the design thresholds from slowest to fastest and takes the first
	/// band it does not exceed. A speed above the slow limit but not above the normal limit gives
	/// "Normal". Anything above the fast limit gives "Very fast".
	/// </summary>
	private string GetSpeedInfo(Ser_Soldier designData)
	{
		string result = string.Empty;
		float soldierSpeedValue = designData.Speed;
		if (soldierSpeedValue <= DesignHelper.GetDesignSpeedVerySlowData ()) {
			result = "Very slow";
		} else if (soldierSpeedValue <= DesignHelper.GetDesignSpeedSlowData ()) {
			result = "Slow";
		} else if (soldierSpeedValue <= DesignHelper.GetDesignSpeedNormalData ()) {
			result = "Normal";
		} else if (soldierSpeedValue <= DesignHelper.GetDesignSpeedFastData ()) {
			result = "Fast";
		} else {
			result = "Very fast";
		}
		return result;
	}

	/// <summary>
	/// A range of 0.15 or less reads "Melee". A larger range is shown times ten, so 0.5 becomes
	/// "5".
	/// </summary>
	private string GetRangeinfo(Ser_Soldier designData)
	{
		string sResult = "Melee";
		if (designData.Range > 0.15f) {
			sResult = (designData.Range * 10).ToString ();
		}
		return sResult;
	}

	/// <summary>
	/// A row is hidden only when its number text parses as a float that is 0 or less. Texts that do
	/// not parse, such as "Melee", "1.65 s", empty text or a rich-text "a/b/c", keep the row
	/// visible.
	/// </summary>
	private void ArrangeItem()
	{
		string  numberName = "NumberTxt";
		for (int i = 0, count = StateItems.Length; i < count; i++) {
			Transform item = StateItems [i];
			Text number = item.Find(numberName).GetComponent<Text>();

			float value = 0;
			bool isTransform = float.TryParse(number.text,out value);

			if (!isTransform || (isTransform && value > 0 )) {
				item.gameObject.SetActive (true);
			} else {
				item.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Mage puts MaxDamage into both outputs. A unit with an attack radius and its own Area_Damage
	/// gets Area_Damage as area damage and MaxDamage as single damage. A unit with a radius but no
	/// Area_Damage counts MaxDamage as area damage only. Everyone else has single damage only.
	/// </summary>
	private void CheckRangeOrSingleDam(Ser_Soldier designData, out int singleDamage, out int areaDamage)
	{
		singleDamage = 0;
		areaDamage = 0;

		if ((SOLDIER_CLASS)(designData.JobClass) == SOLDIER_CLASS.MAGE) {
			areaDamage = designData.MaxDamage;
			singleDamage = designData.MaxDamage;
		} else if (designData.Area_Attack_Radius > 0) {
			if (designData.Area_Damage > 0) {
				areaDamage = designData.Area_Damage;
				singleDamage = designData.MaxDamage;
			} else {
				areaDamage = designData.MaxDamage;
				singleDamage = 0;
			}
		} else {
			singleDamage = designData.MaxDamage;
		}
	}

	private void DisplayReview()
	{
		// The handle is kept so StopReview can cancel the delayed start.
		_ReviewClipCoroutine = StartCoroutine (DisplayReviewCoroutine ());
	}

	private void StopReview()
	{
		if (_ReviewClipCoroutine != null) {
			StopCoroutine (_ReviewClipCoroutine);
		}

		ClipReview_GC.StopReview ();
	}

	private IEnumerator DisplayReviewCoroutine()
	{
		// The clip review begins 0.1 s after the dialog is shown.
		yield return new WaitForSeconds (0.1f);

		ClipReview_GC.DisplayReview (_Kind);
	}

	/// <summary>
	/// Cancels any running shiny tween, fades the overlay linearly from its current colour to
	/// opaque white over 1 s, then ping-pongs endlessly between that and white at alpha 0.8, 1.2 s
	/// each way.
	/// </summary>
	private void StartPlayShinyAnim()
	{
		if(LeanTween.isTweening(ShinyClip.gameObject))
		{
			LeanTween.cancel (ShinyClip.gameObject);
		}

		Color oldColor = ShinyClip.color;
		Color desColor = Color.white;

		LeanTween
			.value (ShinyClip.gameObject, oldColor, desColor, 1f)
			.setEase (LeanTweenType.linear)
			.setOnUpdate((Color valueColor)=>{
				ShinyClip.color = valueColor;
			})
			.setOnComplete(()=> {
				oldColor = ShinyClip.color;
				desColor = new Color(1f, 1f, 1f, 0.8f);
				LeanTween
					.value (ShinyClip.gameObject, oldColor, desColor, 1.2f)
					.setEase (LeanTweenType.pingPong)
					.setLoopPingPong(-1)
					.setOnUpdate((Color valueColor)=>{
						ShinyClip.color = valueColor;
					});
			});
	}

	private void StopPlayShinyAnim()
	{
		// Cancelling alone would leave the overlay at whatever alpha it had reached, so the colour
		// is also reset to transparent.
		LeanTween.cancel (ShinyClip.gameObject);
		ShinyClip.color = PineUtil.COLOR_ZERO_ALPHA;
	}

	/// <summary>
	/// Any fade already running is stopped first, so two fades never move the avatar at once.
	/// Without animation the new sprite is applied at once.
	/// </summary>
	private void ChangeAvatarImg(SOLDIER_SKIN_TYPE skinType, bool isAnim = true)
	{
		var sprite = MenuController.Instance.Resource_GC.GetLargeSlotSprite (_Kind.SoldierRace, _Kind.SoldierClass, skinType);
		if (_AvatarImgFadeCoroutine != null) {
			StopCoroutine (_AvatarImgFadeCoroutine);
			_AvatarImgFadeCoroutine = null;
		}

		if (isAnim) {
			_AvatarImgFadeCoroutine = StartCoroutine (ChangeAvatarImgCoroutine (sprite));
		} else {
			AvatarImg.sprite = sprite;
		}

	}

	/// <summary>
	/// After a 0.2 s wait, alpha goes from 1 to 0 over 0.5 s while the image slides from its
	/// current y to 10 below the rest position. The sprite is swapped while invisible. Alpha then
	/// goes from 0 to 1 over 0.5 s while the image slides back to the rest y. Halfway, at time
	/// 0.25, percent is 0.5 and alpha is 0.5.
	/// </summary>
	private IEnumerator ChangeAvatarImgCoroutine(Sprite sprite)
	{
		yield return new WaitForSeconds (0.2f);

		float animTime = 0.5f;
		float time = 0;
		float desColor = 0f;
		float beginColor = 1f;
		float currentColor = beginColor;
		float offset = desColor - currentColor;
		AvatarImg.color = Color.white * beginColor;
		Color thisColor = AvatarImg.color;

		float desUnitOffset = 10f;
		Vector3 currentPos = AvatarImg.rectTransform.localPosition;
		float desY = _OriginAvatarPosition.y - desUnitOffset;
		// The slide starts from the current y, not the rest y, so a fade stopped part-way
		// continues from where it stopped.
		float beginY = currentPos.y;
		float posOffset = desY - beginY;

		while (time <= animTime) {
			yield return null;
			time += Time.deltaTime;
			float percent = time / animTime;
			// The last frame usually passes animTime, so percent is capped at 1 to end exactly on
			// the target alpha and position.
			if (percent > 1f) {
				percent = 1f;
			}

			currentColor = offset * percent;
			thisColor.a = beginColor + currentColor;
			AvatarImg.color = thisColor;

			currentPos.y = beginY + posOffset * percent;
			AvatarImg.rectTransform.localPosition = currentPos;
		}

		// The sprite is swapped only once the image is fully transparent, so the change is never
		// seen.
		AvatarImg.sprite = sprite;

		yield return null;
		time = 0f;
		desColor = 1f;
		beginColor = 0f;
		currentColor = beginColor;
		offset = desColor - currentColor;
		thisColor = Color.white;
		thisColor.a = beginColor;
		AvatarImg.color = thisColor;

		currentPos = AvatarImg.rectTransform.localPosition;
		desY = _OriginAvatarPosition.y;
		beginY = currentPos.y;
		posOffset = desY - beginY;

		while (time <= animTime) {
			yield return null;
			time += Time.deltaTime;
			float percent = time / animTime;
			if (percent > 1f) {
				percent = 1f;
			}
			
			currentColor = offset * percent;
			thisColor.a = beginColor + currentColor;
			AvatarImg.color = thisColor;

			currentPos.y = beginY + posOffset * percent;
			AvatarImg.rectTransform.localPosition = currentPos;
		}
	}

	/// <summary>
	/// Colours the three level values white, green and yellow and joins them with "/", giving a
	/// text like "3/4/5".
	/// </summary>
	private string GetRichTextFormatStates(string stateLevel1, string stateLevel2, string stateLevel3)
	{
		string result = PineUtil.CreateStrings (new string[] {
			PineUtil.CreateRichTextColorString (stateLevel1, (Color32)Color.white), "/",
			PineUtil.CreateRichTextColorString (stateLevel2, (Color32)Color.green), "/",
			PineUtil.CreateRichTextColorString (stateLevel3, (Color32)Color.yellow)
		});
		return result;
	}

	private void PrepareForTutorial()
	{
		// The highlight is created as a child of the dialog and placed at the close button's
		// position. It starts transparent until the tutorial code lights it.
		_TutCloseBtnHighlight = Instantiate (Resources.Load<Image> ("Prefabs/GUI/Menu/Tutorial/TutCloseButtonHighlightThin"), C_Transform, false);
		_TutCloseBtnHighlight.rectTransform.localPosition = BtnClose.rectTransform.localPosition;
		_TutCloseBtnHighlight.name = "CloseButtonHighlight";
		_TutCloseBtnHighlight.color = PineUtil.COLOR_ZERO_ALPHA;
	}

	/// <summary>
	/// First tweens the highlight to alpha 0.65 over 0.5 s. Then it loops forever, ping-ponging the
	/// scale to 1.05 and the colour to opaque white.
	/// </summary>
	private void StartActiveSkinBtnImg(Image displayImg)
	{
		Color lightColor = new Color (1f, 1f, 1f, 0.65f);
		LeanTween.
			color (displayImg.rectTransform, lightColor, 0.5f)
			.setOnComplete (() => {
				LeanTween
					.scale (displayImg.gameObject, PineUtil.VECTOR_3_ONE * 1.05f, 0.5f)
					.setLoopPingPong(-1)
					.setLoopType(LeanTweenType.pingPong);
					
				LeanTween
					.color (displayImg.rectTransform, Color.white, 0.5f)
					.setLoopPingPong(-1)
					.setLoopType(LeanTweenType.pingPong);
			}
		);
	}

	private void HideActiveSkinBtnImg(Image displayImg, bool isAnim)
	{
		// Cancelling every tween on the image first stops the endless loops that
		// StartActiveSkinBtnImg started.
		if (LeanTween.isTweening (displayImg.gameObject)) {
			LeanTween.cancel (displayImg.gameObject);
		}

		// The animated path fades to transparent over 0.1 s and resets the scale only when that
		// fade completes. The direct path clears colour and scale at once.
		if (isAnim) {
			LeanTween.
				color (displayImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.1f)
				.setEase(LeanTweenType.linear)
				.setOnComplete(()=>{
					displayImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
				});
		} else {
			displayImg.color = PineUtil.COLOR_ZERO_ALPHA;
			displayImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
		}
	}

	private IEnumerator ActiveSkinCoroutine(Image displayImg, Image hideImg)
	{
		HideActiveSkinBtnImg (hideImg, true);

		// The new highlight starts one frame after the old one begins fading out.
		yield return null;
		StartActiveSkinBtnImg (displayImg);
	}

	// HELPPER FOR TEST
	public string HelpGetRichTextFormatStates(string stateLevel1, string stateLevel2, string stateLevel3)
	{
		// Public pass-through so test code can check the private three-level formatter.
		return GetRichTextFormatStates (stateLevel1, stateLevel2, stateLevel3);
	}

	public string HelpGetSpeedInfo(Ser_Soldier designData)
	{
		// Public pass-through so test code can check the speed-band text for given design data.
		return GetSpeedInfo (designData);
	}
}
