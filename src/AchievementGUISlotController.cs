/*
 * Drives one row of the achievement list: name, description, stars, progress bar, reward and claim
 * button. Initialize stores the owning dialog and achievement ID and records the prefab's original
 * bar size and reward positions. RefreshGUI then draws the row from an Achievement, choosing a
 * gem, treasure or finished layout by StarLevel. OnClaimBtn claims through
 * AchievementManagerController. For the treasure tier it redraws at once. Otherwise it starts the
 * ShowRewardEffect coroutine, which keeps the dialog's DeactivePnl raised while LeanTween
 * animations move the row to its next tier.
 */
using System.Collections;
using System.Collections.Generic;
using ReadOnlys;
using UnityEngine;
using UnityEngine.UI;

public class AchievementGUISlotController : PineGameObject
{
    [Header("Achievement properties")]
    public Text AchievementNameTxt;
    public Image [] StarImgs;
    public Text DescriptionTxt;
    public Text RewardValueTxt;
    public Text CompleteTxt;
    public Button ClaimRewardBtn;

    public Text RewardTitleTxt;
    public Text RewardValueAnimTxt;
    public Image RewardIconImg;
    public Image TreasureImg;
    public ParticleSystem RewardFirework;

    [Header("Process properties")]
    public CanvasGroup ProcessCanvasGroup;
    public Image ProcessCoreImg;
    public Text ProcessNumberTxt;
    public Text ProcessNumberMaxTxt;

    /// <summary>
    /// Owning dialog. Used to raise and lower its DeactivePnl during the reward animation and to
    /// report claims.
    /// </summary>
    public AchievementDialogController AchievementDialog { get; private set; }
    /// <summary>
    /// Copied from the Achievement on refresh. It selects both the layout in RefreshGUI and the
    /// claim path in OnClaimBtn.
    /// </summary>
    public int StarLevel { get; private set; }
    public bool IsClaimAvailable { get; private set; }
    public int AchievementID { get; private set; }

    /// <summary>
    /// Captured in Initialize from the prefab's layout: the full progress bar size and the resting
    /// positions of the rising reward text and icon. The reward animation moves these elements and
    /// later restores them.
    /// </summary>
    private Vector2 _OriginProcessCoreSizeDelta;
    private Vector3 _OriginRewardValueAnimTxtLocalPosition;
    private Vector3 _OriginRewardIconLocalPosition;

    /// <summary>
    /// Must run before RefreshGUI. It records the original sizes and positions before anything
    /// changes them, then empties the progress bar by setting its width to zero.
    /// </summary>
    public void Initialize(AchievementDialogController achievementDialog, int achievementID)
    {
        this.AchievementDialog = achievementDialog;
        this.AchievementID = achievementID;
        this.CompleteTxt.gameObject.SetActive(false);
        this.ClaimRewardBtn.interactable = false;
        this._OriginRewardValueAnimTxtLocalPosition = this.RewardValueAnimTxt.rectTransform.localPosition;
        this._OriginRewardIconLocalPosition = this.RewardIconImg.rectTransform.localPosition;
        this._OriginProcessCoreSizeDelta = this.ProcessCoreImg.rectTransform.sizeDelta;
        Vector2 processCorneSizeDelta = this._OriginProcessCoreSizeDelta;
        processCorneSizeDelta.x = 0f;
        this.ProcessCoreImg.rectTransform.sizeDelta = processCorneSizeDelta;

        this.IsClaimAvailable = false;
    }

