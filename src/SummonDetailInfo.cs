/*
 * Popup that lists a minion's stats for levels 1 to 3, anchored above an info button. AssignData
 * reads the three levels' design data and shows a single value when they match, or the observer's
 * rich-text combination when they differ. Show and Hide slide and fade StatePnl around the stored
 * anchor position and toggle whether the touch area takes raycasts, and touching that area hides
 * the popup. Initialize must run first, because it stores the observer and caches the CanvasGroup
 * and touch image that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonDetailInfo : PineGameObject
{
    [Header("States properties")]
    public Text NameTitleTxt;
	public Text MoveSpeedTxt;
    public Text HitPointsTxt;
	public Text DamageTxt;
    public Text AtkSpeedTxt;

    [Header("Panel properties")]
    public RectTransform StatePnl;

    private Image _TouchAreaImg;
    private CanvasGroup _StatePnlCanvasGroup;
    private Vector3 _StatePnlOriginPos;

    public CharacterDetailDialogController Observer { get; private set; }

    public void Initialize(CharacterDetailDialogController observer)
    {
        Observer = observer;

        _StatePnlCanvasGroup = StatePnl.GetComponent<CanvasGroup>();

        _TouchAreaImg = GetComponent<Image>();
        // The touch area ignores touches until a Show enables it.
        _TouchAreaImg.raycastTarget = false;

        SetPositionToInfoBtn(observer.DetailInfoBtn);
    }

    public void AssignData(SOLDIER_RACE minionRace, SOLDIER_CLASS minionClass, RectTransform infoButton)
    {
        var level1SoldierData = DesignHelper.GetDesignSoldierData(minionRace, minionClass, 1);
        var level2SoldierData = DesignHelper.GetDesignSoldierData(minionRace, minionClass, 2);
        var level3SoldierData = DesignHelper.GetDesignSoldierData(minionRace, minionClass, 3);

        // Name title
        NameTitleTxt.text = DesignHelper.GetDesignLanguageSoldierName(level1SoldierData.SoldierNameTxtID);

        // Move Speed
        string s_speed1 = Observer.HelpGetSpeedInfo(level1SoldierData), s_speed2 = Observer.HelpGetSpeedInfo(level2SoldierData), s_speed3 = Observer.HelpGetSpeedInfo(level3SoldierData);
        // Formatted strings are compared, so levels whose speeds format the same are shown once.
        if (s_speed1.Equals(s_speed2) && s_speed1.Equals(s_speed3))
        {
            MoveSpeedTxt.text = Observer.HelpGetSpeedInfo(level1SoldierData);
        }
        else
        {
            MoveSpeedTxt.text = Observer.HelpGetRichTextFormatStates(s_speed1, s_speed2, s_speed3);
        }

        // Hp
        if (level1SoldierData.Hp == level2SoldierData.Hp && level1SoldierData.Hp == level3SoldierData.Hp)
        {
            HitPointsTxt.text = level1SoldierData.Hp.ToString();
        }
        else
        {
            HitPointsTxt.text = Observer.HelpGetRichTextFormatStates(level1SoldierData.Hp.ToString(), level2SoldierData.Hp.ToString(), level3SoldierData.Hp.ToString());
        }

        // Max Damage
        if (level1SoldierData.MaxDamage == level2SoldierData.MaxDamage && level1SoldierData.MaxDamage == level3SoldierData.MaxDamage)
        {
            DamageTxt.text = level1SoldierData.MaxDamage.ToString();
        }
        else
        {
            DamageTxt.text = Observer.HelpGetRichTextFormatStates(level1SoldierData.MaxDamage.ToString(), level2SoldierData.MaxDamage.ToString(), level3SoldierData.MaxDamage.ToString());
        }

        // Attack Speed
        if (level1SoldierData.Attack_Speed == level2SoldierData.Attack_Speed && level1SoldierData.Attack_Speed == level3SoldierData.Attack_Speed)
        {
            float tempTime = 0;
            // Attack time is Attack_Speed plus AttackFrames, cut to two decimals by the int cast
            // rather than rounded. For example, 0.8 + 0.456 = 1.256, which becomes 125 and then
            // 1.25, shown as "1.25 s".
            tempTime = ((int)((level1SoldierData.Attack_Speed + level1SoldierData.AttackFrames) * 100)) / 100f;
            AtkSpeedTxt.text = PineUtil.CreateStrings(tempTime.ToString(), " s");
        }
        else
        {
            float tempTime = 0;
            tempTime = ((int)((level1SoldierData.Attack_Speed + level1SoldierData.AttackFrames) * 100)) / 100f;
            string s_atkspeed1 = PineUtil.CreateStrings(tempTime.ToString(), " s");
            tempTime = ((int)((level2SoldierData.Attack_Speed + level2SoldierData.AttackFrames) * 100)) / 100f;
            string s_atkspeed2 = PineUtil.CreateStrings(tempTime.ToString(), " s");
            tempTime = ((int)((level3SoldierData.Attack_Speed + level3SoldierData.AttackFrames) * 100)) / 100f;
            string s_atkspeed3 = PineUtil.CreateStrings(tempTime.ToString(), " s");
            AtkSpeedTxt.text = Observer.HelpGetRichTextFormatStates(s_atkspeed1.ToString(), s_atkspeed2.ToString(), s_atkspeed3.ToString());
        }

        // Props
        SetPositionToInfoBtn(infoButton);
    }

    public void Show(System.Action callback = null, bool isAnim = true)
    {
        if (isAnim)
        {
            float fadeDuration = 0.5f;

            Vector3 startPos = _StatePnlOriginPos;
            // The panel starts 100 units below its anchor and springs up with easeOutBack over
            // 0.52 s while alpha goes from 0 to 1 over 0.5 s. Touches are enabled and the callback
            // runs when the move finishes.
            startPos.y += -100;
            StatePnl.SetPositionY(startPos.y);
            LeanTween.moveY(StatePnl.gameObject, _StatePnlOriginPos.y, fadeDuration + 0.02f)
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(() =>
            {
                _TouchAreaImg.raycastTarget = true;
                if (callback != null)
                    callback();
            });

            LeanTween.value(StatePnl.gameObject, 0, 1, fadeDuration)
                .setEase(LeanTweenType.easeOutBack)
                .setOnUpdate((float value) =>
                {
                    _StatePnlCanvasGroup.alpha = value;
                });
        }
        else
        {
            // cancel if is tweening
            if (LeanTween.isTweening(StatePnl.gameObject))
            {
                // Running tweens are cancelled first so that a fade still in progress cannot
                // overwrite the alpha set here.
                LeanTween.cancel(StatePnl.gameObject);
            }

            _TouchAreaImg.raycastTarget = true;
            _StatePnlCanvasGroup.alpha = 1;

            if (callback != null)
                callback();
        }
    }

    public void Show(RectTransform infoBtn, System.Action callback = null, bool isAnim = true)
    {
        SetPositionToInfoBtn(infoBtn);
        Show(callback, isAnim);
    }

    public void Hide(System.Action callback = null, bool isAnim = true)
    {
        // Touches are disabled at once, before any animation, so the area cannot trigger Hide
        // again mid-fade.
        _TouchAreaImg.raycastTarget = false;
        if (isAnim)
        {
            float fadeDuration = 0.4f;

            Vector3 endPos = _StatePnlOriginPos;
            endPos.y += 100;
            // The panel moves from the anchor up 100 units with easeInBack over 0.42 s while alpha
            // goes from 1 to 0 over 0.4 s. It is left displaced, and the next animated Show puts
            // it back by starting below the anchor.
            StatePnl.SetPositionY(_StatePnlOriginPos.y);
            LeanTween.moveY(StatePnl.gameObject, endPos.y, fadeDuration + 0.02f)
            .setEase(LeanTweenType.easeInBack)
            .setOnComplete(() =>
            {
                if (callback != null)
                    callback();
            });

            LeanTween.value(StatePnl.gameObject, 1, 0, fadeDuration)
                .setEase(LeanTweenType.easeInBack)
                .setOnUpdate((float value) =>
                {
                    _StatePnlCanvasGroup.alpha = value;
                });

        }
        else
        {
            // cancel if is tweening
            if (LeanTween.isTweening(StatePnl.gameObject))
            {
                LeanTween.cancel(StatePnl.gameObject);
            }

            _StatePnlCanvasGroup.alpha = 0;

            if (callback != null)
                callback();
        }
    }

    public void OnTouchArea()
    {
        Hide();
    }

    private void SetPositionToInfoBtn(RectTransform btnInfo)
    {
        // Set position
        Vector3[] temp = new Vector3[4];
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in world space.
        // Averaging corners 1 and 2 therefore gives the midpoint of the button's top edge.
        btnInfo.GetWorldCorners(temp);

        // Position above infoBtn
        Vector3 pos = (temp[1] + temp[2]) / 2;

        // Stored as the origin that Show and Hide tween around.
        _StatePnlOriginPos = pos;
        StatePnl.position = pos;
    }
}
