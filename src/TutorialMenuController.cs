/*
 * Runs the menu tutorial as a singleton that moves through STEP_0 to STEP_COMPLETE, with each step
 * showing one MenuGUI hand or highlight animation. DisplayTutorial shows the current step's
 * animation. CompleteTutStep hides it and moves to the next step. Reaching STEP_COMPLETE marks the
 * player data as having passed the menu tutorial, saves it and sets the game mode to OFFLINE.
 * STEP_0 and STEP_1 share the card hand animation.
 */
using UnityEngine;
using TalsaRio.TalsaRio;

public class TutorialMenuController : PineGameObject {
    public static TutorialMenuController Instance;
    private enum TUTORIAL_MENU_STEP {
        STEP_0,
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_COMPLETE,
    }
    private TUTORIAL_MENU_STEP _CurrentStep;

    //Public properties===========    
    public bool IsPaused { get; private set; }

    protected override void Awake() {
        base.Awake();
        CreateSingleton<TutorialMenuController>(ref Instance);
        _CurrentStep = TUTORIAL_MENU_STEP.STEP_0;
    }

    public void DisplayTutorial() {
        // The first display moves STEP_0 up to STEP_1. At STEP_COMPLETE nothing is shown.
        if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_0 || _CurrentStep == TUTORIAL_MENU_STEP.STEP_1) {
            _CurrentStep = TUTORIAL_MENU_STEP.STEP_1;

            ShowTutorialStep_1(true);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_2) {
            ShowTutorialStep_2(true);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_3) {
            ShowTutorialStep_3(true);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_4) {
            ShowTutorialStep_4(true);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_5) {
            ShowTutorialStep_5(true);
        }
    }

    public void CompleteTutStep(bool isPause = true) {
        HideTutorial();

        // Enum arithmetic moves one step; for example, STEP_5 (5) plus 1 gives STEP_COMPLETE (6).
        // Any value at or beyond 6 takes the save branch below.
        _CurrentStep = (_CurrentStep + 1);
        if (_CurrentStep >= TUTORIAL_MENU_STEP.STEP_COMPLETE) {
            MenuController.Instance.PlayerData_GC.PlayerDataFile.IsPassedMenuTutorial = true;
            MenuController.Instance.PlayerData_GC.SavePlayerData();
            isPause = false;

            GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;
        }
    }

    public void HideTutorial() {
        // STEP_0 and STEP_1 both hide the same card hand animation. Other values have no animation
        // to hide.
        if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_1 || _CurrentStep == TUTORIAL_MENU_STEP.STEP_0) {
            ShowTutorialStep_1(false);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_2) {
            ShowTutorialStep_2(false);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_3) {
            ShowTutorialStep_3(false);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_4) {
            ShowTutorialStep_4(false);
        } else if (_CurrentStep == TUTORIAL_MENU_STEP.STEP_5) {
            ShowTutorialStep_5(false);
        }
    }

    public bool IsInStep0() {
        return _CurrentStep == TUTORIAL_MENU_STEP.STEP_0;
    }

    public bool IsInStep1() {
        return _CurrentStep == TUTORIAL_MENU_STEP.STEP_1;
    }

    public bool IsInStep3() {
        return _CurrentStep == TUTORIAL_MENU_STEP.STEP_3;
    }

    public bool IsInStep4() {
        return _CurrentStep == TUTORIAL_MENU_STEP.STEP_4;
    }

    public bool IsInStep5() {
        return _CurrentStep == TUTORIAL_MENU_STEP.STEP_5;
    }

    /// <summary>
    /// Each step helper toggles a single MenuGUI animation, passing isShow straight through.
    /// </summary>
    private void ShowTutorialStep_1(bool isShow) {          
        MenuController.Instance.MenuGUI.DisplayCardTutHandAnimation(isShow);
    }

    private void ShowTutorialStep_2(bool isShow) {
        MenuController.Instance.MenuGUI.DisplayInfoTutHandAnimation(isShow);
    }

    private void ShowTutorialStep_3(bool isShow) {
        MenuController.Instance.MenuGUI.DisplayTutEquipCardAnimation(isShow);
    }

    private void ShowTutorialStep_4(bool isShow) {
        MenuController.Instance.MenuGUI.DisplayTutStartBattleAnimation(isShow);
    }

    private void ShowTutorialStep_5(bool isShow) {
        MenuController.Instance.MenuGUI.DisplayTutAvatarProfileAnimation(isShow);
    }
}