    public void RefreshGUI(Achievement achievement)
    {
        // The progress number is clamped to the requirement, so 12 of 10 displays as 10 / 10.
        float processCount = achievement.ProcessCount > achievement.MaxRequireProcess ? achievement.MaxRequireProcess : achievement.ProcessCount;

        AchievementID = achievement.AchievementID;
        this.StarLevel = achievement.StarLevel;
        this.AchievementNameTxt.text = achievement.AchievementName;
        // StarLevel is assigned above first because the description colours depend on it.
        this.DescriptionTxt.text = CreateAchievementDescription(AchievementID);
        this.RewardValueTxt.text = achievement.GemeReward.ToString();
        this.RewardValueAnimTxt.text = PineUtil.CreateStrings("+", achievement.GemeReward.ToString());
        this.ProcessNumberMaxTxt.text = achievement.MaxRequireProcess.ToString();
        this.ProcessNumberTxt.text = processCount.ToString();
        
        // Clears any leftover firework and hides the reward animation text at its resting
        // position, in case an earlier animation left them elsewhere.
        this.RewardFirework.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        this.RewardValueAnimTxt.color = PineUtil.COLOR_ZERO_ALPHA;
        this.RewardValueAnimTxt.rectTransform.localPosition = this._OriginRewardValueAnimTxtLocalPosition;

        // Shows the first StarLevel star images and hides the rest. With StarLevel 1 and three
        // images, only the first is visible.
        for (int i = 0, loopLen = StarImgs.Length; i < loopLen; i++)
        {
            if (i < this.StarLevel)
            {
                StarImgs[i].gameObject.SetActive(true);
            }
            else
            {
                StarImgs[i].gameObject.SetActive(false);
            }
        }

        // StarLevel 3 is the finished layout. Progress and every reward element become invisible,
        // and only the complete text remains.
        if (this.StarLevel == 3)
        {
            ProcessCanvasGroup.alpha = 0f;
            this.ClaimRewardBtn.gameObject.SetActive(false);
            this.CompleteTxt.gameObject.SetActive(true);

            this.ProcessCanvasGroup.alpha = 0f;
            this.RewardIconImg.color = PineUtil.COLOR_ZERO_ALPHA;
            this.RewardValueAnimTxt.color = PineUtil.COLOR_ZERO_ALPHA;
            this.RewardValueTxt.color = PineUtil.COLOR_ZERO_ALPHA;
            this.RewardTitleTxt.color = PineUtil.COLOR_ZERO_ALPHA;
            this.TreasureImg.color = PineUtil.COLOR_ZERO_ALPHA;
        }
        else
        {
            this.CompleteTxt.gameObject.SetActive(false);
            Vector2 processSizeDelta = _OriginProcessCoreSizeDelta;
            // Bar width scales with progress. With an original width of 200 and progress 3 of 10,
            // the width becomes 60.
            processSizeDelta.x = _OriginProcessCoreSizeDelta.x * (achievement.ProcessCount * 1f / achievement.MaxRequireProcess);
            this.ProcessCoreImg.rectTransform.sizeDelta = processSizeDelta;

            // Claiming is allowed once progress reaches the requirement.
            if (achievement.ProcessCount >= achievement.MaxRequireProcess)
            {
                this.ClaimRewardBtn.interactable = true;
                this.IsClaimAvailable = true;
            }
            else
            {
                this.ClaimRewardBtn.interactable = false;
            }

            // At StarLevel 2 the gem icon and values are hidden and the treasure image is shown.
            // At the other levels the treasure image is hidden.
            if (this.StarLevel == 2)
            {
                this.RewardIconImg.color = PineUtil.COLOR_ZERO_ALPHA;
                this.RewardValueAnimTxt.color = PineUtil.COLOR_ZERO_ALPHA;
                this.RewardValueTxt.color = PineUtil.COLOR_ZERO_ALPHA;
                this.TreasureImg.color = Color.white;
            }
            else
            {
                this.TreasureImg.color = PineUtil.COLOR_ZERO_ALPHA;
            }
        }
    }

