/*
 * Tournament tab that gates its content on player level and switches between daily and weekly
 * folders. Awake records the resting positions of the two panels, which Initialize uses to show
 * either the level requirement panel or the content panel, parking the other at y = 10000. The tab
 * buttons call ChangeState, which refreshes or hides the daily controller and either reorders the
 * folders at once or runs an animated swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TournamentTabGUI : TabGUI
{
    #region Variable

    

    //Folder content
    [Header("Folder Contents")]
    public RectTransform DailyContent;
    public RectTransform WeeklyContent;

    /// <summary>
    /// Sibling indices the folders are moved to when they swap; the folder at the later index draws
    /// on top in Unity UI.
    /// </summary>
    public int FrontLayer;
    public int BehindLayer;

    public RectTransform DailyHeaderTxt;
    public RectTransform WeeklyHeaderTxt;

    [Header("Require level panel")]
    public RectTransform RequireLevelPanel;

    [Header("Content panel")]
    public RectTransform ContentPanel;

    [Header("Canvas Contents Group ")]
    public CanvasGroup DailyCanvasGroup;
    public CanvasGroup WeeklyCanvasGroup;

    [Header("Daily content")]
    public DailyContentController DailyController;

    public enum TOURNAMENT_DIALOG_STATE
    {
        DAILY,
        WEEKLY

    }
    /// <summary>
    /// Starts at DAILY, the enum's default, so the daily button does nothing until the weekly tab
    /// has been chosen.
    /// </summary>
    public TOURNAMENT_DIALOG_STATE State { get; private set; }

    private Vector3 _OriginRequirePnl;
    private Vector3 _OriginContentPnl;

    #endregion Variable

    #region Main method

    protected override void Awake()
    {
        base.Awake();

        _OriginRequirePnl = RequireLevelPanel.localPosition;
        _OriginContentPnl = ContentPanel.localPosition;
    }

    public override void Initialize()
    {
        base.Initialize();
        InitializeDisplay();
    }

    protected override void OnOpen()
    {


    }

    protected override void OnClose()
    {


    }

    #endregion Main method

    #region Other Method

    public void OnBtnDailyBtnTouch()
    {
        ChangeState(TOURNAMENT_DIALOG_STATE.DAILY);


    }

    public void OnBtnWeeklyBtnTouch()
    {
        ChangeState(TOURNAMENT_DIALOG_STATE.WEEKLY);
    }



    void ChangeState(TOURNAMENT_DIALOG_STATE nextState, bool isAnim = true)
    {
        // Repeated taps on the current tab are ignored; a tap during a running swap starts another
        // coroutine without stopping the first.
        if (State != nextState)
        {
            State = nextState;
            switch (State)
            {
                case TOURNAMENT_DIALOG_STATE.DAILY:

                    DailyController.Refresh();

                    if (isAnim)
                    {
                        AnimHeaderTabFolder(DailyHeaderTxt);
                        StartCoroutine(ChangeStateAnimation(WeeklyCanvasGroup, DailyCanvasGroup, WeeklyContent, DailyContent));
                    }
                    else
                    {
                        DailyContent.SetSiblingIndex(FrontLayer);
                        WeeklyContent.SetSiblingIndex(BehindLayer);
                    }
                    break;
                case TOURNAMENT_DIALOG_STATE.WEEKLY:

                    DailyController.Hide();

                    if (isAnim)
                    {
                        AnimHeaderTabFolder(WeeklyHeaderTxt);
                        StartCoroutine(ChangeStateAnimation(DailyCanvasGroup, WeeklyCanvasGroup, DailyContent, WeeklyContent));
                    }
                    else
                    {
                        WeeklyContent.SetSiblingIndex(FrontLayer);
                        DailyContent.SetSiblingIndex(BehindLayer);
                    }
                    break;

            }
        }
    }

    private IEnumerator ChangeStateAnimation(CanvasGroup fromFrame, CanvasGroup toFrame, RectTransform fromFrameParent, RectTransform toFrameParent)
    {
        // Sequence: wait a frame, slide the outgoing frame from y 0 to -40 with easeInBack while
        // fading it out over 0.35 s, reset it to zero, hide the incoming frame, swap sibling
        // order, wait a frame plus 0.1 s, then slide the incoming frame from 40 to 0 with
        // easeOutBack while fading it in; about 0.8 s plus three frames overall.
        yield return null;

        RectTransform fromRectTransform = fromFrame.GetComponent<RectTransform>();
        RectTransform toRectTransform = toFrame.GetComponent<RectTransform>();

        float animTime = 0.35f;
        float offer = 40f;

        fromRectTransform.SetLocalPositionY(0);
        toRectTransform.SetLocalPositionY(offer);

        LeanTween.moveY(fromRectTransform, -offer, animTime).setEase(LeanTweenType.easeInBack);
        LeanTween.value(fromRectTransform.gameObject, 1f, 0f, animTime).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
        {
            fromFrame.alpha = value;
        });

        yield return new WaitForSeconds(animTime);



        yield return null;



        fromRectTransform.localPosition = PineUtil.VECTOR_3_ZERO;

        // The incoming frame is made invisible before it is brought to the front, so the reorder
        // does not flash it at full alpha.
        toFrame.alpha = 0f;

        toFrameParent.SetSiblingIndex(FrontLayer);
        fromFrameParent.SetSiblingIndex(BehindLayer);

        yield return null;

        yield return new WaitForSeconds(0.1f);

        LeanTween.moveY(toRectTransform, 0, animTime).setEase(LeanTweenType.easeOutBack);
        LeanTween.value(toRectTransform.gameObject, 0f, 1f, animTime).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
        {
            toFrame.alpha = value;
        });

    }

    void AnimHeaderTabFolder(RectTransform headerText)
    {
        float animTime = 0.2f;

        // Scales the header to 1.5x over 0.2 s and, with one ping-pong loop, back again, a pulse
        // of about 0.4 s.
        LeanTween.scale(headerText, PineUtil.VECTOR_3_ONE * 1.5f, animTime).setEase(LeanTweenType.linear).setLoopPingPong(1);
    }

    void InitializeDisplay()
    {
        // Below the required level only the requirement panel shows and the daily controller is
        // left uninitialized.
        if (PlayerData.Instance.PlayerDataFile.Level < GAME_SETTING.REQUIRE_LEVEL_TOURNAMENT)
        {
            RequireLevelPanel.localPosition = _OriginRequirePnl;
            ContentPanel.localPosition = new Vector3(0f, 10000f, 0f);
        }
        else
        {
            RequireLevelPanel.localPosition = new Vector3(0f, 10000f, 0f);
            ContentPanel.localPosition = _OriginContentPnl;
            DailyController.Initialize();
        }
    }

    #endregion Other method
}
