/*
 * Runs the in-battle tutorial as a singleton state machine keyed on _CurrentStep. DisplayTutorial
 * starts ShowTutorial, which shows the queen and waits for a tap or three seconds. It then plays
 * the poke and the speech bubble, spawns the enemy through FrontierAI_Tut, flashes the castle and
 * wall warnings, and moves from STEP_1 to STEP_2. Each deploy step sets DeployTutClass, shows the
 * deploy mark and the hand loop, and hides the tutorial panel. DoneTutStep tears these down again
 * but does not advance, so ShowNextTutStep must be called separately. The public pause flags and
 * PauseSpineAnimation hold units still between steps.
 */
using TalsaRio.TalsaRio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialGameplayController : PineGameObject {
    public static TutorialGameplayController Instance;

    /// <summary>
    /// These values are cast to and from _CurrentStep, so STEP_1 is 0 and COMPLETE is 6.
    /// </summary>
    public enum TUT_GAMEPLAY_STEP {
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_6,
        COMPLETE,
    }
    public TutorialGameplayGUIController TutorialGUI_GC;


    //Public properties===========
    public SOLDIER_CLASS DeployTutClass { get; private set; }
    public bool IsPauseUnitMarchingAfterDeploy { get; private set; }
    public bool IsPauseUnitFightAfterDeploy { get; private set; }
    public bool IsPauseUnitUpdateForWaitingForUpgrade { get; private set; }
    public bool IsDoneStepSecondHuntress { get; private set; }

    [Header("Tut assets")]
    public SpriteRenderer BubbleChat;
    public Text BubbleTxt;  

    [Header("Animations")]
    public Animator CastleWarning;
    public Animator WallGateWarning;

    [Header("Animations Deploy mark")]
    public Vector3[] DeployMarkPositions;
    public Animator DeployMark;

    /// <summary>
    /// Polled every frame by PlayTutHandAndHighlighCoroutine. While it is true, the hand and the
    /// card highlight are hidden.
    /// </summary>
    public bool IsTouchOnHighlighCard = false;
    /// <summary>
    /// For the hand loop, true means the hand and highlight are currently hidden and false means
    /// they are shown. The loop calls GUIController only when the touch state disagrees with this
    /// flag, so the display switches once per change instead of every frame.
    /// </summary>
    public bool IsTutHighlightCardPlaying = false;

    //Private properties===========
    private int _CurrentStep = -1;
    private Coroutine _TutHandCoroutine;
    /// <summary>
    /// Set either by the first click in Update or by the three-second timeout in ShowTutorial,
    /// whichever comes first.
    /// </summary>
    private bool _IsPassTutPreparePhase = false;

    protected override void Awake() {
        base.Awake();
        CreateSingleton<TutorialGameplayController>(ref Instance);
    }

    // Use this for initialization
    void Start () {
        //Tut init
        TutorialGUI_GC.TutTxt.text = DesignHelper.GetTutorialText_Welcome();
        BubbleTxt.text = DesignHelper.GetTutorialText_Enemy();

        TutorialGUI_GC.SetParentPnlActive(true);
        TutorialGUI_GC.HideTutTxt(false);
        BubbleChat.gameObject.SetActive(false);
        CastleWarning.gameObject.SetActive(false);
        WallGateWarning.gameObject.SetActive(false);
        IsTouchOnHighlighCard = false;
        IsTutHighlightCardPlaying = false;

        _CurrentStep = -1;

        DeployTutClass = SOLDIER_CLASS.NONE;
        DeployMark.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        // Only the first left mouse press counts. After that, Update does nothing.
        if(!_IsPassTutPreparePhase && Input.GetMouseButtonDown(0)) {
            _IsPassTutPreparePhase = true;
        }
	}

    private IEnumerator ShowTutorial() {
        _CurrentStep = 0;
        IsPauseUnitMarchingAfterDeploy = true;

        TutorialGUI_GC.SetDisplayQueen();

        float countingTime = 0;

        // countingTime grows by one frame's deltaTime after each yield. The loop ends on the first
        // tap or once the total reaches three seconds.
        while(_IsPassTutPreparePhase == false) {
            yield return null;

            countingTime += Time.deltaTime;
            if (countingTime >= 3) {
                _IsPassTutPreparePhase = true;
                break;
            }
        }

        TutorialGUI_GC.SetPlayQueenPokedTut();
        TutorialGUI_GC.AnimBlackPanel(0.3f);

        yield return new WaitForSeconds(4);

        Vector3[] queenCornerPositions;
        TutorialGUI_GC.GetQueenCornerPositions(out queenCornerPositions);

        // Index 1 is the queen's top-left corner in GetWorldCorners order. It is passed screen to
        // viewport to world so the bubble sprite is placed at that corner, and z is then fixed at
        // -9.
        Vector3 bubblePosition = queenCornerPositions[1];
        bubblePosition = Camera.main.ScreenToViewportPoint(bubblePosition);
        bubblePosition = Camera.main.ViewportToWorldPoint(bubblePosition);
        bubblePosition.z = -9f;

        BubbleChat.transform.position = bubblePosition;
        // Multiplying by zero collapses the bubble whatever its scale was. The tween then grows it
        // to a scale of one with a bounce over 0.25 seconds.
        BubbleChat.transform.localScale *= 0;
        BubbleChat.gameObject.SetActive(true);       
        LeanTween.scale(BubbleChat.gameObject, PineUtil.VECTOR_3_ONE, 0.25f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(2);

        TutorialGUI_GC.FadeOutQueenTut();

        LeanTween.scale(BubbleChat.gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.linear);

        yield return new WaitForSeconds(1);

        //spawn the enemy team now        
        GameObject.Find("FFAI").GetComponent<FrontierAI_Tut>().SpawnTutorialUnit();

        //show warning animations
        yield return new WaitForSeconds(0.15f);

        // Both warnings are placed at fixed offsets from the predefined red castle and red wall
        // positions.
        CastleWarning.transform.position = new Vector3() {
            x = PRE_DEFINE_POSITION.RED_CASTLE_POS_X,
            y = PRE_DEFINE_POSITION.RED_CASTLE_POS_Y + 0.55f,
            z = PRE_DEFINE_POSITION.RED_CASTLE_POS_Z
        };

        CastleWarning.gameObject.SetActive(true);
        CastleWarning.SetTrigger("Play");

        WallGateWarning.transform.position = new Vector3() {
            x = PRE_DEFINE_POSITION.RED_WALL_POS_X - 0.082f,
            y = PRE_DEFINE_POSITION.RED_WALL_POS_Y - 0.123f,
            z = PRE_DEFINE_POSITION.RED_WALL_POS_Z
        };
        WallGateWarning.gameObject.SetActive(true);
        WallGateWarning.SetTrigger("Play");

        yield return new WaitForSeconds(3);

        CastleWarning.gameObject.SetActive(false);
        WallGateWarning.gameObject.SetActive(false);
        IsTutHighlightCardPlaying = true;

        GUIController.Instance.DisplayHighlightCardTutorial(false);
        GUIController.Instance.DisplayTutHandAnimation(false);

        // _CurrentStep is 0 (STEP_1) here, so this call advances the tutorial to STEP_2.
        DoneTutStep();
    }

    private IEnumerator PlayTutHandAndHighlighCoroutine() {        
        // Runs until StopTutHandAndHighlight stops it through the stored handle, with one check
        // per frame.
        while(true) {
            if(IsTouchOnHighlighCard == false) {                

                if(IsTutHighlightCardPlaying == true) {
                    IsTutHighlightCardPlaying = false;

                    GUIController.Instance.DisplayHighlightCardTutorial(true);
                    GUIController.Instance.DisplayTutHandAnimation(true);
                }
            } else {
                if(IsTutHighlightCardPlaying == false) {
                    IsTutHighlightCardPlaying = true;

                    GUIController.Instance.DisplayHighlightCardTutorial(false);
                    GUIController.Instance.DisplayTutHandAnimation(false);
                }
            }
           
            yield return null;
        }
    }

    public void PlayTutHandAndHighlight() {
        // Setting the flag to true makes the loop's first frame show the hand and highlight if no
        // card is being touched.
        IsTutHighlightCardPlaying = true;
        _TutHandCoroutine = StartCoroutine(PlayTutHandAndHighlighCoroutine());
    }

    public void StopTutHandAndHighlight() {
        // Stops the loop started by PlayTutHandAndHighlight through its stored handle.
        if(_TutHandCoroutine != null) {
            StopCoroutine(_TutHandCoroutine);
            _TutHandCoroutine = null;
        }
        // The hand and highlight are hidden even if no loop was running. The flag is left false to
        // match.
        GUIController.Instance.DisplayHighlightCardTutorial(false);
        GUIController.Instance.DisplayTutHandAnimation(false);
        IsTutHighlightCardPlaying = false;
    }

    public void DisplayTutorial() {
        StartCoroutine(ShowTutorial());
    }

    public void PauseTutTouch(bool isPause) {
        // isPause maps directly to the tutorial parent panel's active state: pausing shows the
        // panel and unpausing hides it.
        TutorialGUI_GC.SetParentPnlActive(isPause);
    }

    public void DoneTutStep() {
        // STEP_1 and STEP_6 advance at once. STEP_2 to STEP_5 only remove the mark and the hand
        // loop and show the panel again, leaving _CurrentStep unchanged. Any other value matches
        // no case.
        switch((TUT_GAMEPLAY_STEP)_CurrentStep) {
            case TUT_GAMEPLAY_STEP.STEP_1:
                ShowNextTutStep();
                break;
            case TUT_GAMEPLAY_STEP.STEP_2:
                DisplayTutMarkAnimation(false);
                StopTutHandAndHighlight();
                PauseTutTouch(true);
                break;
            case TUT_GAMEPLAY_STEP.STEP_3:
                DisplayTutMarkAnimation(false);
                StopTutHandAndHighlight();
                PauseTutTouch(true);
                break;
            case TUT_GAMEPLAY_STEP.STEP_4:
                DisplayTutMarkAnimation(false);
                StopTutHandAndHighlight();
                PauseTutTouch(true);
                break;
            case TUT_GAMEPLAY_STEP.STEP_5:
                DisplayTutMarkAnimation(false);
                StopTutHandAndHighlight();
                PauseTutTouch(true);
                break;
            case TUT_GAMEPLAY_STEP.STEP_6:
                GUIController.Instance.ShowUpgradeTutHandAnim(false);
                IsPauseUnitUpdateForWaitingForUpgrade = false;
                // From STEP_6 the next value is COMPLETE, which has no case in ShowNextTutStep, so
                // only the counter changes. Spine playback is then resumed for all current
                // soldiers.
                ShowNextTutStep();

                PauseSpineAnimation(false);
                break;
        }
    }

    public void ShowNextTutStep() {
        // The guard stops the counter at COMPLETE (6), so further calls do nothing. Starting from
        // -1, a call would land on STEP_1, which has no case here.
        if(_CurrentStep < (int)TUT_GAMEPLAY_STEP.COMPLETE) {
            _CurrentStep += 1;
            switch((TUT_GAMEPLAY_STEP)_CurrentStep) {
                case TUT_GAMEPLAY_STEP.STEP_2:
                    DeployTutClass = SOLDIER_CLASS.GIANT;
                    DisplayTutMarkAnimation(true);

                    GUIController.Instance.InitTutHandOriginPositionClass(SOLDIER_CLASS.GIANT);
                    PlayTutHandAndHighlight();
                    PauseTutTouch(false);

                    break;
                case TUT_GAMEPLAY_STEP.STEP_3:
                    DeployTutClass = SOLDIER_CLASS.SWORDMAN;
                    DisplayTutMarkAnimation(true);

                    GUIController.Instance.InitTutHandOriginPositionClass(SOLDIER_CLASS.SWORDMAN);
                    PlayTutHandAndHighlight();
                    PauseTutTouch(false);

                    break;
                case TUT_GAMEPLAY_STEP.STEP_4:
                    DeployTutClass = SOLDIER_CLASS.HUNTRESS;
                    DisplayTutMarkAnimation(true);

                    GUIController.Instance.InitTutHandOriginPositionClass(SOLDIER_CLASS.HUNTRESS);
                    PlayTutHandAndHighlight();
                    PauseTutTouch(false);

                    // STEP_4 also stops deployed units from fighting and marching and freezes
                    // every current soldier's Spine animation.
                    IsPauseUnitFightAfterDeploy = true;
                    IsPauseUnitMarchingAfterDeploy = true;

                    PauseSpineAnimation(true);

                    break;
                // The second huntress step does not reset IsDoneStepSecondHuntress.
                // IsInFinalDeloyStep turns true only after SetIsDoneStepSecondHuntress(true)
                // during this step.
                case TUT_GAMEPLAY_STEP.STEP_5:
                    DeployTutClass = SOLDIER_CLASS.HUNTRESS;
                    DisplayTutMarkAnimation(true);

                    GUIController.Instance.InitTutHandOriginPositionClass(SOLDIER_CLASS.HUNTRESS);
                    PlayTutHandAndHighlight();
                    PauseTutTouch(false);

                    break;
                case TUT_GAMEPLAY_STEP.STEP_6:
                    // This step releases the fight and march pauses and instead holds unit updates
                    // until the upgrade. DoneTutStep at STEP_6 clears that hold and hides the
                    // upgrade hand.
                    IsPauseUnitFightAfterDeploy = false;
                    IsPauseUnitMarchingAfterDeploy = false;
                    IsPauseUnitUpdateForWaitingForUpgrade = true;
                    GUIController.Instance.ShowUpgradeTutHandAnim(true);
                    PauseTutTouch(false);

                    IsDoneStepSecondHuntress = false;
                    PauseSpineAnimation(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the same result as IsInCompleteStep.
    /// </summary>
    public bool IsDoneTut() {
        return (_CurrentStep == (int)TUT_GAMEPLAY_STEP.COMPLETE);
    }

    public bool IsInTutDeploySwordman() {
        return (_CurrentStep == (int)TUT_GAMEPLAY_STEP.STEP_3);
    }

    public bool IsInTutDeploySecoundHuntress() {
        return (_CurrentStep == (int)TUT_GAMEPLAY_STEP.STEP_5);
    }

    public bool IsInFinalDeloyStep() {
        return (_CurrentStep == (int)TUT_GAMEPLAY_STEP.STEP_5 && IsDoneStepSecondHuntress);
    }

    public bool IsInUpgradeStep() {
        return (_CurrentStep == (int)TUT_GAMEPLAY_STEP.STEP_6);
    }

    public bool IsInCompleteStep() {
        return _CurrentStep == (int)TUT_GAMEPLAY_STEP.COMPLETE;
    }

    /// <summary>
    /// Maps STEP_2 through STEP_5 to 0 through 3. Any other step returns 0. For example, STEP_4
    /// gives 2, which selects DeployMarkPositions[2].
    /// </summary>
    public int GetTutHandIndexPosBaseOnStep() {
        int index = 0;
        switch((TUT_GAMEPLAY_STEP)_CurrentStep) {
            case TUT_GAMEPLAY_STEP.STEP_2:
                index = 0;
                break;
            case TUT_GAMEPLAY_STEP.STEP_3:
                index = 1;
                break;
            case TUT_GAMEPLAY_STEP.STEP_4:
                index = 2;
                break;
            case TUT_GAMEPLAY_STEP.STEP_5:
                index = 3;
                break;
        }

        return index;
    }

    public void SetIsPauseUnitMarchingAfterDeploy(bool isPause) {
        IsPauseUnitMarchingAfterDeploy = isPause;
    }

    public void SetIsPauseUnitFightAfterDeploy(bool isPause) {
        IsPauseUnitFightAfterDeploy = isPause;
    }

    public void SetIsPauseUnitUpdateForWaitingForUpgrade(bool isPause) {
        IsPauseUnitUpdateForWaitingForUpgrade = isPause;
    }

    public void SetIsDoneStepSecondHuntress(bool result) {
        IsDoneStepSecondHuntress = result;
    }

    /// <summary>
    /// A Spine timeScale of 0 freezes a skeleton and 1 plays it at normal speed. The method walks
    /// every soldier of every team in both the home and the enemy kingdom. Soldiers added after the
    /// call are not touched by it.
    /// </summary>
    public void PauseSpineAnimation(bool isPause) {
        float val = 1;

        if(isPause) {
            val = 0;
        }

        ClientKingdom[] kingDoms = new ClientKingdom[] { GameManagerController.Instance.Client_GC.HomeKingdom, GameManagerController.Instance.Client_GC.EnemyKingdom };

        for(int i = 0; i < kingDoms.Length; i++) {
            ClientKingdom kingdomClient = kingDoms[i];
            for(int j = 0; j < kingdomClient.Army.Count; j++) {
                ClientTeamSoldier team = kingdomClient.Army[j];
                for(int k = 0; k < team.Soldiers.Count; k++) {
                    ClientSoldier soldier = team.Soldiers[k];
                    soldier.GetSpineSkeleton().timeScale = val;
                }
            }
        }
    }

    public Vector3 GetGUIDeployMarkPostion() {
        // The mark's world position is converted through viewport to screen pixels, for use by GUI
        // placement.
        Vector3 position = Camera.main.WorldToViewportPoint(DeployMark.transform.position);
        position = Camera.main.ViewportToScreenPoint(position);
        return position;
    }

    public void DisplayTutMarkAnimation(bool isDisplay) {
        if(isDisplay) {
            DeployMark.gameObject.SetActive(true);

            // ShowNextTutStep has already incremented _CurrentStep before it calls this, so the
            // index matches the new step.
            Vector3 pos = DeployMarkPositions[GetTutHandIndexPosBaseOnStep()];
            DeployMark.transform.position = pos;
        } else {
            DeployMark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A drop counts only when the dragged team lies within 0.5 world units of the deploy mark in
    /// the x-y plane, with z ignored. For example, a team at (1.3, 0.4) and a mark at (1.0, 0.0)
    /// are exactly 0.5 apart, which is not less than 0.5, so the result is false. With no dragged
    /// team the result is also false.
    /// </summary>
    public bool CheckSpawnTutBaseOnTutMark() {
        ClientTeamSoldier team = GameManagerController.Instance.Spawner_GC.GetDraggingSelectedTeam();
        bool isSpawn = false;
        if(team != null) {
            Vector3 teamPosition = team.C_Transform.position;
            teamPosition.z = 0;
            Vector3 tutPosition = DeployMark.transform.position;
            tutPosition.z = 0;

            float limitTouch = 0.5f;

            isSpawn = (teamPosition - tutPosition).magnitude < limitTouch;
        }

        return isSpawn;
    }
}