    /// <summary>
    /// Fetches the design text and three target numbers for the ID. It then passes each token
    /// [lv1], [lv2] and [lv3], with its number and a colour, to PineUtil.CreateRichTextColorString.
    /// The tier being worked on is green and the others are yellow: StarLevel 0 greens the first, 1
    /// the second, and 2 or more the third.
    /// </summary>
    private string CreateAchievementDescription(int achievementID)
    {
        string firstFormatString    = "[lv1]";
        string secondFormatString   = "[lv2]";
        string thirdFormatString    = "[lv3]";
        string description          = string.Empty;
        int firstTargetNumber       = 0;
        int secondTargetNumber      = 0;
        int thirdTargetNumber       = 0;

        DesignHelper.GetDesignAchivementDescription(achievementID, ref description, ref firstTargetNumber, ref secondTargetNumber, ref thirdTargetNumber);
        Color firstTargetColor = (this.StarLevel == 0) ? Color.green : Color.yellow;
        description = PineUtil.CreateRichTextColorString(description, firstFormatString, firstTargetNumber.ToString(), firstTargetColor);

        Color secondTargetColor = (this.StarLevel == 1) ? Color.green : Color.yellow;
        description = PineUtil.CreateRichTextColorString(description, secondFormatString, secondTargetNumber.ToString(), secondTargetColor);

        Color thirdTargetColor = (this.StarLevel >= 2) ? Color.green : Color.yellow;
        description = PineUtil.CreateRichTextColorString(description, thirdFormatString, thirdTargetNumber.ToString(), thirdTargetColor);

        return description;
    }

