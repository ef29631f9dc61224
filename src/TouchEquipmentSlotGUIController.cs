/// <summary>
/// Detects a quick tap on an equipment slot and opens its soldier detail dialog. Update acts only
/// outside the tutorial, on the cards tab and with no dialog open. A press inside the slot arms a
/// 0.3 s window, and a release inside the slot before it runs out counts as a tap.
/// </summary>
public class TouchEquipmentSlotGUIController : PineGameObject
	{
		public EquippmentSlotGUI _EquipmentSlot { get; private set; }

		private float _TapTime          = 0.0f;
		private bool _IsTouchDown		= false;
		private float _TAP_DURATION		= 0.3f;

		protected override void Awake ()
		{
			base.Awake();
		}

		// Use this for initialization
		private void Start ()
		{
			_EquipmentSlot          = GetComponent<EquippmentSlotGUI>();

			_IsTouchDown			= false;
			_TapTime				= 0.0f;
		}
		
		// Update is called once per frame
		private void Update ()
		{
			if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
				return;

			if(MenuController.Instance.MenuGUI.CheckActiveTab(TAB_GUI.CARDS))
			{
				if(MenuController.Instance.MenuGUI.DialogPnl.IsCharacterDetailInfoActive() || MenuController.Instance.MenuGUI.DialogPnl.IsDialogActive())
					return;

				if(UnityEngine.Input.GetMouseButtonDown(0) && CheckOverlap())
				{
					_IsTouchDown 			= true;
					_TapTime				= _TAP_DURATION;
				}
				else if(UnityEngine.Input.GetMouseButtonUp(0) && _IsTouchDown)
				{
					if(CheckOverlap())
					{
						OnTapSlot();
					}

					_IsTouchDown			= false;
					_TapTime				= 0.0f;
				}
				
				if(_IsTouchDown)
				{
					// The countdown starts in the same frame as the press. A hold longer than 0.3
					// s disarms the tap, so the release is ignored.
					_TapTime -= UnityEngine.Time.deltaTime;
					if(_TapTime < 0.0f)
					{
						_TapTime				= 0.0f;
						_IsTouchDown			= false;						
					}
				}
			}
		}

		private bool CheckOverlap()
		{
			bool isOverlap                          = false;
			UnityEngine.Vector3[] corners			=  new UnityEngine.Vector3[4];
			
			C_RectTransform.GetWorldCorners(corners);
			
			UnityEngine.Vector3 pos                 = UnityEngine.Input.mousePosition;
			// Compares the mouse's screen position with the rect's world corners, bottom-left and
			// top-right, with inclusive bounds.
			if(pos.x >= corners[0].x && pos.x <= corners[2].x && pos.y >= corners[0].y && pos.y <= corners[2].y)
			{
				isOverlap                           = true;
			}
			
			return isOverlap;
		}

		private void OnTapSlot()
		{		
			CharacterSoldierKind kind = new CharacterSoldierKind(_EquipmentSlot.RaceID, _EquipmentSlot.ClassID);
			MenuController.Instance.MenuGUI.DialogPnl.ShowCharacterDetailInfoDialog(kind, true);
		}
	}
