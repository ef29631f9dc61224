/*
 * Fills and shows an end-of-battle statistics sheet. AssignData writes the duration, and for each
 * side the name, win or lose title, score icons and per-card figures, into a
 * StatisticsGUIInformation panel. DisplayGUI and HideGUI slide ParentPnl vertically with
 * LeanTween, cancelling any running tween first so that overlapping calls do not fight. In replay
 * mode, the close button is replaced by a replay close panel that exits the replay scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsGUIController : PineGameObject
{
    [HeaderAttribute("Parent Panel")]
    public RectTransform ParentPnl;

    [HeaderAttribute("Battle Duration")]
    public Text BattleDurationTxt;

    [HeaderAttribute("Player Statistics")]
    public StatisticsGUIInformation PlayerStatistics;

    [HeaderAttribute("Enemy Statistics")]
    public StatisticsGUIInformation EnemyStatistics;

    [HeaderAttribute("Close Button Controller")]
    public Button CloseBtn;

    public RectTransform ReplayClosePnl;

    // Public methods
    public void AssignData(StatisticsInformation data)
    {
        // The cast applies before the division, so 135.7 seconds becomes 135 and is shown as 2m
        // 15s.
        var min = (int)data.BattleDuration / 60;
        var sec = (int)data.BattleDuration % 60;
        this.BattleDurationTxt.text = PineUtil.CreateStrings("<size=18>", min.ToString(), "</size>m <size=18>", sec.ToString(), "</size>s");

        // A win needs a strictly higher score, so on a tie both sides show the lose title.
        SetStatisticsDataPnl(this.PlayerStatistics, data.PlayerName, data.PlayerScore > data.EnemyScore, data.PlayerScore, data.PlayerUnitStatistics);
        SetStatisticsDataPnl(this.EnemyStatistics, data.EnemyName, data.EnemyScore > data.PlayerScore, data.EnemyScore, data.EnemyUnitStatistics);
    }

    // Unity's methods
    protected override void Awake()
    {
        base.Awake();

        // Chosen once when the object wakes; the close-button overload of DisplayGUI keeps the
        // button hidden in replay mode.
        if(GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
        {
            ReplayClosePnl.gameObject.SetActive(true);
            CloseBtn.gameObject.SetActive(false);
        }
        else
        {
            ReplayClosePnl.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);
        }
    }

    // Public method
    public void DisplayGUI(bool isAnim = true, Action callback = null)
    {
        // Cancelling also drops a running hide's OnComplete, so its deactivation and callback
        // never run.
        if(LeanTween.isTweening(this.ParentPnl.gameObject))
        {
            LeanTween.cancel(this.ParentPnl.gameObject);
        }

        this.gameObject.SetActive(true);

        if (isAnim)
        {
            // Slides in to local Y 0 over 0.25s; the callback runs only after the slide finishes.
            LeanTween.moveLocalY(this.ParentPnl.gameObject, 0f, 0.25f).
            setEase(LeanTweenType.easeOutBack).
            setOnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            this.ParentPnl.localPosition = new Vector3(this.ParentPnl.localPosition.x, 0f, this.ParentPnl.localPosition.z);
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void DisplayGUI(bool isShowCloseBtn, bool isAnim = true, Action callback = null)
    {
        this.DisplayGUI(isAnim, callback);

        if (!isShowCloseBtn)
        {
            // Hides the button; outside replay mode it is shown again when requested.
            this.CloseBtn.gameObject.SetActive(false);
        }
        else if (GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            this.CloseBtn.gameObject.SetActive(true);
        }
    }

    public void HideGUI(bool isAnim = true, Action callback = null)
    {
        if (LeanTween.isTweening(this.ParentPnl.gameObject))
        {
            LeanTween.cancel(this.ParentPnl.gameObject);
        }

        if (isAnim)
        {
            // Moves up by the panel's own height; the object is deactivated only when the slide
            // completes.
            LeanTween.moveLocalY(this.ParentPnl.gameObject, this.ParentPnl.rect.size.y, 0.25f).
            setEase(LeanTweenType.easeInBack).
            setOnComplete(() =>
            {
                this.gameObject.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            this.ParentPnl.localPosition = new Vector3(this.ParentPnl.localPosition.x, this.ParentPnl.rect.size.y, this.ParentPnl.localPosition.z);
            this.gameObject.SetActive(false);

            if (callback != null)
            {
                callback();
            }
        }
    }

    // UI Event
    public void OnCloseBtnTouched()
    {
        this.HideGUI();
    }

    public void OnReplayCloseTouch()
    {
        // Does nothing when no replay controller exists.
        if(ReplayBattleController.Instance != null)
        {
            ReplayBattleController.Instance.ExitScene();
        }
    }

    public void ReplayBtnTouch()
    {
        LoadingController.Instance.LoadingScene(SCENE_NAME.REPLAY);
    }

    // Private methods
    private void SetStatisticsDataPnl(StatisticsGUIInformation staGui, string name, bool isWin, int scores, UnitStatisticsInformation[] dataInformations)
    {
        staGui.PlayerNameTxt.text = name;

        if (isWin)
        {
            staGui.WinTxt.gameObject.SetActive(true);
            staGui.LoseTxt.gameObject.SetActive(false);
        }
        else
        {
            staGui.WinTxt.gameObject.SetActive(false);
            staGui.LoseTxt.gameObject.SetActive(true);
        }

        staGui.WallScoreImg.color = Color.white * 0f;
        staGui.CastleScoreImg.color = Color.white * 0f;

        // A score of 0 shows neither icon, 1 shows the wall icon, and 2 or more add the castle
        // icon.
        if (scores > 0)
        {
            staGui.WallScoreImg.color = Color.white;

            if (scores > 1)
            {
                staGui.CastleScoreImg.color = Color.white;
            }
        }

        // The length of CardImgs sets the slot count, so dataInformations and every other card
        // array need at least that many entries.
        int length = staGui.CardImgs.Length;
        for (int i = 0; i < length; i++)
        {
            var data = dataInformations[i];

            staGui.CardImgs[i].sprite = GameManagerController.Instance.Resource_GC.GetSlotSprite(data.Kind.SoldierRace, data.Kind.SoldierClass, false, false, data.Kind.SoldierSkinType);
            // The soldier name is looked up from the design data at level 1.
            staGui.CardNameTxts[i].text = DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierData(data.Kind.SoldierRace, data.Kind.SoldierClass, 1).SoldierNameTxtID);
            staGui.CardEnergyTxts[i].text = data.Cost.ToString();

            staGui.CardDeployedTxt[i].text = data.DeployedNumber.ToString();
            staGui.CardKillTxt[i].text = data.KillEnemyNumber.ToString();
            staGui.CardDmgBuildingTxt[i].text = data.DMGBuilding.ToString();
            staGui.CardTotalEneryTxt[i].text = data.TotalEnergy.ToString();
        }
    }
}