    /// <summary>
    /// Runs after a gem claim with the achievement's new state. It raises DeactivePnl and disables
    /// claiming for the whole sequence. It then plays the star, firework and rising reward
    /// animations with fixed waits, switches the row to one of three endings, and finally lowers
    /// the panel again.
    /// </summary>
    private IEnumerator ShowRewardEffect(Achievement nextAchievement)
    {
        this.AchievementDialog.SetEnableDeactivePnl(true);
        this.ClaimRewardBtn.interactable = false;

        this.StarLevel = nextAchievement.StarLevel;
        this.IsClaimAvailable = false;
        bool isComplete = false;
        // isComplete marks a reward already taken. Otherwise, claiming is re-enabled at the end if
        // the next tier's requirement is already met.
        if (nextAchievement.GotReward == true)
        {
            isComplete = true;
        }
        else if (nextAchievement.ProcessCount >= nextAchievement.MaxRequireProcess)
        {
            this.IsClaimAvailable = true;
        }

        yield return null;

        float starAnimTime = 0.5f;
        int starLength = this.StarImgs.Length;

        // Animates only the first star image still hidden. It appears transparent at triple size
        // and tweens to white at normal size over 0.5 s, and the firework is moved onto it.
        for (int i = 0; i < starLength; i++)
        {
            if (this.StarImgs[i].gameObject.activeSelf == false)
            {
                this.StarImgs[i].gameObject.SetActive(true);
                this.StarImgs[i].color = PineUtil.COLOR_ZERO_ALPHA;
                this.StarImgs[i].rectTransform.localScale = PineUtil.VECTOR_3_ONE * 3;
                LeanTween.color(this.StarImgs[i].rectTransform    , Color.white, starAnimTime).setEase(LeanTweenType.easeInOutCirc);
                LeanTween.scale(this.StarImgs[i].rectTransform    , PineUtil.VECTOR_3_ONE, starAnimTime).setEase(LeanTweenType.easeInOutCirc );
                this.RewardFirework.transform.position = this.StarImgs[i].transform.position;
                break;
            }
        }

        // The firework plays 0.4 s in, near the end of the star tween. After a further 0.5 s the
        // gem value starts fading out.
        yield return new WaitForSeconds(0.4f);
        this.RewardFirework.Simulate(0f, true);
        yield return new WaitForSeconds(starAnimTime);
        LeanTween.textColor(this.RewardValueTxt.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.2f).setEase(LeanTweenType.linear);
     
        yield return null;

        //Reward Moving animation
        this.RewardValueAnimTxt.color = PineUtil.COLOR_ZERO_ALPHA;
        // The reward text fades in and rises 100 units over 0.7 s, while the gem icon rises the
        // same distance and fades out. After 0.5 s the text fades again, and 0.25 s later the
        // ending starts.
        Vector3 rewardAnimDesPos = this._OriginRewardValueAnimTxtLocalPosition;
        rewardAnimDesPos.y += 100;
        LeanTween.textColor(this.RewardValueAnimTxt.rectTransform, Color.white, 0.3f).setEase(LeanTweenType.linear);
        LeanTween.moveLocal(this.RewardValueAnimTxt.gameObject, rewardAnimDesPos, 0.7f).setEase(LeanTweenType.linear);
        Vector3 rewardIconDesPos = this._OriginRewardIconLocalPosition;
        rewardIconDesPos.y += 100;
        LeanTween.color(this.RewardIconImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.7f).setEase(LeanTweenType.linear);
        LeanTween.moveLocalY(this.RewardIconImg.gameObject, rewardIconDesPos.y, 0.7f).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(0.5f);
        LeanTween.textColor(this.RewardValueAnimTxt.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.2f).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(0.25f);

        // Fully completed: progress, reward title, value, icon and claim button fade out over 0.5
        // s. The complete text is then shown at zero alpha and faded in.
        if (isComplete)
        {
            LeanTween.value(this.ProcessCanvasGroup.gameObject, 1, 0, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) => {
                ProcessCanvasGroup.alpha = value;
            });
            LeanTween.textColor(this.RewardTitleTxt.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.5f).setEase(LeanTweenType.linear);
            LeanTween.textColor(this.RewardValueTxt.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.5f).setEase(LeanTweenType.linear);
            LeanTween.color(this.RewardIconImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.5f).setEase(LeanTweenType.linear);
            LeanTween.color(this.ClaimRewardBtn.image.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.5f).setEase(LeanTweenType.linear);
          
            yield return new WaitForSeconds(0.5f);
            this.CompleteTxt.gameObject.SetActive(true);
            Color completeTxtColor = this.CompleteTxt.color;
            completeTxtColor.a = 0f;
            this.CompleteTxt.color = completeTxtColor;
            LeanTween.textAlpha(this.CompleteTxt.rectTransform, 1, 0.5f).setEase(LeanTweenType.linear);
        }
        else if(nextAchievement.StarLevel == 2)
        {
            LeanTween.value(this.ProcessCanvasGroup.gameObject, 1, 0, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) => {
                ProcessCanvasGroup.alpha = value;
            });
            yield return new WaitForSeconds(0.5f);
            // Clamped as in RefreshGUI, so here the bar never exceeds its original width.
            float processCount = nextAchievement.ProcessCount > nextAchievement.MaxRequireProcess ? nextAchievement.MaxRequireProcess : nextAchievement.ProcessCount;
            Vector3 emptySize = _OriginProcessCoreSizeDelta;
            emptySize.x = _OriginProcessCoreSizeDelta.x * (processCount * 1f/ nextAchievement.MaxRequireProcess);
            this.ProcessCoreImg.rectTransform.sizeDelta = emptySize;
            this.ProcessNumberMaxTxt.text = nextAchievement.MaxRequireProcess.ToString();
            this.ProcessNumberTxt.text = processCount.ToString();
            this.DescriptionTxt.text = CreateAchievementDescription(AchievementID);

