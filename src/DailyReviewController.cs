/*
 * Shows the tournament daily panel: the golden reward card for the player's current daily level
 * and a live countdown to a weekly UTC boundary, with a free button that Refresh disables on
 * weekends or at the maximum level. Initialize must run before Show, Hide or Refresh, since it
 * caches the transforms, canvas group and resting position they use. Show refreshes and slides in,
 * Hide stops the countdown and slides out, and OnEventTouch hands off to the manager's active
 * content once the hide ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyReviewController : PineGameObject
{
    [Header("Daily Review Controller")]
    public Text TitleCurrentTaskTxt;
    [Header("Title time")]
    public string OpenTxt = "Open in";
    public string EndTxt = "End in";
    public Text TimeTitleTxt;
    public Text TimeProcessTxt;
    public Image RewardImg_1;
    public Image RewardImg_2;
    public Text RulesTxt;

    public Button BtnFree;

    public Image BtnFreeDiableImg;

    public DailyContentController DailyContentManager { get; private set; }

    CanvasGroup m_CanvasGroup_GC;

    Vector3 m_OriginPosition;
    /// <summary>
    /// Handle of the single running countdown, kept so it can be stopped before a new one starts or
    /// when the panel hides.
    /// </summary>
    Coroutine m_UpdateCoroutine = null;

    bool IsDisable;

    public void Initialize(DailyContentController controller)
    {
        C_RectTransform = GetComponent<RectTransform>();
        C_Transform = transform;
        m_CanvasGroup_GC = GetComponent<CanvasGroup>();
        m_OriginPosition = C_RectTransform.localPosition;

        DailyContentManager = controller;
    }

    public void Refresh()
    {

        int level = PlayerData.Instance.PlayerDataFile.TournamentDailyData.Level; 

        // At or past the last daily level there is no reward to show: the free button is disabled
        // and the method returns before the reward sprite and countdown are touched.
        if (level >= DesignHelper.GetMaxTournamentDaily())
        {
            IsDisable = true;
            BtnFree.interactable = false;
            // The overlay image turns opaque white over the disabled button and is made fully
            // transparent again when the button is enabled on weekdays.
            BtnFreeDiableImg.color = Color.white;
            return;
        }
        else
        {
            IsDisable = false;
        }

        var cardReward = DesignHelper.GetDesignTournamentDailyUltimateCardReward(level);

        Sprite spriteCardReward = ResourceManager.Instance.GetLargeSlotSprite(cardReward.SoldierRace, cardReward.SoldierClass, SOLDIER_SKIN_TYPE.GOLDEN);
        RewardImg_1.sprite = spriteCardReward;
        RewardImg_1.SetNativeSize();

        ProcessTimeOfEvent();
    }

    public void Show(bool isAnim = true, Action callback = null)
    {
        Refresh();

        if (isAnim)
        {
            float animTime = 0.35f;

            // Starts 40 units below the resting y and invisible, then over 0.35 s rises with an
            // easeOutBack overshoot while alpha goes linearly from 0 to 1.
            C_RectTransform.localPosition = new Vector3(0f, m_OriginPosition.y - 40f, 0f);
            m_CanvasGroup_GC.alpha = 0f;
            LeanTween.moveLocalY(C_RectTransform.gameObject, m_OriginPosition.y, animTime).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                if (callback != null) { callback(); };
            });

            LeanTween.value(this.C_RectTransform.gameObject, 0f, 1f, animTime).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
            {
                m_CanvasGroup_GC.alpha = value;
            });

        }
        else
        {
            C_RectTransform.localPosition = m_OriginPosition;
            m_CanvasGroup_GC.alpha = 1f;

            if (callback != null) { callback(); };
        }
    }

    public void Hide(bool isAnim = true, Action callback = null)
    {
        if (m_UpdateCoroutine != null)
        {
            StopCoroutine(m_UpdateCoroutine);
        }

        if (isAnim)
        {
            const float animTime = 0.35f;

            // The callback runs when the slide-out finishes, before the panel is parked at y =
            // 10000, which moves it off-screen instead of deactivating it.
            LeanTween.moveLocalY(C_RectTransform.gameObject, m_OriginPosition.y - 40f, animTime).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                if (callback != null) { callback(); };
                C_Transform.localPosition = new Vector3(0f, 10000f, 0f);
            });

            LeanTween.value(this.C_RectTransform.gameObject, 1f, 0f, animTime).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
            {
                m_CanvasGroup_GC.alpha = value;
            });
        }
        else
        {
            C_Transform.localPosition = new Vector3(0f, 10000f, 0f);
            m_CanvasGroup_GC.alpha = 0f;
            if (callback != null) { callback(); };
        }
    }

    public void OnEventTouch()
    {
        this.Hide(true, () =>
        {
            DailyContentManager.ActiveContent.Show(true, null);
        });
    }

    private void ProcessTimeOfEvent()
    {

        //Reset the coroutine
        if (m_UpdateCoroutine != null)
        {
            StopCoroutine(m_UpdateCoroutine);
            m_UpdateCoroutine = null;
        }

        DayOfWeek dayTargetOfSaturday;

        // Example: at Wednesday 15:00 UTC the target is Saturday, the title reads EndTxt and the
        // button is enabled; any time on Saturday or Sunday targets Monday with OpenTxt and a
        // disabled button.
        DateTime time = DateTime.UtcNow;

        if (time.DayOfWeek == DayOfWeek.Saturday || time.DayOfWeek == DayOfWeek.Sunday)
        {
            TimeTitleTxt.text = OpenTxt;
            dayTargetOfSaturday = DayOfWeek.Monday;

            BtnFree.interactable = false;
            BtnFreeDiableImg.color = Color.white;
        }
        else
        {
            TimeTitleTxt.text = EndTxt;
            dayTargetOfSaturday = DayOfWeek.Saturday;

            BtnFree.interactable = true;
            BtnFreeDiableImg.color = PineUtil.COLOR_ZERO_ALPHA;

           
        }

        // Weekdays target Saturday and weekends target Monday, so the target day is never today,
        // GetNextDay always moves at least one day ahead and the countdown starts positive.
        m_UpdateCoroutine = StartCoroutine(UpdateTime(dayTargetOfSaturday));

    }

    IEnumerator UpdateTime(DayOfWeek nextDayToEstimate)
    {
        DateTime saturday = GetNextDay(nextDayToEstimate);
        DateTime now = DateTime.UtcNow;


        WaitForSeconds waitOneSecond = new WaitForSeconds(1f);
        while (true)
        {
            now = DateTime.UtcNow;

            TimeSpan offset = saturday - now;

            string dayStr = string.Empty;
            string hoursStr = "00";
            string minsStr = "00";
            string secondsStr = "00";

            // Example: 2 days 9 h 5 min 3 s left gives "2 DAY:09:05:03"; with 5 hours left
            // TotalDays is still above 0 but Days is 0, giving "0 DAY:05:00:00".
            if (offset.TotalDays > 0d)
            {
                dayStr = PineUtil.CreateStrings(offset.Days.ToString(), " DAY");
            }

            hoursStr = offset.Hours > 9 ? offset.Hours.ToString() : PineUtil.CreateStrings("0", offset.Hours.ToString());
            minsStr = offset.Minutes > 9 ? offset.Minutes.ToString() : PineUtil.CreateStrings("0", offset.Minutes.ToString());
            secondsStr = offset.Seconds > 9 ? offset.Seconds.ToString() : PineUtil.CreateStrings("0", offset.Seconds.ToString());

            TimeProcessTxt.text = PineUtil.CreateStrings(dayStr, ":", hoursStr, ":", minsStr, ":", secondsStr);

            yield return waitOneSecond;
        }
    }

    private DateTime GetNextDay(DayOfWeek day)
    {
        DateTime result = DateTime.UtcNow;
        while (result.DayOfWeek != day)
        {
            result = result.AddDays(1);
        }

        // Drops the time of day, giving midnight of the target date; DateTime subtraction ignores
        // Kind, so the result is compared with UtcNow as UTC midnight.
        result = new DateTime(result.Year, result.Month, result.Day);
        return result;
    }
}
