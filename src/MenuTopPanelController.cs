/*
 * Drives the menu's top bar, which shows level, XP, money, trophies and a card count, plus an XP
 * bar whose width is a fraction of its design-time width. Awake records that full width.
 * RefreshMenuTopPanelInfo and AnimateTextTopPanelAfterLevelUp write the values and store the
 * next-level XP target in _NextExpToLevelUp. IncreaseNumberOnGUI later reads that target on every
 * frame to resize the bar while it counts. ProcessGainXp starts two counting coroutines, and when
 * the XP count ends it either opens the level-up dialog or hands control back to
 * MenuController.ProcessGainXP. The bar therefore scales against whatever target the last refresh
 * stored.
 */
using PROJECT.Constant;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Code.Common;

public class MenuTopPanelController : PineGameObject 
{
    public Text                         LevelTxt;
	public Text							LevelXPTxt;
	public Text							LevelMaxXPTxt;
    public Text                         MoneyTxt;
    public Text                         TrophyTxt;
	public Text                         TotalCardTxt;
	public RectTransform				ProcessXp;
    public ParticleSystem               ProcessXpEffect;

    /// <summary>
    /// XP needed for the next level, used as the bar's denominator while IncreaseNumberOnGUI
    /// counts; only the two refresh methods set it.
    /// </summary>
    private int                         _NextExpToLevelUp;
    /// <summary>
    /// Full bar size; UpdateProcessXpImgSize sets the bar's width to a fraction of this x.
    /// </summary>
    private Vector2                     _ProcessXpMaxSize;

    #region ====== Core Methods ======
    protected override void Awake() 
	{
        base.Awake();
        C_RectTransform = GetComponent<RectTransform>();
        // Captured before any resize, because UpdateProcessXpImgSize overwrites sizeDelta and a
        // later read would return an already shrunken width.
        _ProcessXpMaxSize = ProcessXp.sizeDelta;
        ProcessXpEffect.Stop(true);
	}
    #endregion

