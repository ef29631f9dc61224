/*
 * Runs a UTC countdown panel that slides and fades in and out. Initialize caches the
 * RectTransform, CanvasGroup and resting position that Show and Hide depend on, so it must be
 * called first. Show drops the panel 40 units below its resting spot and eases it back up while
 * fading in. Hide sinks and fades it, then parks it at y = 10000. ProcessTimeOfEvent starts the
 * UpdateTime coroutine, which rewrites TimeProcessTxt once a second, counting down to the next
 * Saturday or Monday midnight that GetNextDay works out.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class DailyActiveController : PineGameObject {


	[Header("Daily Active Controller")]
	public Text TimeTitleTxt;
	public Text TimeProcessTxt;

	public DailyContentController DailyContentManager { get; private set; }

    private CanvasGroup _CanvasGroup_GC;
    private Vector3 _OriginPosition;

    private Coroutine _UpdateCoroutine;

    /// <summary>
    /// Must run before Show or Hide, because both read the cached CanvasGroup and the origin
    /// position captured here.
    /// </summary>
    public void Initialize(DailyContentController controller) {
        C_RectTransform = GetComponent<RectTransform>();
        C_Transform = transform;
        _CanvasGroup_GC = GetComponent<CanvasGroup>();
        _OriginPosition = C_Transform.localPosition;

        DailyContentManager = controller;
    }

    public void Refresh() {
    }



    public void Show(bool isAnim = true, Action callback = null) {

        Refresh();
        if (isAnim) {
            float animSpeed = 0.35f;
            // The start position zeroes x and z, so an offset panel snaps horizontally to 0 when
            // the animation begins.
            C_Transform.localPosition = new Vector3(0, _OriginPosition.y - 40f, 0);
            _CanvasGroup_GC.alpha = 0;
            // easeOutBack overshoots the origin a little before settling, and the callback fires
            // only when this movement tween ends.
            LeanTween.moveLocalY(C_RectTransform.gameObject, _OriginPosition.y, animSpeed).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                if (callback != null) callback();
            }); 
            LeanTween.value(C_RectTransform.gameObject, 0, 1f, animSpeed).setEase(LeanTweenType.linear).setOnUpdate((value)=> { _CanvasGroup_GC.alpha = value; });
        } else {
            C_Transform.localPosition = _OriginPosition;
            _CanvasGroup_GC.alpha = 1f;
            if (callback != null) callback(); 
        }
    }

    public void Hide(bool isAnim = true, Action callback = null) {

        // Stops the countdown so it doesn't keep writing text while the panel is hidden.
        if (_UpdateCoroutine != null) {
            StopCoroutine(_UpdateCoroutine);
        }
        if (isAnim) {
            float animSpeed = 0.35f;
            LeanTween.moveLocalY(C_RectTransform.gameObject, _OriginPosition.y - 40f, animSpeed).setEase(LeanTweenType.easeInBack).setOnComplete(() => { 
                if (callback != null) callback();
                        // The callback runs before this line, so it still sees the panel at its
                        // slid-down position, not at the parking spot.
                        C_Transform.localPosition = new Vector3(0, 10000f, 0);
            });
            LeanTween.value(C_RectTransform.gameObject, 1, 0f, animSpeed).setEase(LeanTweenType.linear).setOnUpdate((value) => { _CanvasGroup_GC.alpha = value; });
        } else {
            C_Transform.localPosition = new Vector3(0, 10000f, 0);
            _CanvasGroup_GC.alpha = 0f;
            if (callback != null) callback(); 
        }
    }

    private void ProcessTimeOfEvent() {
        if (_UpdateCoroutine != null) {
            StopCoroutine(_UpdateCoroutine);
            _UpdateCoroutine = null;
        }

        DayOfWeek nextDayToEstimate;
        DateTime nowTime = DateTime.UtcNow;
        // On a weekend the countdown runs to Monday 00:00 UTC (end of weekend); on a weekday it
        // runs to Saturday 00:00 UTC. The target is therefore never today's weekday, so GetNextDay
        // always returns a future date.
        if (nowTime.DayOfWeek == DayOfWeek.Saturday || nowTime.DayOfWeek == DayOfWeek.Sunday) {
            nextDayToEstimate = DayOfWeek.Monday;
        } else {
            nextDayToEstimate = DayOfWeek.Saturday;
        }

        _UpdateCoroutine = StartCoroutine(UpdateTime(nextDayToEstimate));
    }

    IEnumerator UpdateTime(DayOfWeek nextDayToEstimate) {
        DateTime saturday = GetNextDay(nextDayToEstimate);
        DateTime now = DateTime.UtcNow;
        // One WaitForSeconds instance is reused every tick instead of allocating a new one each
        // second.
        WaitForSeconds waitOneSecond = new WaitForSeconds(1f);
        while (true) {
            now = DateTime.UtcNow;
            TimeSpan offset = (saturday - now);
            string dayStr = string.Empty;
            string hoursStr = "00";
            string minsStr = "00";
            string secondsStr = "00";

            // TotalDays is fractional, so any positive span adds a day part even when Days is 0.
            // For 0.5 days left, the text is "0 DAY:12:00:00".
            if (offset.TotalDays > 0) {
                dayStr = PineUtil.CreateStrings(offset.Days.ToString(), " DAY");
            }

            // Values 0–9 get a leading "0" so each field is two digits; for 7 hours, hoursStr
            // becomes "07".
            hoursStr = offset.Hours > 9 ? offset.Hours.ToString() : PineUtil.CreateStrings("0", offset.Hours.ToString());
            minsStr = offset.Minutes > 9 ? offset.Minutes.ToString() : PineUtil.CreateStrings("0", offset.Minutes.ToString());
            secondsStr = offset.Seconds > 9 ? offset.Seconds.ToString() : PineUtil.CreateStrings("0", offset.Seconds.ToString());

            TimeProcessTxt.text = PineUtil.CreateStrings(dayStr, ":", hoursStr, ":", minsStr, ":", secondsStr);
            yield return waitOneSecond;
        }
    }

    /// <summary>
    /// Steps forward one day at a time from now until the weekday matches, then truncates to
    /// midnight. For example, Wednesday 15:00 UTC asked for Saturday becomes Saturday 00:00, which
    /// is 2 days 9 hours away.
    /// </summary>
    private DateTime GetNextDay(DayOfWeek day) {
        DateTime date = DateTime.UtcNow;
        while (date.DayOfWeek != day)
            date = date.AddDays(1);

        date = new DateTime(date.Year, date.Month, date.Day);
        return date;
    }
}
