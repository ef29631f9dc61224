/*
 * Drives the daily reward dialog. It lays out one slot per reward day for the player's current VIP
 * tier, shows a 24-hour countdown to the next claim, and credits the rewards when a slot is
 * claimed. Initialize builds the slots and a parallel list of DailyDayBonus data from design
 * values. AssignData and RefreshTime start a once-per-second countdown that unlocks the current
 * day when the wait is over. OnClaimCallback credits the player, advances and saves the day and
 * tier, then hands control to a coroutine that animates the progress bar, plays the next-tier
 * effects when the bar fills, and rebuilds the slots. CurrentVip and CurrentDay are shared by all
 * these steps and are re-read from saved player data after each claim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialogController : IDialogGUIPanel
{

    #region Game object properties
    [Header("Daily bonus slot prefab")]
    public DailyBonusSlot DailyBonusSlotPrefab;

    [Header("Properties")]
    public RectTransform DailyBonusSlotContent;
    public ParticleSystem DailyBonusParticle;
    public Text DailyRewardCountdownTxt;
    public Button DailyCloseBtn;
    public CanvasGroup BonusCanvas;


    [Header("Vip game object properties")]
    public ParticleSystem[] VipDisplayEffects;
    public RectTransform[] VipProcessCores;
    public RectTransform[] VipImgs;

    [Header("Daily Bonus Positions")]
    public List<DailyBonusVipPositionList> VipBonusPosList;

    [Header("Daily Effects")]
    public ParticleSystem BackgroundColumnLightEff;
    public ParticleSystem BackgroundColumnLightLargeEff;
    public ParticleSystem ChosenLightEff;
    public ParticleSystem VipProcessLightEff;
    public ParticleSystem NextVipFireworkEff;

    #endregion

    #region Private properties
    /// <summary>
    /// Both are 1-based, matching how slot index i is compared against i + 1. They are copied from
    /// saved player data in Initialize and again after each claim.
    /// </summary>
    public int CurrentVip { get; private set; }
    public int CurrentDay { get; private set; }

    /// <summary>
    /// Parallel lists: entry i of each belongs to reward day i + 1, and OnClaimCallback relies on
    /// the same index reaching both.
    /// </summary>
    public List<DailyBonusSlot> DailyBonusSlots { get; private set; }
    public List<DailyDayBonus> DailyDayBonuses { get; private set; }

    /// <summary>
    /// Handle of the running countdown, so HideDialog can stop it.
    /// </summary>
    private Coroutine _updateTimeCoroutine;
    /// <summary>
    /// Handle of the orbit coroutine. It must be stopped before any tween moves ChosenLightEff, or
    /// the orbit would overwrite the position every frame.
    /// </summary>
    private Coroutine _ChosenEffectCoroutine;
    #endregion


    public override void Initialize()
    {
        base.Initialize();
        // The tier and day must be loaded before InitDailyBonusSlots, which chooses the layout and
        // each slot's state from them.
        CurrentVip = PlayerData.Instance.PlayerDataFile.DailyCurrentVip;
        CurrentDay = PlayerData.Instance.PlayerDataFile.DailyCurrentDay;

        DailyBonusSlots = new List<DailyBonusSlot>();
        DailyDayBonuses = new List<DailyDayBonus>();

        // All tier highlights start cleared; RefreshGUI then restarts only the current one.
        for (int i = 0, length = VipDisplayEffects.Length; i < length; i++)
        {
            VipDisplayEffects[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        InitDailyBonusSlots();

        RefreshGUI();


        // Background effects stay off until ShowDialog starts them through DelayPlayParticles.
        BackgroundColumnLightEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        BackgroundColumnLightLargeEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        DailyBonusParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }



    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);
        // The first parameter must be a bool. True hides and disables the close button; false
        // shows and enables it.
        bool isShowCloseBtn = (bool)parameters[0];
        if (isShowCloseBtn)
        {
            DailyCloseBtn.interactable = false;
            DailyCloseBtn.gameObject.SetActive(false);
        }
        else
        {
            DailyCloseBtn.interactable = true;
            DailyCloseBtn.gameObject.SetActive(true);
        }
        RefreshCurrentVipHighlight();
        // Starts the countdown coroutine unless the player is at max VIP.
        RefreshTime();
    }


    public override void PrepareShowDialog()
    {
        base.PrepareShowDialog();
        ChosenLightEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        VipProcessLightEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        NextVipFireworkEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public override void ShowDialog(System.Action callback = null, bool isAnim = true)
    {
        base.ShowDialog(callback, isAnim);

        for (int i = 0, length = DailyBonusSlots.Count; i < length; i++)
        {
            DailyBonusSlots[i].ShowEffect();
        }
        // The background particles start a quarter second after the dialog opens.
        StartCoroutine(DelayPlayParticles(0.25f));
    }

    public override void HideDialog(System.Action callback = null, bool isAnim = true)
    {
        base.HideDialog(callback, isAnim);

        for (int i = 0, length = DailyBonusSlots.Count; i < length; i++)
        {
            DailyBonusSlots[i].StopEffect();
        }

        // The countdown is stopped so it stops ticking once the dialog is hidden.
        if (_updateTimeCoroutine != null)
        {
            StopCoroutine(_updateTimeCoroutine);
        }
        StartCoroutine(DelayStopParticles(0.1f));
    }


    /// <summary>
    /// Credits the rewards of the slot at index to saved player data and builds one popup entry per
    /// non-zero reward. It then advances the daily day and VIP, saves, and plays either a
    /// multi-item popup or the slot's own effect before AnimationAfterClaimReward. index is the
    /// 0-based day index the slot was given in InitDailyBonusSlots.
    /// </summary>
    public void OnClaimCallback(int index)
    {
        DailyDayBonus dayBonus = DailyDayBonuses[index];
        string spineMaterialPath = DailyBonusSlots[index].TreasureSpineMaterialPath;
        string spineSkeletonDataAssetPath = DailyBonusSlots[index].TreasureSpineSkeletonDataAssetPath;
        List<UnlockTreasureItemsDescrition> multipleItemsList = new List<UnlockTreasureItemsDescrition>();
        DailyBonusSlot bonusSlot = DailyBonusSlots[index];
        bool isPopupMultipleReward = false;
        // More than one reward on the slot routes the presentation through the multi-item dialog
        // instead of the slot effect.
        if (bonusSlot.NumberReward > 1)
        {
            isPopupMultipleReward = true;
        }

        // The array position is the tome book type: XpRewards[2] = 3 adds three books of
        // (XP_TOME_BOOK)2. Zero entries are skipped and produce no popup item.
        int size = dayBonus.XpRewards.Length;
        for (int i = 0; i < size; i++)
        {
            int count = dayBonus.XpRewards[i];
            if (count > 0)
            {

                XP_TOME_BOOK xpRewardType = (XP_TOME_BOOK)i;
                Sprite itemSprite = MenuController.Instance.Resource_GC.GetXpTomeBookSprite(xpRewardType);
                UnlockTreasureItemsDescrition item;
                item = new UnlockTreasureItemsDescrition();
                item.Initialize();
                item.ItemSprite = itemSprite;
                item.ItemAmount = count;

                GameObject itemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
                item.BackEffectList.Add(itemPrefab);

                multipleItemsList.Add(item);
                PlayerData.Instance.AddXpTomeBook(xpRewardType, count);
            }
        }

        // Same scheme as the XP books, with positions mapped to TROPHY_TOME_BOOK.
        size = dayBonus.TrophyRewards.Length;
        for (int i = 0; i < size; i++)
        {
            int count = dayBonus.TrophyRewards[i];
            if (count > 0)
            {
                TROPHY_TOME_BOOK trophyRewardType = (TROPHY_TOME_BOOK)i;
                Sprite itemSprite = MenuController.Instance.Resource_GC.GetTrophyTomeBookSprite(trophyRewardType);
                UnlockTreasureItemsDescrition item;
                item = new UnlockTreasureItemsDescrition();
                item.Initialize();
                item.ItemSprite = itemSprite;
                item.ItemAmount = count;

                GameObject itemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
                item.BackEffectList.Add(itemPrefab);

                multipleItemsList.Add(item);
                PlayerData.Instance.AddTrophyTomeBook(trophyRewardType, count);
            }
        }

        if (dayBonus.GemRewards > 0)
        {
            Sprite itemSprite;
            itemSprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.PREMIUM_GEMS_1);
            UnlockTreasureItemsDescrition item;
            item = new UnlockTreasureItemsDescrition();
            item.Initialize();
            item.ItemSprite = itemSprite;
            item.ItemAmount = dayBonus.GemRewards;

            GameObject fontItemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_GEM_DISPLAY_EFFECT);
            fontItemPrefab.transform.localScale = PineUtil.VECTOR_3_ONE * 0.7f;
            item.FrontEffectList.Add(fontItemPrefab);

            GameObject itemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
            item.BackEffectList.Add(itemPrefab);

            multipleItemsList.Add(item);
            PlayerData.Instance.AddGems(dayBonus.GemRewards);
        }

        // The golden avatar is granted only when a soldier kind was picked while the slots were
        // built. If every unlocked kind was already golden, the extra XP book added there is
        // credited by the XP loop instead.
        if (dayBonus.TreasureRewards > 0)
        {
            if (dayBonus.SoldierAvatarReward.SoldierClass != SOLDIER_CLASS.NONE)
            {
                Sprite itemSprite = MenuController.Instance.Resource_GC.GetSlotSprite(dayBonus.SoldierAvatarReward.SoldierRace, dayBonus.SoldierAvatarReward.SoldierClass, false, false, dayBonus.SoldierAvatarReward.SoldierSkinType);
                UnlockTreasureItemsDescrition item;
                item = new UnlockTreasureItemsDescrition();
                item.Initialize();
                item.ItemSprite = itemSprite;
                item.ItemAmount = 1;

                GameObject fontItemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_GEM_DISPLAY_EFFECT);
                item.FrontEffectList.Add(fontItemPrefab);

                GameObject itemPrefab = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
                item.BackEffectList.Add(itemPrefab);

                multipleItemsList.Add(item);

                IAPManagerController.Instance.BuyGoldenAvatar(0, dayBonus.SoldierAvatarReward);
            }
        }

        // The pre-claim values are kept because the animation runs from the claimed day and the
        // old tier, after InscreaseDay has moved the saved values on.
        int oldDay = CurrentDay;
        int oldVip = CurrentVip;

        PlayerData.Instance.InscreaseDay(1);

        CurrentVip = PlayerData.Instance.PlayerDataFile.DailyCurrentVip;
        CurrentDay = PlayerData.Instance.PlayerDataFile.DailyCurrentDay;

        // Restarts the 24-hour wait from now in UTC; UpdateTime measures the countdown from this
        // stamp.
        PlayerData.Instance.PlayerDataFile.DailyDateDayBeginTimeData = System.DateTime.UtcNow;
        PlayerData.Instance.SavePlayerFileData();

        MenuController.Instance.MenuGUI.RefreshTopGUI();
        MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.RefreshXpInformation();
        MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.RefreshTrophyInformation();

        if (isPopupMultipleReward)
        {

            MenuController.Instance.MenuGUI.DialogPnl.ShowUnlockTreasureMultipleItemsDialog(multipleItemsList, false, spineMaterialPath, spineSkeletonDataAssetPath, () =>
            {
                bonusSlot.ShowGetRewardTicky(() =>
                {
                    AnimationAfterClaimReward(oldDay, oldVip);
                });
            },
            true);
        }
        else
        {
            bonusSlot.ShowGetRewardEffect(() =>
            {
                AnimationAfterClaimReward(oldDay, oldVip);
            });
        }

        // Logs the values after the increase, not the day that was claimed.
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventDailyClaimRewards(
            PlayerData.Instance.PlayerDataFile.DailyCurrentVip,
            PlayerData.Instance.PlayerDataFile.DailyCurrentDay);
    }


    private void RefreshGUI()
    {
        RefreshCurrentVipHighlight();

        RefreshCurrentProcess();
    }


    /// <summary>
    /// Destroys any existing slots, then creates one slot per position of the layout matching the
    /// current tier. Each slot gets its rewards from design data and a state of opened, ready or
    /// waiting. Called from Initialize and again after a tier change in
    /// AnimAfterClaimRewardCoroutine.
    /// </summary>
    private void InitDailyBonusSlots()
    {
        // Old slots are destroyed immediately, so they are gone before the new ones are added.
        while (DailyBonusSlots.Count > 0)
        {
            GameObject slot = DailyBonusSlots[0].gameObject;
            DailyBonusSlots.RemoveAt(0);
            DestroyImmediate(slot);
        }

        DailyBonusSlots.Clear();
        DailyBonusSlots.Capacity = 0;
        DailyDayBonuses.Clear();
        DailyDayBonuses.Capacity = 0;

        int rewardDays = DesignHelper.GetDesignDailyVipLength(CurrentVip);

        // List.Find returns the first layout whose count equals rewardDays, so the loop below
        // makes exactly that many slots.
        DailyBonusVipPositionList vipBonusList = VipBonusPosList.Find((d) =>
        {
            return d.SlotPositionList.Count == rewardDays;
        });

        int size = vipBonusList.SlotPositionList.Count;
        for (int i = 0; i < size; i++)
        {
            Vector3 pos = vipBonusList.SlotPositionList[i];

            DailyBonusSlot slot = Instantiate<DailyBonusSlot>(DailyBonusSlotPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            slot.C_Transform.SetParent(DailyBonusSlotContent, false);
            slot.C_RectTransform.anchoredPosition = pos;

            DailyDayBonus dayData = new DailyDayBonus();
            // Design days are 1-based, hence i + 1. The arrays come back through out, and the gem
            // and treasure counts through ref.
            DesignHelper.GetDesignDailyRewardOnVip(CurrentVip, i + 1, out dayData.XpRewards, out dayData.TrophyRewards, ref dayData.GemRewards, ref dayData.TreasureRewards);
            if (dayData.TreasureRewards > 0)
            {
                // Picks a random unlocked soldier kind that has no golden skin yet. Indices
                // already found golden are remembered so they are not checked twice. Once every
                // unlocked kind has been ruled out, the reward becomes one extra XP book at
                // position 4 instead.
                List<int> goldenFoundIndexList = new List<int>();
                int randIndex = PlayerData.Instance.UnlockSoldierKinds.Count;
                CharacterSoldierKind soldierKind = new CharacterSoldierKind();
                while (soldierKind.SoldierClass == SOLDIER_CLASS.NONE)
                {
                    int tempRand = UnityEngine.Random.Range(0, randIndex);
                    bool isChosenBefore = goldenFoundIndexList.Contains(tempRand);
                    if (!isChosenBefore)
                    {
                        CharacterSoldierKind kind = PlayerData.Instance.UnlockSoldierKinds[tempRand];
                        int findGoldenIndex = PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.FindIndex((k) =>
                        {
                            return k.SoldierRace == kind.SoldierRace && k.SoldierClass == kind.SoldierClass;
                        });
                        if (findGoldenIndex < 0)
                        {

                            soldierKind.SoldierRace = kind.SoldierRace;
                            soldierKind.SoldierClass = kind.SoldierClass;
                            soldierKind.SoldierSkinType = SOLDIER_SKIN_TYPE.GOLDEN;
                        }
                        else
                        {

                            goldenFoundIndexList.Add(tempRand);
                            if (goldenFoundIndexList.Count == PlayerData.Instance.UnlockSoldierKinds.Count)
                            {
                                // The XP array is created with five entries if design gave none,
                                // so index 4 exists.
                                if (dayData.XpRewards == null)
                                {
                                    dayData.XpRewards = new int[5];
                                }
                                dayData.XpRewards[4] += 1;
                                break;
                            }
                        }
                    }
                }
                if (soldierKind.SoldierClass != SOLDIER_CLASS.NONE)
                {
                    dayData.SoldierAvatarReward = soldierKind;
                }
            }

            int state = 0;
            // With CurrentDay 3, slots 0 and 1 are opened (-1), and slots 3 onward are locked (1).
            // Slot 2 is ready (0) if the countdown has run out, or waiting (1) otherwise. At max
            // VIP every slot counts as opened.
            if (i + 1 < CurrentDay || PlayerData.Instance.PlayerDataFile.IsMaxVip)
            {
                state = -1; //opened
            }
            else if (i + 1 == CurrentDay)
            {
                if (DailyCountdownManager.CheckNewDailyBonusAvaible())
                {
                    state = 0; //ready
                }
                else
                {
                    state = 1; //wait
                }
            }
            else
            {
                if (i + 1 > CurrentDay)
                {
                    state = 1; //lock;
                }
            }

            slot.Initialize(this, i);
            slot.AssignData(dayData, state);

            // Only the ready slot gets the orbiting highlight.
            if (state == 0)
            {
                SetChosenEffPos(slot.C_RectTransform);
                PlayChosenDayParticle();
            }

            DailyBonusSlots.Add(slot);
            DailyDayBonuses.Add(dayData);
        }
    }



    /// <summary>
    /// With CurrentVip 2, element 1 restarts from time zero and all others are stopped and cleared.
    /// </summary>
    private void RefreshCurrentVipHighlight()
    {
        for (int i = 0, length = VipDisplayEffects.Length; i < length; i++)
        {
            if (CurrentVip == (i + 1))
            {
                VipDisplayEffects[i].Simulate(0f, true);
            }
            else
            {
                VipDisplayEffects[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }

    /// <summary>
    /// At max VIP no countdown runs and the clock stays at zero.
    /// </summary>
    private void RefreshTime()
    {
        if (!PlayerData.Instance.PlayerDataFile.IsMaxVip)
        {
            _updateTimeCoroutine = StartCoroutine(UpdateTime());
        }
        else
        {
            DailyRewardCountdownTxt.text = "00:00:00";
        }
    }

    /// <summary>
    /// Ticks once per second until a new bonus is available. It then marks the current day's slot
    /// unlocked, moves the highlight onto it, hides the close button and ends.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        var wait = new WaitForSeconds(1f);
        while (true)
        {

            if (DailyCountdownManager.CheckNewDailyBonusAvaible())
            {

                DailyRewardCountdownTxt.text = "00:00:00";

                for (int i = 0, length = DailyBonusSlots.Count; i < length; i++)
                {
                    if (DailyBonusSlots[i].DayIndex + 1 == CurrentDay)
                    {
                        DailyBonusSlots[i].UnlockSlot();
                        SetChosenEffPos(DailyBonusSlots[i].C_RectTransform);
                        PlayChosenDayParticle();
                        DailyCloseBtn.gameObject.SetActive(false);
                        break;
                    }
                }
                break;
            }
            else
            {
                string timeHours = "00";
                string timeMinutes = "00";
                string timeSeconds = "00";

                System.DateTime startTime = PlayerData.Instance.PlayerDataFile.DailyDateDayBeginTimeData;
                System.TimeSpan _24Hour = new System.TimeSpan(24, 0, 0);
                // Remaining time is 24 h minus the time elapsed since the stamp: a stamp at
                // 10:00:00 with now at 15:30:05 gives 18:29:55.
                System.TimeSpan timeRemain = _24Hour.Subtract(System.DateTime.UtcNow.Subtract(startTime));

                // Values below 10 get a leading zero so each field has two digits, e.g. 7 becomes
                // "07".
                timeHours = timeRemain.Hours > 9 ? timeRemain.Hours.ToString() : PineUtil.CreateStrings("0", timeRemain.Hours.ToString());
                timeMinutes = timeRemain.Minutes > 9 ? timeRemain.Minutes.ToString() : PineUtil.CreateStrings("0", timeRemain.Minutes.ToString());
                timeSeconds = timeRemain.Seconds > 9 ? timeRemain.Seconds.ToString() : PineUtil.CreateStrings("0", timeRemain.Seconds.ToString());

                DailyRewardCountdownTxt.text = PineUtil.CreateStrings(timeHours, ":", timeMinutes, ":", timeSeconds);
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Bars below the current tier are full and bars above are empty. The current bar shows claimed
    /// days over slot count: CurrentDay 4 with 7 slots gives 3 / 7, about 0.43.
    /// </summary>
    private void RefreshCurrentProcess()
    {
        for (int i = 0, length = VipProcessCores.Length; i < length; i++)
        {
            int index = i + 1;
            if (index < CurrentVip)
            {
                VipProcessCores[i].SetLocalScaleX(1.0f);
            }
            else if (index > CurrentVip)
            {
                VipProcessCores[i].SetLocalScaleX(0f);
            }
            else if (index == CurrentVip)
            {
                int gainedDay = CurrentDay - 1;
                int TotalDay = DailyDayBonuses.Count;
                float process = ((float)gainedDay) / TotalDay;
                VipProcessCores[i].SetLocalScaleX(process);
            }
        }
    }

    public void AnimationAfterClaimReward(int oldDay, int oldVip)
    {
        // The orbit must stop first, or it would keep resetting ChosenLightEff's position against
        // the tween below.
        StopChosenDayParticleMove();

        StartCoroutine(AnimAfterClaimRewardCoroutine(oldDay, oldVip));
    }

    /// <summary>
    /// After a claim, the highlight flies to the old tier's icon and the old tier's bar grows to
    /// include the claimed day. If that fills the bar, the next tier icon pops and the slots slide
    /// out, are rebuilt for the new tier, and slide back in. Finally the clock fades out, restarts
    /// and fades in, and the close button returns.
    /// </summary>
    private IEnumerator AnimAfterClaimRewardCoroutine(int startDay, int startVip)
    {
        int startVipIndex = startVip - 1;

        Vector3[] vipCorners = new Vector3[4];
        VipImgs[startVipIndex].GetWorldCorners(vipCorners);

        // Corners 0 and 2 are bottom-left and top-right, so their midpoint is the rect's center.
        Vector3 vipPosition = (vipCorners[0] + vipCorners[2]) / 2f;

        float chosenEffAnimTime = 0.75f;
        // X and Y use different easing, so the effect travels along a curve rather than a straight
        // line.
        LeanTween.moveX(ChosenLightEff.gameObject, vipPosition.x, chosenEffAnimTime).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveY(ChosenLightEff.gameObject, vipPosition.y, chosenEffAnimTime).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(chosenEffAnimTime);
        ChosenLightEff.Stop(true);

        // At the last tier the bar and next-tier steps are skipped; only the clock refresh runs.
        if (startVip < DesignHelper.GetDesignMaxVip())
        {

            // startDay is the day just claimed, so it counts as gained: claiming day 7 of 7 gives
            // exactly 1.
            int gainedDay = startDay;
            int TotalDay = DailyDayBonuses.Count;
            float process = ((float)gainedDay) / TotalDay;

            RectTransform vipProcess = VipProcessCores[startVip - 1];
            VipProcessLightEff.Simulate(0f, true);
            Vector3[] vipProcessCorners = new Vector3[4];
            float vipTimeProcess = 0.75f;

            LeanTween.scaleX(vipProcess.gameObject, process, vipTimeProcess).setEase(LeanTweenType.linear).setOnUpdate((value) =>
            {
                vipProcess.GetWorldCorners(vipProcessCorners);
                vipProcessCorners[3].x += value;
                // Copies the right-edge x and the vertical midpoint into corner 1, so the light
                // rides the growing end of the bar.
                vipProcessCorners[1].x = vipProcessCorners[2].x;
                vipProcessCorners[1].y = (vipProcessCorners[0].y + vipProcessCorners[2].y) / 2f;
                VipProcessLightEff.transform.position = vipProcessCorners[1];
            });

            yield return new WaitForSeconds(vipTimeProcess);
            VipProcessLightEff.Stop(true);

            // The exact comparison holds only when startDay equals the slot count, since n / n is
            // exactly 1f.
            if (process == 1f)
            {
                // The 0-based index of the next tier equals the old 1-based tier number.
                int nextVipIndex = startVip;

                RectTransform nextVip = VipImgs[nextVipIndex];

                float nextVipAnimTime = 0.3f;
                float nextVipNextAnimDelay = 0.1f;
                LeanTween.scale(nextVip.gameObject, PineUtil.VECTOR_3_ONE * 1.3f, nextVipAnimTime).setEase(LeanTweenType.easeOutQuad);
                // Scales up to 1.3 over 0.3 s, then back to 1 after a further 0.1 s pause.
                LeanTween.scale(nextVip.gameObject, PineUtil.VECTOR_3_ONE, nextVipAnimTime).setEase(LeanTweenType.easeInQuad).setDelay(nextVipAnimTime + nextVipNextAnimDelay);

                VipDisplayEffects[startVipIndex].Stop(true);
                VipDisplayEffects[nextVipIndex].Simulate(0f, true);

                Vector3[] nextVipCorners = new Vector3[4];
                nextVip.GetWorldCorners(nextVipCorners);
                NextVipFireworkEff.transform.position = (nextVipCorners[0] + nextVipCorners[2]) / 2f;
                NextVipFireworkEff.Simulate(0f, true);

                yield return new WaitForSeconds(nextVipAnimTime + nextVipNextAnimDelay);

                float bonusAnimTime = 0.3f;
                float bonusLocalY = BonusCanvas.transform.localPosition.y;
                // The content drops 100 units while fading out.
                float bonusDesLocalY = bonusLocalY - 100;

                LeanTween.moveLocalY(BonusCanvas.gameObject, bonusDesLocalY, bonusAnimTime).setEase(LeanTweenType.easeInBack);
                LeanTween.value(BonusCanvas.gameObject, 1f, 0f, bonusAnimTime).setEase(LeanTweenType.linear).setOnUpdate((value) =>
                {
                    BonusCanvas.alpha = value;
                });
                yield return new WaitForSeconds(bonusAnimTime);

                // A frame passes before the slots are rebuilt for the new tier read in
                // OnClaimCallback. Another passes before the content is placed at the lowered
                // height to slide back up.
                yield return null;
                BonusCanvas.transform.SetPositionY(bonusLocalY);
                InitDailyBonusSlots();
                yield return null;
                BonusCanvas.transform.SetPositionY(bonusDesLocalY);

                LeanTween.moveLocalY(BonusCanvas.gameObject, bonusLocalY, bonusAnimTime).setEase(LeanTweenType.easeOutBack);

                LeanTween.value(BonusCanvas.gameObject, 0f, 1f, bonusAnimTime).setEase(LeanTweenType.linear).setOnUpdate((value) =>
                {
                    BonusCanvas.alpha = value;
                });
            }
        }

        yield return null;

        float clockAnimTime = 0.25f;
        Color clockColor = DailyRewardCountdownTxt.color;
        // The clock fades out before RefreshTime restarts the countdown from the new stamp, then
        // fades back to its saved color.
        LeanTween.textColor(DailyRewardCountdownTxt.rectTransform, PineUtil.COLOR_ZERO_ALPHA, clockAnimTime).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(clockAnimTime);
        RefreshTime();
        LeanTween.textColor(DailyRewardCountdownTxt.rectTransform, clockColor, clockAnimTime).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(clockAnimTime);
        DailyCloseBtn.interactable = true;
        DailyCloseBtn.gameObject.SetActive(true);
    }

    private void SetChosenEffPos(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        // Midpoint of the bottom-left and top-right corners gives the rect's world center.
        Vector3 centerPos = (corners[0] + corners[2]) / 2f;
        ChosenLightEff.transform.position = centerPos;
    }


    /// <summary>
    /// Restarts the orbit. A new coroutine is started only while this object is itself active,
    /// since Unity cannot run coroutines on an inactive object.
    /// </summary>
    private void PlayChosenDayParticle()
    {
        if (_ChosenEffectCoroutine != null)
        {
            StopCoroutine(_ChosenEffectCoroutine);
            _ChosenEffectCoroutine = null;
        }
        if (gameObject.activeSelf)
        {
            _ChosenEffectCoroutine = StartCoroutine(PlayChosenDayParticleCoroutine());
        }
    }

    /// <summary>
    /// After one frame, restarts the effect and circles it around its current local position with
    /// radius 150.
    /// </summary>
    private IEnumerator PlayChosenDayParticleCoroutine()
    {
        yield return null;
        ChosenLightEff.Simulate(0f, true);
        RectTransform rectTransform = ChosenLightEff.GetComponent<RectTransform>();
        Vector3 center = rectTransform.localPosition;

        float radius = 150f;
        float speed = 4f;
        float degree = 0;
        while (true)
        {
            yield return null;
            // The angle grows by 4 per second and is used as radians by Mathf.Cos and Mathf.Sin,
            // so one lap takes about 2π / 4 ≈ 1.57 s.
            degree = (degree + speed * Time.deltaTime) % 360f;
            float x = Mathf.Cos(degree) * radius + center.x;
            float y = Mathf.Sin(degree) * radius + center.y;
            rectTransform.localPosition = new Vector3(x, y);
        }
    }

    private void StopChosenDayParticleMove()
    {
        if (_ChosenEffectCoroutine != null)
        {
            StopCoroutine(_ChosenEffectCoroutine);
            _ChosenEffectCoroutine = null;
        }
    }

    /// <summary>
    /// Starts the top and background effects after the given delay.
    /// </summary>
    private IEnumerator DelayPlayParticles(float time)
    {
        yield return new WaitForSeconds(time);
        DailyBonusParticle.Simulate(0f, true);

        BackgroundColumnLightEff.Simulate(0f, true);
        BackgroundColumnLightLargeEff.Simulate(0f, true);
    }

    /// <summary>
    /// Stops the background effects after the given delay; HideDialog uses 0.1 s.
    /// </summary>
    private IEnumerator DelayStopParticles(float time)
    {
        yield return new WaitForSeconds(time);
        BackgroundColumnLightEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        BackgroundColumnLightLargeEff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        DailyBonusParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}


/// <summary>
/// One serialized slot layout; the count of its anchored positions is the number of reward days it
/// fits.
/// </summary>
[System.Serializable]
public class DailyBonusVipPositionList
{
    public List<Vector3> SlotPositionList;
}


/// <summary>
/// Rewards for one day. Positions in the two arrays are the ordinals of the tome book enums.
/// </summary>
public class DailyDayBonus
{
    public int[] XpRewards;
    public int[] TrophyRewards;
    public int GemRewards;
    public int TreasureRewards;
    public CharacterSoldierKind SoldierAvatarReward;

    public DailyDayBonus(int[] xpRewards, int[] trophyRewads, int gemReward, int treasureReward)
    {
        XpRewards = xpRewards;
        TrophyRewards = trophyRewads;
        GemRewards = gemReward;
        TreasureRewards = treasureReward;

        // Starts with no avatar, so OnClaimCallback grants none unless one is assigned.
        SoldierAvatarReward = new CharacterSoldierKind(SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
    }

    /// <summary>
    /// Leaves all fields at their defaults; InitDailyBonusSlots fills them through out and ref.
    /// </summary>
    public DailyDayBonus()
    {

    }
}
