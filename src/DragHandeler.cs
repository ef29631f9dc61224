/// <summary>
/// Drag behaviour for an equipment card, used both for cards in the scroll view and for bottom
/// slots. OnBeginDrag records the card's start position and parent, lifts it to the root and
/// publishes it in the static ItemBeingDragged so DroppedSlot.OnDrop can read it. OnDrag follows
/// the pointer, swaps bottom slots on contact and keeps at most one target slot highlighted through
/// HighLightSlot. OnEndDrag clears the shared state, hides the name label and tweens the card back
/// to where it started.
/// </summary>
public class DragHandeler : PineGameObject, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {
        public EquippmentSlotGUI EquippmentSlot;

        /// <summary>
        /// Static flag reset to false at the start of each drag. OnEndDrag only animates a bottom
        /// card back while it is still false.
        /// </summary>
        public static bool HasDropped;
        public UnityEngine.Vector3 _StartPosition { get; private set; }
        public UnityEngine.Vector3 _LocalStartPosition { get; private set; }
        public UnityEngine.Transform _StartParent { get; private set; }

        /// <summary>
        /// Shared with DroppedSlot. It is non-null only between OnBeginDrag and OnEndDrag of a drag
        /// that got past the tutorial gate.
        /// </summary>
        public static EquippmentSlotGUI ItemBeingDragged;
        /// <summary>
        /// The one slot currently highlighted as a drop target during this drag, or null. It is
        /// kept so the old highlight can be turned off when the pointer moves to another slot or
        /// away.
        /// </summary>
        private EquippmentSlotGUI HighLightSlot;

        public UnityEngine.Vector3 GetStarPosition()
        {
            return _StartPosition;
        }

        protected override void Awake ()
        {
            base.Awake();
        }

        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // In the tutorial only scroll-view cards can be dragged, and only during step 3.
            // Returning here leaves the card under its old parent, which OnEndDrag uses to skip
            // its restore logic.
            if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            {
                if(!TutorialMenuController.Instance.IsInStep3() || !EquippmentSlot.IsOnScrollView)
                    return;
            }
            _StartPosition      = this.C_Transform.position;
            _LocalStartPosition = this.C_Transform.localPosition;
            _StartParent        = this.C_Transform.parent;
            ItemBeingDragged 	= EquippmentSlot;

            // Turning off raycast blocking lets pointer raycasts pass through the dragged card to
            // the slot beneath, so that slot's IDropHandler gets OnDrop. Reparenting to the root
            // takes the card out of its layout parent, and OnEndDrag checks for the root parent to
            // know a drag really started.
            GetComponent<UnityEngine.CanvasGroup>().blocksRaycasts      = false;
            this.C_Transform.parent = this.C_Transform.root;

            // A scroll-view card fades to alpha 0.25 and loses its highlight and new label, and
            // the tutorial prompt is hidden. A bottom card only loses its highlight.
            if(EquippmentSlot.IsOnScrollView)
            {
                EquippmentSlot.FadeOutSlot(0.25f);
                EquippmentSlot.SetHightLight(false);
                EquippmentSlot.SetNewLabel(false);

                if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                    TutorialMenuController.Instance.HideTutorial();
            }
            else
            {
                EquippmentSlot.SetHightLight(false);
            }

            HasDropped  = false;
            HighLightSlot = null;

            DragCardInfoTxtController.Instance.Display(EquippmentSlot.SoldierName);
            // The name label sits above the card by the avatar image's height, e.g. 80 units up
            // for an avatar with sizeDelta.y 80.
            UnityEngine.Vector3 infoPosition = this.C_Transform.position + UnityEngine.Vector3.up * EquippmentSlot.AvatarImg.rectTransform.sizeDelta.y;
            DragCardInfoTxtController.Instance.SetPosition(infoPosition);