            LeanTween.value(this.ProcessCanvasGroup.gameObject, 0, 1, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) => {
                ProcessCanvasGroup.alpha = value;
            });
            LeanTween.color(this.TreasureImg.rectTransform, Color.white, 0.5f).setEase(LeanTweenType.linear);

            if (this.IsClaimAvailable)
            {
                this.ClaimRewardBtn.interactable = true;
            }
        }
        else
        {
            LeanTween.value(this.ProcessCanvasGroup.gameObject, 1, 0, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) => {
                ProcessCanvasGroup.alpha = value;
            });
            yield return new WaitForSeconds(0.5f);
            float processCount = nextAchievement.ProcessCount > nextAchievement.MaxRequireProcess ? nextAchievement.MaxRequireProcess : nextAchievement.ProcessCount;
            Vector3 emptySize = _OriginProcessCoreSizeDelta;
            emptySize.x = _OriginProcessCoreSizeDelta.x * (processCount * 1f/ nextAchievement.MaxRequireProcess);
            this.ProcessCoreImg.rectTransform.sizeDelta = emptySize;
            this.ProcessNumberMaxTxt.text = nextAchievement.MaxRequireProcess.ToString();
            this.ProcessNumberTxt.text = processCount.ToString();
            this.DescriptionTxt.text = CreateAchievementDescription(AchievementID);

            LeanTween.value(this.ProcessCanvasGroup.gameObject, 0, 1, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) => {
                ProcessCanvasGroup.alpha = value;
            });
            this.RewardValueTxt.text = nextAchievement.GemeReward.ToString();
            LeanTween.textColor(this.RewardValueTxt.rectTransform, Color.white, 0.5f).setEase(LeanTweenType.linear);
            this.RewardValueAnimTxt.rectTransform.localPosition = this._OriginRewardValueAnimTxtLocalPosition;
            this.RewardIconImg.rectTransform.SetLocalPositionY(this._OriginRewardIconLocalPosition.y);
            LeanTween.color(this.RewardIconImg.rectTransform, Color.white, 0.5f).setEase(LeanTweenType.linear);

            if (this.IsClaimAvailable)
            {
                this.ClaimRewardBtn.interactable = true;
            }
        }

        // Runs right after the last fades begin, without waiting for them, so the dialog can be
        // closed while they finish.
        this.AchievementDialog.SetEnableDeactivePnl(false);
    }

    #region Button Callback

    /// <summary>
    /// Claims the current tier. Both claim paths report to the dialog and refresh the top GUI. At
    /// StarLevel 3 or above, only the sound plays.
    /// </summary>
    public void OnClaimBtn()
    {
        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_COLLECT_ACHIEVEMENT);

        // No ClaimBonusAchievement here. The achievement is advanced, the matching treasure is
        // unlocked and shown with its sprite, and the row is redrawn at once without the
        // animation.
        if (this.StarLevel == 2)
        {

            AchievementManagerController.Instance.UpdateAchievement(AchievementID);
            Achievement newAchieve = AchievementManagerController.Instance.GetAchievement(AchievementID);
            Sprite unlockedSprite = null;
            string unlockedTitle = string.Empty;
            string unlockedDesc = string.Empty;
            TreasureBonusManager.Instance.UnlockTreasureAchievement(newAchieve.AchievementID, ref unlockedSprite, ref unlockedTitle, ref unlockedDesc);
            MenuController.Instance.MenuGUI.DialogPnl.ShowUnlockTreasureItemDialog(unlockedSprite, true);

            AchievementDialog.OnClaimRewardAchievementCallback( this.AchievementID);
            this.RefreshGUI(newAchieve);
            MenuController.Instance.MenuGUI.RefreshTopGUI();
        }
        else if (this.StarLevel < 2)
        {
            // Gem tiers claim the bonus before advancing, and the updated Achievement drives
            // ShowRewardEffect.
            AchievementManagerController.Instance.ClaimBonusAchievement(AchievementID);
            AchievementManagerController.Instance.UpdateAchievement(AchievementID);
            Achievement newAchieve = AchievementManagerController.Instance.GetAchievement(AchievementID);
            
            AchievementDialog.OnClaimRewardAchievementCallback(this.AchievementID);
            MenuController.Instance.MenuGUI.RefreshTopGUI();
            StartCoroutine(ShowRewardEffect(newAchieve));
        }
    }

    #endregion
}
