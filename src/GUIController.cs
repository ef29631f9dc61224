/*
 * Acts as the battle-screen GUI hub: other gameplay code reaches it through the static Instance
 * and it forwards each call to the right child widget. Per-client calls scan the stamina and slot
 * arrays for the element whose ClientID equals the given ID, while home-versus-enemy choices come
 * from GameManagerController.GetIsHome. End-of-battle fades use DOTween, and the tutorial hand
 * pointer uses LeanTween plus one looping coroutine. For the deploy hint,
 * InitTutHandOriginPositionClass should run before DisplayTutHandAnimation so the loop starts at
 * the right card rather than the zero vector.
 */
using DG.Tweening;
using Pine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIController : PineGameObject
{
    /// <summary>
    /// Assigned in Awake through CreateSingleton and set back to null in OnDestroy, so it is null
    /// before Awake runs and after the object is destroyed.
    /// </summary>
    public static GUIController Instance;

    /// <summary>
    /// The stamina lookups below skip any element whose ClientID is still null, so elements not yet
    /// bound through InitializeGUIStamina are simply ignored.
    /// </summary>
    public GUIStamina[] GUIStaminaElements;
    /// <summary>
    /// The slot lookups below call ClientID.Equals with no null check, so every manager must be
    /// bound through InitializeSlots before any per-client slot call, or that call throws.
    /// </summary>
    public GUISlotManager[] EquippedSlots;
    public RectTransform GameplayGUI;
    public GUIStartBattleManager StartBattleGUI;
    public GUIStarController StarController;
    public GUIEndBattle EndBattleGUIController;
    public GUIUpgrade UpgradeGUI;
    public Text BattleTimeTxt;

    [Header("Level Up GUI")]
    public LevelUpGUI PlayerLevelUpGUI;
    public LevelUpGUI EnemyLevelUpGUI;

    [Header("Need Scale On Radtio Ipad Resolution")]
    public RectTransform PlayerPanel;
    public RectTransform EnemyPanel;
    public RectTransform StartHomeSlide;
    public RectTransform StartEnemySlide;

    [Header("Statistics GUI")]
    public StatisticsGUIController StatisticsGUI_GC;

    [Header("Sticker GUI")]
    public StickerGUIController StickerGUI_GC;

    [Header("Tutorial assets")]
    public Image TutHand;

    [Header("Player Name & Trophy")]
    public Text PlayerName;
    public Text PlayerTrophyTxt;

    [Header("Enemy Name & Trophy")]
    public Text EnemyNameTxt;
    public Text EnemyTrophyTxt;

    List<SOLDIER_CLASS> _CharClassList;
    int ChosenIndex = 0;
    bool _IsAllowSpawn = false;
    /// <summary>
    /// World position of the tutorial card, set by InitTutHandOriginPositionClass; it stays at
    /// Vector3.zero when no home card of the requested class is found.
    /// </summary>
    Vector3 TutHandOriginPosition = Vector3.zero;
    /// <summary>
    /// Kept so DisplayTutHandAnimation can stop a running hand loop before it starts or hides
    /// another.
    /// </summary>
    Coroutine _TutHandAnimationCouroutine = null;

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton(ref Instance, false, false);

        // Runs only once here, so a resolution change after Awake is not re-evaluated.
        ScaleGUIForIpadResolution();

        // The hand starts hidden and appears only through the two tutorial display methods.
        if (TutHand != null)
        {
            TutHand.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void ScaleGUIForIpadResolution()
    {
        // The sizes are taken as floats so the ratio below is not truncated by integer division.
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Example: 1024x768 gives 1.3333, a difference of 0, so the panels are scaled; 1920x1080
        // gives 1.7778, a difference of about 0.44, so nothing changes.
        bool isNeedScale = Mathf.Abs((screenWidth / screenHeight) - 1.3333334f) <= 0.01f;
        if (isNeedScale)
        {
            // Multiplies the current scale, so calling this a second time would shrink the panels
            // to 0.64 of their size.
            PlayerPanel.localScale *= 0.8f;
            EnemyPanel.localScale *= 0.8f;
            StartHomeSlide.localScale *= 0.8f;
            // Only the horizontal offset is pulled in; for example, an x of -600 becomes -400 and
            // y keeps its value.
            StartHomeSlide.anchoredPosition = new Vector2(StartHomeSlide.anchoredPosition.x / 1.5f, StartHomeSlide.anchoredPosition.y);
            StartEnemySlide.localScale *= 0.8f;
            StartEnemySlide.anchoredPosition = new Vector2(StartEnemySlide.anchoredPosition.x / 1.5f, StartEnemySlide.anchoredPosition.y);
        }
    }

    public void SetPlayerNameTxt(string name)
    {
        PlayerName.text = name;
    }

    public void SetPlayerTrophyTxt(int trophy)
    {
        PlayerTrophyTxt.text = trophy.ToString();
    }

    public void SetEnemyNameTxt(string name)
    {
        EnemyNameTxt.text = name;
    }

    public void SetEnemyTrophyTxt(int trophy)
    {
        EnemyTrophyTxt.text = trophy.ToString();
    }

    public void InitializeGUIStamina(string clientID, int index)
    {
        // Binds the element at that array position to the client; the index is not range-checked.
        GUIStaminaElements[index].Initialize(clientID);
    }

    public void UpdateGUIStamina(string clientID, float currentStamina, float maxStamina, float updateTime)
    {
        // There is no break, so every stamina element bound to the same client gets the update.
        for (int i = 0; i < GUIStaminaElements.Length; ++i)
        {
            if (GUIStaminaElements[i].ClientID != null && GUIStaminaElements[i].ClientID.Equals(clientID))
            {
                GUIStaminaElements[i].UpdateGUIStamina(currentStamina, maxStamina, updateTime);
            }
        }
    }

    public void DisplayConsumedAreaGUIStamina(string clientID, float consumedEnergy)
    {
        for (int i = 0; i < GUIStaminaElements.Length; ++i)
        {
            // Only GUIStaminaType2 elements can show a consume area; the loop stops at the first
            // bound element of that type.
            if (GUIStaminaElements[i].ClientID != null && GUIStaminaElements[i].ClientID.Equals(clientID) && GUIStaminaElements[i] is GUIStaminaType2 == true)
            {
                ((GUIStaminaType2)GUIStaminaElements[i]).DisplayConsumeArea(consumedEnergy);
                break;
            }
        }
    }

    public void HideConsumedAreaGUIStamina(string clientID)
    {
        for (int i = 0; i < GUIStaminaElements.Length; ++i)
        {
            if (GUIStaminaElements[i].ClientID != null && GUIStaminaElements[i].ClientID.Equals(clientID) && GUIStaminaElements[i] is GUIStaminaType2 == true)
            {
                ((GUIStaminaType2)GUIStaminaElements[i]).HideConsumeArea();
                break;
            }
        }
    }

    public void InitializeSlots(string ClientID, int index)
    {
        EquippedSlots[index].Initialize(ClientID);
    }

    public void createSlots(string clientID, SOLDIER_RACE race, SOLDIER_CLASS soldierClass, SOLDIER_SKIN_TYPE skinType, int level, int cost, bool isEnemy)
    {
        // Only the first manager bound to the client gets the new card.
        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].AddNewSlot(race, soldierClass, skinType, level, cost, isEnemy);
                break;
            }
        }
    }

    public void UpdateSlots(float updateTime, string clientID, float currentStamina)
    {
        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].UpdateGUISlot(updateTime, currentStamina);
                break;
            }
        }
    }

    public void UpgradeSlots(string clientID, int level)
    {
        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].Upgrade(level);
                break;
            }
        }
    }

    public void ShowHiddenCard(string clientID, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].ShowHiddenCard(soldierRace, soldierClass);
                break;
            }
        }
    }

    public void ResetSlots(string clientID)
    {
        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].ResetSlots();
                break;
            }
        }
    }

    public SOLDIER_SKIN_TYPE GetSkinFromGUISlot(string clientID, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        // NORMAL is returned when no manager is bound to the client.
        SOLDIER_SKIN_TYPE result = SOLDIER_SKIN_TYPE.NORMAL;

        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                result = EquippedSlots[i].GetSkinFromSlot(soldierRace, soldierClass);
                break;
            }
        }

        return result;
    }

    public void GetAllSkinFromSlot(string clientID, out SOLDIER_SKIN_TYPE[] skinTypes)
    {
        // A five-entry array of default values is created first, so the caller always gets an
        // array even when no manager matches. On a match it is replaced by the manager's own
        // array, and since the loop has no break, the last match wins.
        skinTypes = new SOLDIER_SKIN_TYPE[5];

        for (int i = 0; i < EquippedSlots.Length; ++i)
        {
            if (EquippedSlots[i].ClientID.Equals(clientID))
            {
                EquippedSlots[i].GetAllSkinFromSlot(out skinTypes);
            }
        }
    }

    public void InitializeStartBattleAnim()
    {
        // Both names start as empty strings; the home and visitor texts are filled through the
        // setter methods below.
        StartBattleGUI.Initialize(string.Empty, string.Empty);
    }

    public void PlayStartBattleAnim(Action callback)
    {
        Debug.Log("<>===### GUICONTROLLER PlayStartBattle ##---> ");
        StartBattleGUI.PlayStartBattleAnim(callback);
    }

    public void PlayStartBattleForTutorialAnim(Action callback)
    {
        StartBattleGUI.PlayStartBattleForTutorialAnim(callback);
    }

    public void SetStartBattleHomeName(string name)
    {
        StartBattleGUI.SetHomeName(name);
    }

    public void SetStartBattleHomeSlogan(string slogan)
    {
        StartBattleGUI.SetHomeSlogan(slogan);
    }

    public void SetStartBattleVisitorName(string name)
    {
        StartBattleGUI.SetVisitorName(name);
    }

    public void SetStartBattleVisitorSlogan(string slogan)
    {
        StartBattleGUI.SetVisitorSlogan(slogan);
    }

    public void InitializeGUIStars()
    {
        StarController.Initialize();
    }

    public void PlayGettingStarEffect(bool isHome, bool isMainPillar)
    {
        if (isHome)
        {
            StarController.PlayHomeGettingStarAnim(isMainPillar);
        }
        else
        {
            StarController.PlayVisitorGettingStarAnim(isMainPillar);
        }
    }

    public void InitializeGUIEndBattle(bool isWin, int numberStar, int bonusXp, int bonusTrophy, int bonusMoney)
    {
        EndBattleGUIController.Initialize(isWin, numberStar, bonusXp, bonusTrophy, bonusMoney);
    }

    /// <summary>
    /// Timeline from the call: the flag skeletons fade from 1 to 0 over 0.1s and are then
    /// deactivated, and the stars fade over 0.2s. The gameplay canvas starts fading at 0.15s and
    /// finishes near 0.36s, then it and the star controller are hidden. The end-battle animation
    /// starts at once, alongside these fades.
    /// </summary>
    public void PlayEndBattleAnim()
    {
        // DOTween.To needs a getter and setter, so a captured local holds the tweened alpha and
        // the setter pushes each value to both flags.
        float alpha = 1.0f;

        DOTween.To(
            () => alpha,
            (value) =>
            {
                alpha = value;

                SetFlagSkeletonsAlpha(alpha);
            },
            0, 0.1f).OnComplete(() =>
            {
                SetFlagSkeletonsActive(false);
            });

        // Requires a CanvasGroup on GameplayGUI; without one, the getter in the tween below would
        // dereference null.
        CanvasGroup gameplayCG = GameplayGUI.GetComponent<CanvasGroup>();
        StarController.FadeOutGUIWhenEndBattle(0.2f);

        DOTween.To(
            () => gameplayCG.alpha,
            (value) =>
            {
                gameplayCG.alpha = value;
            },
            0, 0.21f).SetDelay(0.15f).OnComplete(() =>
            {
                GameplayGUI.gameObject.SetActive(false);
                StarController.gameObject.SetActive(false);
            });

        EndBattleGUIController.PlayAnimEndBattle();
    }

    public void OnUpgradeBtnPress()
    {
        // In the tutorial the button does nothing until the tutorial reaches its upgrade step.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL
            && !TutorialGameplayController.Instance.IsInUpgradeStep())
        {
            return;
        }

        // The command goes to the server and the local home kingdom upgrades right away, without
        // waiting for a reply.
        GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.KINGDOM_UPGRADE, GameManagerController.Instance.Client_GC.GetClientID());
        GameManagerController.Instance.Client_GC.HomeKingdom.Upgrade();
    }

    public void InitializeUpgradeGUI(string clientID)
    {
        // Only the home client's upgrade panel is driven; calls for the enemy are ignored, and a
        // missing UpgradeGUI is tolerated.
        if (GameManagerController.Instance.GetIsHome(clientID) && UpgradeGUI != null)
        {
            UpgradeGUI.Initialize(clientID);
        }
    }

    public void UpdateUpgradeGUI(string clientID, float cooldownTime, float energyNextUpgrade, int level, bool isReadyUpgrade, bool isEnoughEnergy)
    {
        if (GameManagerController.Instance.GetIsHome(clientID) && UpgradeGUI != null)
        {
            UpgradeGUI.UpdateGUI(cooldownTime, energyNextUpgrade, level, isReadyUpgrade, isEnoughEnergy);

            // The tutorial moves to its next step only when an upgrade is ready, there is enough
            // energy, and the second huntress step has been completed.
            if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && isReadyUpgrade && isEnoughEnergy
                && TutorialGameplayController.Instance.IsDoneStepSecondHuntress)
            {
                TutorialGameplayController.Instance.ShowNextTutStep();
            }
        }
    }

    public void SetRunningUpgradeGUI(string clientID, bool isRunning)
    {
        if (GameManagerController.Instance.GetIsHome(clientID) && UpgradeGUI != null)
        {
            if (isRunning)
            {
                UpgradeGUI.StartRunning();
            }
            else
            {
                UpgradeGUI.StopRunning();
            }
        }
    }

    public void ShowLevelUpEffect(string clientID, int level)
    {
        // Any client that is not home is shown on the enemy flag.
        if (GameManagerController.Instance.GetIsHome(clientID))
        {
            PlayerLevelUpGUI.ShowLevelUpAnimation(level);
        }
        else
        {
            EnemyLevelUpGUI.ShowLevelUpAnimation(level);
        }
    }

    public void SetFlagSkeletonsAlpha(float alpha)
    {
        PlayerLevelUpGUI.SetFlagSkeletonAlpha(alpha);
        EnemyLevelUpGUI.SetFlagSkeletonAlpha(alpha);
    }

    public void SetFlagSkeletonsActive(bool active)
    {
        PlayerLevelUpGUI.SetFlagSkeletonActive(active);
        EnemyLevelUpGUI.SetFlagSkeletonActive(active);
    }

    public void UpdateBattleTime(string time)
    {
        BattleTimeTxt.text = time;
    }

    public void DisplayStatisticGUI(bool isDisplay, bool isAnim, Action callback)
    {
        if (isDisplay)
        {
            StatisticsGUI_GC.DisplayGUI(isAnim, callback);
        }
        else
        {
            StatisticsGUI_GC.HideGUI(isAnim, callback);
        }
    }

    /// <summary>
    /// This overload differs only in passing isShowCloseBtn when showing; the hide path ignores it.
    /// </summary>
    public void DisplayStatisticGUI(bool isShowCloseBtn, bool isDisplay, bool isAnim, Action callback)
    {
        if (isDisplay)
        {
            StatisticsGUI_GC.DisplayGUI(isShowCloseBtn, isAnim, callback);
        }
        else
        {
            StatisticsGUI_GC.HideGUI(isAnim, callback);
        }
    }

    public void AssignStatisticData(StatisticsInformation infor)
    {
        StatisticsGUI_GC.AssignData(infor);
    }

    public void OnStickerChatTouch()
    {
        // Repeated taps while the group is already open do nothing.
        if (!StickerGUI_GC.IsStickerGroupActive)
        {
            StickerGUI_GC.ShowStickerGroup(true);
        }
    }

    public void ShowPlayerSticker(Sticker stickerID)
    {
        // The local player's sticker is shown on the player side and also sent through the game
        // manager.
        StickerGUI_GC.DisplayStickerDisplay(true, stickerID);
        GameManagerController.Instance.SendPlayerSticker(stickerID);
    }

    public void ShowEnemySticker(Sticker stickerID)
    {
        // Enemy stickers are only displayed here; nothing is sent.
        StickerGUI_GC.DisplayStickerDisplay(false, stickerID);
    }

    // TUTORIAL HIGHLIGH CARD DICLASS USE
    public void DisplayHighlightCardTutorial(bool isDisplay)
    {
        // Every slot manager bound to the home client is toggled; enemy managers are left alone.
        int slotCount = EquippedSlots.Length;
        for (int i = 0; i < slotCount; ++i)
        {
            if (GameManagerController.Instance.GetIsHome(EquippedSlots[i].ClientID))
            {
                if (isDisplay)
                {
                    EquippedSlots[i].ShowHighlightCardForTutorial();
                }
                else
                {
                    EquippedSlots[i].HideHighlightCardForTutorial();
                }
            }
        }
    }

    public void DisplayTutHandAnimation(bool isDisplay)
    {
        // Running tweens and the loop are stopped first, so only one animation drives the hand;
        // otherwise two loops would fight over its position and color.
        if (LeanTween.isTweening(TutHand.gameObject) == true)
        {
            LeanTween.cancel(TutHand.gameObject);
        }

        if (_TutHandAnimationCouroutine != null)
        {
            StopCoroutine(_TutHandAnimationCouroutine);
        }

        if (isDisplay)
        {
            TutHand.gameObject.SetActive(true);
            _TutHandAnimationCouroutine = StartCoroutine(PlayTutHandAnimationCoroutine());
        }
        else
        {
            TutHand.gameObject.SetActive(false);
        }
    }

    public void ShowUpgradeTutHandAnim(bool isDisplay)
    {
        if (LeanTween.isTweening(TutHand.gameObject) == true)
        {
            LeanTween.cancel(TutHand.gameObject);
        }

        if (isDisplay)
        {
            TutHand.gameObject.SetActive(true);

            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order.
            Vector3[] UpgardeGUIWC = new Vector3[4];
            UpgradeGUI._SkeletonGraphic.rectTransform.GetWorldCorners(UpgardeGUIWC);

            Vector3 desWorldPos = new Vector3();
            // Averaging corners 0 and 2 gives the center; for example, (100,200) and (300,260)
            // give (200,230). z stays 0.
            desWorldPos.x = (UpgardeGUIWC[0].x + UpgardeGUIWC[2].x) * 0.5f;
            desWorldPos.y = (UpgardeGUIWC[0].y + UpgardeGUIWC[2].y) * 0.5f;

            TutHand.rectTransform.position = desWorldPos;
            TutHand.color = PineUtil.COLOR_ZERO_ALPHA;
            TutHand.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
            // The hand fades in over 0.15s, then ping-pongs between scale 1 and 0.8 every 0.2s; a
            // loop count of -1 repeats until the tweens are cancelled.
            LeanTween.color(TutHand.rectTransform, Color.white, 0.15f).setEase(LeanTweenType.linear)
                .setOnComplete(() =>
                {
                    LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE * 0.8f, 0.2f).setEase(LeanTweenType.easeOutCubic)
                    .setLoopType(LeanTweenType.pingPong).setLoopCount(-1);
                });
        }
        else
        {
            TutHand.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scans home-side managers for the first card of the requested class.
    /// </summary>
    public void InitTutHandOriginPositionClass(SOLDIER_CLASS tutSoldierClass)
    {
        int slotCount = EquippedSlots.Length;
        for (int i = 0; i < slotCount; ++i)
        {
            if (GameManagerController.Instance.GetIsHome(EquippedSlots[i].ClientID))
            {
                var numSlot = EquippedSlots[i].Slots.Count;
                for (var j = 0; j < numSlot; j++)
                {
                    GUISlot slot = EquippedSlots[i].Slots[j];
                    if (slot.SoldierClass == tutSoldierClass)
                    {
                        TutHandOriginPosition = EquippedSlots[i].Slots[j].C_RectTransform.position;
                        // This break leaves only the inner loop, so a later home manager holding
                        // the same class overwrites the position; with no match, the previous
                        // value stays.
                        break;
                    }
                }
            }
        }
    }

    IEnumerator PlayTutHandAnimationCoroutine()
    {
        // The destination is read once, so a deploy mark that moves later does not change the
        // running loop.
        Vector3 desPos = TutorialGameplayController.Instance.GetGUIDeployMarkPostion();

        //Set up at the first frame, prevent handicon highlight image
        TutHand.color = PineUtil.COLOR_ZERO_ALPHA;
        yield return null;

        // Each pass lasts 2.4s: fade in (wait 0.2s), shrink to 0.7 (wait 0.4s), move to the mark
        // over 1s, then grow back and fade out over 0.4s (wait 0.8s). The loop never exits on its
        // own and ends only through StopCoroutine in DisplayTutHandAnimation or when the object
        // goes away.
        while (true)
        {
            // Position, scale and color are reset at the start of each pass, so every pass starts
            // from the card whatever the last pass left behind.
            TutHand.rectTransform.position = TutHandOriginPosition;
            TutHand.rectTransform.localScale = PineUtil.VECTOR_3_ONE;

            TutHand.color = PineUtil.COLOR_ZERO_ALPHA;
            LeanTween.color(TutHand.rectTransform, Color.white, 0.1f).setEase(LeanTweenType.linear);
            yield return new WaitForSeconds(0.2f);

            LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE * 0.7f, 0.2f).setEase(LeanTweenType.linear);
            yield return new WaitForSeconds(0.4f);

            LeanTween.move(TutHand.gameObject, desPos, 1.0f).setEase(LeanTweenType.easeOutExpo);
            yield return new WaitForSeconds(1.0f);

            LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE, 0.4f).setEase(LeanTweenType.easeInCirc);
            LeanTween.color(TutHand.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.4f).setEase(LeanTweenType.easeInCirc);
            yield return new WaitForSeconds(0.8f);
        }
    }

    int TutHandPositionIndex()
    {
        // Returns the tutorial controller's index as is.
        int result = TutorialGameplayController.Instance.GetTutHandIndexPosBaseOnStep();
        return result;
    }
}