    #region ====== Console Methods ======
    public void RefreshMenuTopPanelInfo(PlayerData playerData)
    {
        LevelTxt.text = playerData.PlayerDataFile.Level.ToString();
        LevelXPTxt.text = playerData.PlayerDataFile.LevelXP.ToString();
        LevelMaxXPTxt.text = playerData.PlayerDataFile.Design_Data.NextLevelExpPoint.ToString();
        MoneyTxt.text = playerData.PlayerDataFile.Money.ToString();
        TrophyTxt.text = playerData.PlayerDataFile.TrophyEXP.ToString();
        // Shows unlocked kinds over all characters, e.g. 12 unlocked of 30 gives "12/30".
        TotalCardTxt.text = "" + playerData.UnlockSoldierKinds.Count + "/" + ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length;
        _NextExpToLevelUp = playerData.PlayerDataFile.Design_Data.NextLevelExpPoint;
        UpdateProcessXpImgSize(playerData.PlayerDataFile.LevelXP, playerData.PlayerDataFile.Design_Data.NextLevelExpPoint);
        // Clears particles as well as stopping emission, so nothing left over from an earlier
        // count stays on screen.
        ProcessXpEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public void AnimateTextTopPanelAfterLevelUp(PlayerData playerData, Action callback)
    {
        // After a level-up the XP text is reset to "0". LevelTxt is not written here;
        // AnimateLevelText sets it and pulses it.
        LevelXPTxt.text = "0";
        LevelMaxXPTxt.text = playerData.PlayerDataFile.Design_Data.NextLevelExpPoint.ToString();
        MoneyTxt.text = playerData.PlayerDataFile.Money.ToString();
        TrophyTxt.text = playerData.PlayerDataFile.TrophyEXP.ToString();
        TotalCardTxt.text = "" + playerData.UnlockSoldierKinds.Count + "/" + ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length;
        _NextExpToLevelUp = playerData.PlayerDataFile.Design_Data.NextLevelExpPoint;
		UpdateProcessXpImgSize(playerData.PlayerDataFile.LevelXP, playerData.PlayerDataFile.Design_Data.NextLevelExpPoint);
        ProcessXpEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        // The callback fires only after the level pulse ends, about 0.8 seconds later.
        AnimateLevelText(playerData.PlayerDataFile.Level, callback);
    }

   	public void ProcessGainXp(bool isLevelUp,
   								int thisLevel, 
   								int thisXP,
									int thisMaxXP,
									int nextMaxXP,
								int thisClanLevel, 
								int thisTrophyXP, 
								int thisMoney, 
								int desXP, 
								int desClanXP, 
								int desTrophyXP, 
								int desMoney, 
								CharacterSoldierKind[] bonusCharacters
								)
	{
		// Both counters share one duration so they finish together; only the XP counter carries a
		// continuation.
		float animTime = 1f;
		StartCoroutine(IncreaseNumberOnGUI(thisTrophyXP, desTrophyXP, animTime, TrophyTxt));
		StartCoroutine(IncreaseNumberOnGUI(thisXP, desXP, animTime, LevelXPTxt, "", ()=>
		{
			// Runs after the XP count reaches desXP and the 0.25 second pause that follows.
			MenuController.Instance.MenuGUI.DisplayDeActiveDialog (false);
			if (isLevelUp)
			{
				// The dialog is given the level being reached, one above thisLevel.
				int newLevel = thisLevel + 1;
				MenuController.Instance.MenuGUI.DialogPnl.ShowLevelUp (newLevel, false, bonusCharacters, true);
			}
			else
			{
				// With no level-up, MenuController continues its own gain-XP handling.
				MenuController.Instance.ProcessGainXP ();
			}
		}));
	}

    public void AnimateLevelText(int newLevel, Action callback)
    {
        float time = 0.15f;
        LevelTxt.text = newLevel.ToString();
        // Sets the new number first, then pulses it: a 0.25 s delay, growth to 1.5x in 0.15 s,
        // another 0.25 s delay, then a return to 1x in 0.15 s, 0.8 s in total.
        LeanTween.scale(LevelTxt.gameObject, PineUtil.VECTOR_3_ONE * 1.5f, time).setEase(LeanTweenType.linear).setDelay(0.25f).setOnComplete(() =>
        {
            LeanTween.scale(LevelTxt.gameObject, PineUtil.VECTOR_3_ONE, time).setEase(LeanTweenType.linear).setDelay(0.25f).setOnComplete(() =>
            {
                // Called unconditionally, so callers pass a non-null action.
                callback();
            });
        });
    }

    /// <summary>
    /// Writes the same texts as RefreshMenuTopPanelInfo but leaves the bar, the stored XP target
    /// and the particle effect untouched.
    /// </summary>
    public void RefreshGUI(PlayerData playerData)
	{
		LevelTxt.text = playerData.PlayerDataFile.Level.ToString();
		LevelXPTxt.text = playerData.PlayerDataFile.LevelXP.ToString();
		LevelMaxXPTxt.text = playerData.PlayerDataFile.Design_Data.NextLevelExpPoint.ToString();
		MoneyTxt.text = playerData.PlayerDataFile.Money.ToString();
		TrophyTxt.text = playerData.PlayerDataFile.TrophyEXP.ToString();
		TotalCardTxt.text = "" + playerData.UnlockSoldierKinds.Count + "/" + ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length;
	}

    #endregion
    #region ====== Animation Methods ======

    /// <summary>
    /// Counts linearly from thisScore to desScore over animTime seconds, one step per frame.
    /// Example: from 100 to 160 over 1 s, at 0.5 s it shows 100 + (int)(60 * 0.5) = 130. The int
    /// cast truncates, so shown values can lag by one, and after the loop the exact desScore is
    /// written. A negative distance counts down.
    /// </summary>
    IEnumerator IncreaseNumberOnGUI(int thisScore, int desScore, float animTime, Text guiText, string affix = "", Action callback = null)
    {
        ProcessXpEffect.Play(true);
        float distance = desScore - thisScore;
        float time = 0.0f;
        while (time <= animTime)
        {
            int score = thisScore + (int)(distance * (time / animTime));
            guiText.text = score.ToString() + affix;
            UpdateProcessXpImgSize(score, _NextExpToLevelUp);
            time += Time.deltaTime;
            yield return null;
        }
        guiText.text = desScore.ToString() + affix;
        UpdateProcessXpImgSize(desScore, _NextExpToLevelUp);
        ProcessXpEffect.Stop(true);

        // A short pause after the final value, before the continuation runs.
        yield return new WaitForSeconds(0.25f);

        if (callback != null)
            callback();
    }

	private void UpdateProcessXpImgSize(int xp, int maxXp)
	{
		Vector2 psize = ProcessXp.sizeDelta;
		// Width = full width * xp / maxXp. Example: full width 300, xp 50, maxXp 200 gives 75. The
		// result is not clamped, so xp above maxXp draws the bar wider than its stored full size.
		psize.x = _ProcessXpMaxSize.x * (((float) xp * 1f) / (float) maxXp);
		ProcessXp.sizeDelta = psize;
	}

    #endregion
}
