/// <summary>
/// View of one soldier card, either in the scroll view or in a bottom slot, as flagged by
/// IsOnScrollView and its two indices. AssignData fills identity and text from soldier data. The
/// drag, drop and touch handlers call the fade, highlight and animation methods, all timed from
/// EquipAnimTime. A new-card particle effect can be spawned over the avatar and orbited by a
/// coroutine until a highlight, a touch or the info button stops it.
/// </summary>
public class EquippmentSlotGUI : PineGameObject
    {
        public float EquipAnimTime { get; private set; }

        // need to assign when initialize
        public SOLDIER_RACE RaceID { get; private set; }
        public SOLDIER_CLASS ClassID { get; private set; }
        public SOLDIER_SKIN_TYPE SkinID { get; private set; }

        public int StarNumber  { get; private set; }
        public string SoldierName { get; private set; }
        public int CostNumber { get; private set; }

        public UnityEngine.CanvasGroup CanvasGroupSlot { get; private set; }

        [UnityEngine.Header("Equipment Slot GUI")]
        public UnityEngine.UI.Text SoldierNameTxt;
        public UnityEngine.UI.Text TroopNameTxt;
        public UnityEngine.UI.Text NumberEnergyTxt;

        public UnityEngine.UI.Image FixAvatarImg;
        public UnityEngine.UI.Image AvatarImg;
        public UnityEngine.UI.Image NewLabelImg;
        public UnityEngine.UI.Image ChosenImg;

        [UnityEngine.Header("Equipment Slot Flags")]
        public bool IsEquippment;
        public bool IsOnScrollView;
        public int ScrollViewSlotIndex;
        public int BottomSlotIndex;

        [UnityEngine.Header("Avatar Index")]
        public int AvatarIndex;

        [UnityEngine.Header("New Unit Chosen Light particle")]
        public UnityEngine.ParticleSystem NewCardUnitPrefab;
        private UnityEngine.ParticleSystem 	_NewCardEffect;
        private UnityEngine.Coroutine _NewCardEffectAnimCoroutine;

        protected override void Awake ()
        {
            base.Awake();
            CanvasGroupSlot = GetComponent<UnityEngine.CanvasGroup>();
            C_RectTransform = GetComponent<UnityEngine.RectTransform>();
            // Fade and equip tweens take 0.2 s; swap and highlight tweens use half of that, 0.1 s.
            EquipAnimTime = 0.2f;
        }

        /// <summary>
        /// SkinID is left as it was, and only ChangeSkin sets it. The sprite loaded here uses the
        /// normal skin.
        /// </summary>
        public void AssignData(Ser_Soldier soldierData)
        {
            RaceID				= (SOLDIER_RACE)soldierData.Race;
            ClassID				= (SOLDIER_CLASS)soldierData.JobClass;
            StarNumber			= soldierData.StarLevel;
            CostNumber				= soldierData.Cost;
            SoldierName 		= DesignHelper.GetDesignLanguageSoldierName(soldierData.SoldierNameTxtID);

            if( SoldierNameTxt != null)
                SoldierNameTxt.text         = DesignHelper.GetDesignLanguageSoldierName(soldierData.SoldierNameTxtID);
            if( TroopNameTxt != null)
                TroopNameTxt.text           = DesignHelper.GetRaceNameText(RaceID);

            if( NumberEnergyTxt!= null)
                NumberEnergyTxt.text        = soldierData.Cost.ToString();

            if(AvatarImg!= null)
                AvatarImg.sprite              = MenuController.Instance.Resource_GC.GetSlotSprite(this.RaceID, this.ClassID, false, false, SOLDIER_SKIN_TYPE.NORMAL);
            // FixAvatarImg copies whatever sprite AvatarImg just received.
            if( FixAvatarImg != null)
                FixAvatarImg.sprite           = AvatarImg.sprite;
        }

		#region CheckRelateButton
        public void OnBtnInfoPressed()
        {
            // In the tutorial the info button works only in steps 0 and 1, and pressing it
            // completes the current step.
            if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && !TutorialMenuController.Instance.IsInStep1() && !TutorialMenuController.Instance.IsInStep0())
                return;

			AudioController.Instance.PlayButtonSound();

            CharacterSoldierKind kind = new CharacterSoldierKind(RaceID, ClassID);
            MenuController.Instance.MenuGUI.DialogPnl.ShowCharacterDetailInfoDialog(kind, true);

            if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                TutorialMenuController.Instance.CompleteTutStep(true);

            // Opening the info also ends the new-card effect.
            StopNewCardEffect();

        }
		#endregion


		public void SetActiveDisplay(bool isActive)
		{
			if(isActive)
			{
				// Showing resets the avatar to opaque white and the group alpha to 0, so
				// FadeInSlot always runs a full fade from 0 to 1.
				gameObject.SetActive(true);
                AvatarImg.color = UnityEngine.Color.white;
                CanvasGroupSlot.alpha = 0.0f;
				FadeInSlot();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Tweens the group alpha from its current value, so a call during a fade carries on from
		/// there. The callback runs once the tween completes.
		/// </summary>
		public void FadeOutSlot(float desAlpha = 0.0f, System.Action callback = null)
		{
			LeanTween.value(gameObject, CanvasGroupSlot.alpha, desAlpha, EquipAnimTime).setEase(LeanTweenType.linear)
				.setOnUpdate((float value)=>
					{ 
						CanvasGroupSlot.alpha = value;
					}).setOnComplete(()=>
					{
						if(callback != null)
							callback();
					});
		}

		/// <summary>
		/// Same as FadeOutSlot but toward full opacity by default. DragHandeler calls it with no
		/// arguments to bring a scroll-view card back up from 0.25.
		/// </summary>
		public void FadeInSlot(float desAlpha = 1.0f, System.Action callback = null)
		{
			LeanTween.value(gameObject, CanvasGroupSlot.alpha, desAlpha, EquipAnimTime).setEase(LeanTweenType.linear)
				.setOnUpdate((float value)=>
					{ 
						CanvasGroupSlot.alpha = value;
					}).setOnComplete(()=>
					{
						if(callback != null)
							callback();
					});
		}

		/// <summary>
		/// Flies the avatar from avatarPosition back to its home spot. It is lifted to the root
		/// with its world position kept, and the target is the avatar's own position for a
		/// scroll-view card or the slot's position otherwise. On completion it is reparented, and
		/// AvatarIndex restores its sibling order and with it the draw order among siblings.
		/// </summary>
		public void PlayEquipFromScrollViewAnim(UnityEngine.Vector3 avatarPosition)
		{
			UnityEngine.Transform avatarTransform	= AvatarImg.transform;
			UnityEngine.Transform parent			= avatarTransform.parent;
			UnityEngine.Vector3	oriPos				= avatarTransform.position;
			if(!IsOnScrollView)
				oriPos = base.C_Transform.position;
			avatarTransform.SetParent(base.transform.root, true);
			AvatarImg.color				= UnityEngine.Color.white;
			avatarTransform.position	= avatarPosition;
            LeanTween.move(AvatarImg.gameObject, oriPos, EquipAnimTime).setEase(LeanTweenType.linear).
				setOnComplete( ()=>
					{
						avatarTransform.SetParent(parent, true);
						avatarTransform.position	= oriPos;
						AvatarImg.rectTransform.SetSiblingIndex(AvatarIndex);
					});
		}

		public void PlaySwapAnimation(UnityEngine.Vector3 localPos)
		{
			// Moves the whole card to localPos in half the equip time, 0.1 s.
			LeanTween.moveLocal(gameObject, localPos, EquipAnimTime/2.0f).setEase(LeanTweenType.linear);
		}

		public void HighLight(bool isHighLight, bool isAnim = true)
		{
			UnityEngine.Color fromVal = UnityEngine.Color.white;
			UnityEngine.Color toVal = UnityEngine.Color.white;

			// Color.white * 0 is fully transparent, so highlighting fades the frame in from
			// nothing to white. Un-highlighting starts from opaque white, fades to clear and also
			// stops the new-card effect.
			if(isHighLight)
			{
				ChosenImg.color = UnityEngine.Color.white * 0.0f;
                fromVal     = UnityEngine.Color.clear;
				toVal		= UnityEngine.Color.white;
			}
			else // fade out
			{
				ChosenImg.color = UnityEngine.Color.white;
				fromVal		= UnityEngine.Color.white;
				toVal		= UnityEngine.Color.clear;
                StopNewCardEffect();
			}

			// With isAnim false the final color is applied at once.
			if(isAnim)
				LeanTween.color(ChosenImg.rectTransform, toVal, EquipAnimTime/2.0f).setEase(LeanTweenType.linear);
			else
				ChosenImg.color = toVal;
		}

		public void SetHightLight(bool isHightLight)
		{
			// Instant version used on pointer down and up. Turning it on stops the new-card
			// effect; turning it off makes the frame transparent.
			if(isHightLight)
			{
                ChosenImg.color = UnityEngine.Color.white;
                StopNewCardEffect();
			}
			else // fade out
			{
                ChosenImg.color = UnityEngine.Color.white * 0.0f;
			}
		}

		public void SetNewLabel(bool isActive)
		{
			NewLabelImg.gameObject.SetActive(isActive);
		}

        public void ChangeSkin(SOLDIER_SKIN_TYPE skinType)
        {
            SkinID = skinType;
            UnityEngine.Sprite skinSprite = MenuController.Instance.Resource_GC.GetSlotSprite(RaceID, ClassID, false, false, skinType);
            if(FixAvatarImg != null)
                FixAvatarImg.sprite = skinSprite;
            AvatarImg.sprite = skinSprite;
        }

        public void ShowNewCardEffect()
        {
            // instantiate effects
            if(_NewCardEffect == null)
            {
                // Created once and reused until StopNewCardEffect destroys it. It is parented
                // under the card without keeping its world position, then placed at the avatar's
                // local position.
                _NewCardEffect = Instantiate(NewCardUnitPrefab) as UnityEngine.ParticleSystem;
                UnityEngine.RectTransform effectRect = _NewCardEffect.GetComponent<UnityEngine.RectTransform>();
                effectRect.SetParent(this.C_Transform, false);
                effectRect.localPosition = AvatarImg.rectTransform.localPosition;
            }

            // Simulate(0, true) resets the system and its children to time zero, so Play starts
            // the effect afresh. The orbit coroutine is started only if none is running.
            _NewCardEffect.Simulate(0, true);
            _NewCardEffect.Play(true);
            if(_NewCardEffectAnimCoroutine == null)
            _NewCardEffectAnimCoroutine = StartCoroutine(NewCardEffectAnimationCoroutine());
        }

        /// <summary>
        /// Does nothing when no effect exists. The coroutine is stopped first because it moves the
        /// effect's transform every frame. The object is destroyed after 1 s while the field is
        /// cleared at once, so a later ShowNewCardEffect builds a new instance.
        /// </summary>
        public void StopNewCardEffect()
        {
            if(_NewCardEffect != null)
            {
                if(_NewCardEffectAnimCoroutine != null)
                {
                    StopCoroutine(_NewCardEffectAnimCoroutine);
                    _NewCardEffectAnimCoroutine = null;
                }

                _NewCardEffect.Stop(true);
                Destroy(_NewCardEffect.gameObject, 1.0f);

                _NewCardEffect = null;
            }
        }

        private System.Collections.IEnumerator NewCardEffectAnimationCoroutine()
        {
            // Orbits the effect at radius 100 around the local position it had when the coroutine
            // started. The angle grows by 5 per second and goes straight into Mathf.Cos and Sin,
            // which take radians. After 0.1 s the angle is 0.5 and the effect sits about (87.8,
            // 47.9) from the centre. It loops until StopCoroutine.
            UnityEngine.RectTransform effectTransform = _NewCardEffect.GetComponent<UnityEngine.RectTransform>();

            UnityEngine.Vector3 center = effectTransform.localPosition;
            float degree    = 0.0f;
            float speed     = 5.0f;
            float radius    = 100.0f;

            while(true)
            {
                yield return null;

                degree = (degree + speed * UnityEngine.Time.deltaTime) % 360.0f;
                float x =  UnityEngine.Mathf.Cos(degree) * radius + center.x;
                float y =  UnityEngine.Mathf.Sin(degree) * radius + center.y;
                effectTransform.localPosition = new UnityEngine.Vector3(x, y, 0.0f);
            }
        }
    }