            // The soft mask is disabled for the whole drag and re-enabled in OnEndDrag. A card
            // without the component skips both steps.
            UnityEngine.UI.Extensions.SoftMaskScript script = GetComponent<UnityEngine.UI.Extensions.SoftMaskScript>();
            if(script != null)
                script.enabled = false;
        }

        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Same tutorial gate as OnBeginDrag, so a blocked drag never moves the card.
            if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            {
                if(!TutorialMenuController.Instance.IsInStep3() || !EquippmentSlot.IsOnScrollView)
                        return;
            }
            transform.position = eventData.position;

            if(EquippmentSlot.IsOnScrollView == false)// Sort In Bottom Slot
            {
                CardTabGUIController tabCard = MenuController.Instance.MenuGUI.GetTabCardEquipment();
                EquippmentSlotGUI[] equipSlot 			= tabCard.EquippmentSlots;
                for(int i = 0 ; i < equipSlot.Length ; ++i)
                {
                    // The dragged card's own index is skipped. The first other bottom slot whose
                    // full rectangle (centre ± half of sizeDelta) contains the pointer is swapped
                    // with it, and the loop stops there. E.g. a slot at x 300 with width 100
                    // catches x 250 to 350.
                    if(equipSlot[i].BottomSlotIndex != EquippmentSlot.BottomSlotIndex)
                    {
                        UnityEngine.Vector3 equipPos				= equipSlot[i].C_Transform.position;
                        UnityEngine.Vector3 equipSize			    = equipSlot[i].C_RectTransform.sizeDelta;
                        if(eventData.position.x >= equipPos.x - equipSize.x/2.0f && 
                           eventData.position.x <= equipPos.x + equipSize.x/2.0f && 
                           eventData.position.y >= equipPos.y - equipSize.y/2.0f
                           && eventData.position.y <= equipPos.y + equipSize.y/2.0f)
                        {
                            tabCard.SwapSlot(EquippmentSlot.BottomSlotIndex, equipSlot[i].BottomSlotIndex);
                            break;
                        }
                    }
                }

                System.Collections.Generic.List<EquippmentSlotGUI> slotList 			= tabCard.ScrollViewSlots;
                bool hasHighlight = false;

                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 1
                // gives the top edge of the bottom panel. Scroll-view slots are only hit-tested
                // while the pointer is above that edge.
                UnityEngine.Vector3[] bottomCornerPnl =  new UnityEngine.Vector3[4];
                tabCard.BottomEquipmentCardPnl.GetWorldCorners(bottomCornerPnl);

                if(eventData.position.y > bottomCornerPnl[1].y)
                {
                    UnityEngine.Vector3[] corners =  new UnityEngine.Vector3[4];
                    for(int i = 0 ; i < slotList.Count ; ++i)
                    {
                        slotList[i].C_RectTransform.GetWorldCorners(corners);

                        // corners[0] and corners[2] are the slot's bottom-left and top-right, and
                        // both bounds are inclusive.
                        if(eventData.position.x >= corners[0].x && 
                            eventData.position.x <= corners[2].x && 
                            eventData.position.y >= corners[0].y
                            && eventData.position.y <= corners[2].y)
                        {
                            hasHighlight = true;

                            // When the pointer has moved onto a different slot, the old highlight
                            // fades out first. Over the same slot neither branch acts, so the
                            // highlight tween is not restarted every frame.
                            if(HighLightSlot != null && HighLightSlot.ScrollViewSlotIndex != slotList[i].ScrollViewSlotIndex)
                            {
                                HighLightSlot.HighLight(false);
                                HighLightSlot = null;
                            }

                            if(HighLightSlot == null || (HighLightSlot != null && HighLightSlot.ScrollViewSlotIndex != slotList[i].ScrollViewSlotIndex) )
                            {
                                slotList[i].HighLight(true);
                                HighLightSlot = slotList[i];
                            }
                            break;
                        }
                    }
                }
                // Pointer over no slot, or below the panel edge: any remaining highlight is
                // dropped.
                if(!hasHighlight && HighLightSlot != null)
                {
                    HighLightSlot.HighLight(false);
                    HighLightSlot = null;
                }
            }
            else // Sort out in scroll view
            {
                CardTabGUIController tabCard = MenuController.Instance.MenuGUI.GetTabCardEquipment();
                EquippmentSlotGUI[] equipSlot 			= tabCard.EquippmentSlots;
                bool hasHighlight = false;
                for(int i = 0 ; i < equipSlot.Length ; ++i)
                {
                    if(equipSlot[i].BottomSlotIndex != EquippmentSlot.BottomSlotIndex)
                    {
                        UnityEngine.Vector3 equipPos			= equipSlot[i].C_Transform.position;
                        UnityEngine.Vector3 equipSize			= equipSlot[i].C_RectTransform.sizeDelta;

                        // For bottom slots the hit box is centre ± a third of the size, i.e. two
                        // thirds of the slot. A slot at x 300 with width 90 reacts from x 270 to
                        // 330.
                        if(eventData.position.x >= equipPos.x - equipSize.x/3.0f && 
                            eventData.position.x <= equipPos.x + equipSize.x/3.0f && 
                            eventData.position.y >= equipPos.y - equipSize.y/3.0f
                            && eventData.position.y <= equipPos.y + equipSize.y/3.0f)
                        {
                            hasHighlight = true;

                            if(HighLightSlot != null && HighLightSlot.BottomSlotIndex != equipSlot[i].BottomSlotIndex)
                            {
                                HighLightSlot.HighLight(false);
                                HighLightSlot = null;
                            }
                            if(HighLightSlot == null || (HighLightSlot != null && HighLightSlot.BottomSlotIndex != equipSlot[i].BottomSlotIndex) )
                            {
                                equipSlot[i].HighLight(true);
                                HighLightSlot = equipSlot[i];
                            }
                            break;
                        }
                    }
                }
                if(!hasHighlight && HighLightSlot != null)
                {
                    HighLightSlot.HighLight(false);
                    HighLightSlot = null;
                }
            }


            // Keeps the name label following the card after this frame's move.
            UnityEngine.Vector3 infoPosition = this.C_Transform.position + UnityEngine.Vector3.up * EquippmentSlot.AvatarImg.rectTransform.sizeDelta.y;
            DragCardInfoTxtController.Instance.SetPosition(infoPosition);
        }

        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Cleared, and raycasts restored, at every end of drag, even one stopped by the
            // tutorial gate.
            ItemBeingDragged = null;
            GetComponent<UnityEngine.CanvasGroup>().blocksRaycasts      = true;

            // The parent is the root only if OnBeginDrag got past its tutorial gate, so a blocked
            // drag skips the return animation.
            if(this.C_Transform.parent == this.C_Transform.root)
            {
                if(EquippmentSlot.IsOnScrollView)
                {
                    if(HighLightSlot != null)
                    {
                        HighLightSlot.HighLight(false);
                        HighLightSlot = null;
                    }

                    EquippmentSlot.FadeInSlot();
                    // The card tweens in world space back to its start over EquipAnimTime. It is
                    // then reparented and its local position restored, so the layout parent holds
                    // it exactly where it was.
                    LeanTween.move(this.C_Transform.gameObject, _StartPosition, EquippmentSlot.EquipAnimTime)
                        .setEase(LeanTweenType.linear).setOnComplete(()=>
                        {
                            this.C_Transform.position      = _StartPosition;
                            this.C_Transform.SetParent(_StartParent, true);
                            this.C_Transform.localPosition = _LocalStartPosition;
                        });

                    // Brings back the tutorial prompt that OnBeginDrag hid.
                    if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                        TutorialMenuController.Instance.DisplayTutorial();
                }
                else
                {
                    if(HighLightSlot != null)
                    {
                        HighLightSlot.HighLight(false);
                        HighLightSlot = null;
                    }

                    // For a bottom card the parent is restored first and the move runs in local
                    // space toward the recorded local start.
                    if(!HasDropped)
                    {
                        this.C_Transform.SetParent(_StartParent, true);
                        LeanTween.moveLocal(this.C_Transform.gameObject, _LocalStartPosition, EquippmentSlot.EquipAnimTime)
                            .setEase(LeanTweenType.linear).setOnComplete(()=>
                        {
                            this.C_Transform.position      = _StartPosition;
                            this.C_Transform.localPosition = _LocalStartPosition;
                        });
                        HasDropped = false;
                    }
                }
            }

            // The name label is hidden at every end of drag.
            DragCardInfoTxtController.Instance.Hide();

            UnityEngine.UI.Extensions.SoftMaskScript script = GetComponent<UnityEngine.UI.Extensions.SoftMaskScript>();
            if(script != null)
                script.enabled = true;
        }
    }
