/*
 * Builds a dialog with two tabs, a battle log and an inbox, and switches between them. Initialize
 * loads the saved battle results with their timestamps and sorts both arrays together, oldest
 * first. It then creates one slot per result under the scroll view, with a spacing line between
 * neighbouring slots. ChangeState toggles the content, header and button objects for the chosen
 * tab. The two button handlers call ChangeState, and State starts on the battle log.
 */
using UnityEngine;
using UnityEngine.UI;


public class ActivityLogController : IDialogGUIPanel {

	[Header("Contents")]
	public GameObject BattleContent;
	public GameObject BattleContentScrollViewSlots;
	public GameObject InboxContent;


	[Header("Group Title Header Backgrounds")]
	public GameObject BattleGroupHeader;
	public GameObject InboxGroupHeader;

	[Header("Buttons")]
	public Image BattleLogBtnImg;
	public Image InboxBtnImg;

	[Header("Battle Log Prefab")]
	public BattleContentLogSlot BattleContentLogSlotPrefab;
	public Transform BattleContentLogSpacingLinePrefabs;

	[Header("Battle Log Scrollview")]
	public ScrollRect BattleLogScrollView;

	/// <summary>
	/// _BattleLogs, _BattleResultsData and _BattleResultDataDateTimes are parallel arrays: index i
	/// in each refers to the same saved result.
	/// </summary>
	private BattleContentLogSlot[] _BattleLogs;
	/// <summary>
	/// Holds one fewer line than there are slots, so lines fall only between slots.
	/// </summary>
	private Transform[] _BattleContentLogSpacingLines;

	private SavedBattleResultData[] _BattleResultsData;
	private System.DateTime[] _BattleResultDataDateTimes;

	//Property
	public enum ACTIVITY_LOG_STATE {
		BATTLE_LOG, INBOX_LOG
	}
	public ACTIVITY_LOG_STATE State{ get; private set;}

	//Functions
	public override void Initialize(){
		base.Initialize ();
		InitializeBattleLog ();
		InitializeInboxLog ();
		// ChangeState ignores a request for the current state, and State defaults to BATTLE_LOG.
		// Setting it to the other value first makes sure the battle tab's objects actually get
		// toggled.
		State = ACTIVITY_LOG_STATE.INBOX_LOG;
		this.ChangeState (ACTIVITY_LOG_STATE.BATTLE_LOG);
	}
	public override void AssignData(params object[] parameters){
		base.AssignData (parameters);
	}

	//Dialog Behaviors
	public override void ShowDialog(System.Action callback = null, bool isAnim = true){
		base.ShowDialog (callback, isAnim);
	}
	public override void HideDialog(System.Action callback = null, bool isAnim = true){
		base.HideDialog (callback, isAnim);
	}

	//Events
	public void OnBtnBattleLogTouch(){
		ChangeState (ACTIVITY_LOG_STATE.BATTLE_LOG);
	}
	public void OnBtnInboxLog(){
		ChangeState (ACTIVITY_LOG_STATE.INBOX_LOG);
	}

	/// <summary>
	/// Takes a normalized position from 0 (left edge) to 1 (right edge), the same form
	/// BattleContentLogSlot saves before playing a video.
	/// </summary>
	public void SetBattleLogScrollViewOffsetToIndexChild(float offset){
		this.BattleLogScrollView.horizontalNormalizedPosition = offset;
	}

	private void InitializeBattleLog(){
		_BattleResultDataDateTimes = new System.DateTime[0];
		// The loader fills the date array by reference, and its entries pair with res by index.
		SaveGame[] res = GameDataHelper.LoadDataBattleResults (ref _BattleResultDataDateTimes);
		//Re-ordering based on Datetime
		int loopLength = _BattleResultDataDateTimes.Length;
		// Exchange sort into ascending ticks, swapping in both arrays so each result keeps its
		// timestamp; for example, ticks 30, 10, 20 become 10, 20, 30.
		for (int i = 0 ; i < loopLength - 1; i++) {
			for (int j = i + 1 ; j < loopLength; j++) {
				if (_BattleResultDataDateTimes [i].Ticks > _BattleResultDataDateTimes [j].Ticks) {
					// Then swap it
					SaveGame tempSG = res [i];
					res[i] = res[j];
					res[j] = tempSG;
					System.DateTime tempDT = _BattleResultDataDateTimes[i];
					_BattleResultDataDateTimes[i] = _BattleResultDataDateTimes[j];
					_BattleResultDataDateTimes[j] = tempDT;
				}
			}
		}

		// With no results, _BattleResultsData is not assigned here and the block below is skipped,
		// leaving the scroll view empty.
		if (res.Length > 0) {
			int catchCount = res.Length;
			_BattleResultsData = new SavedBattleResultData[catchCount];
			for (int i = 0; i < catchCount; i++) {
				_BattleResultsData [i] = res [i] as SavedBattleResultData;
			}
		}
		if (_BattleResultsData != null && _BattleResultsData.Length > 0) {
			_BattleLogs = new BattleContentLogSlot[_BattleResultsData.Length];
			_BattleContentLogSpacingLines = new Transform[_BattleLogs.Length - 1];
			int catchCount = _BattleLogs.Length;
			int newIndex = 0;
			// Walks from newest to oldest, and SetParent appends each child last, so the newest
			// slot comes first. With 3 results the children end up as slot 2, line, slot 1, line,
			// slot 0, because a line follows each slot only until newIndex reaches the line count.
			for (int i = catchCount - 1; i >= 0; i--) {
				_BattleLogs[i] = Instantiate (BattleContentLogSlotPrefab) as BattleContentLogSlot;
				_BattleLogs [i].transform.SetParent (BattleContentScrollViewSlots.transform, false);
				_BattleLogs [i].Initialize (_BattleResultsData[i], _BattleResultDataDateTimes[i]);

				int spacingLineCount = _BattleContentLogSpacingLines.Length;
				if (newIndex < spacingLineCount) {
					_BattleContentLogSpacingLines [newIndex] = Instantiate (BattleContentLogSpacingLinePrefabs);
					_BattleContentLogSpacingLines [newIndex].transform.SetParent (BattleContentScrollViewSlots.transform, false);
					newIndex++;
				}
			}
		}
	}

	private void InitializeInboxLog(){

	}
		
	/// <summary>
	/// In either state the button for the other tab is the one shown, and only the current tab's
	/// content and header are active.
	/// </summary>
	private void ChangeState( ACTIVITY_LOG_STATE nextState ){
		if (State != nextState) {
			State = nextState;
			if (State == ACTIVITY_LOG_STATE.BATTLE_LOG) {
				InboxContent.SetActive (false);
				BattleContent.SetActive (true);
				InboxBtnImg.gameObject.SetActive (true);
				BattleLogBtnImg.gameObject.SetActive (false);
				InboxGroupHeader.SetActive (false);
				BattleGroupHeader.SetActive (true);
			} else if (State == ACTIVITY_LOG_STATE.INBOX_LOG) {
				BattleContent.SetActive (false);
				InboxContent.SetActive (true);
				BattleLogBtnImg.gameObject.SetActive (true);
				InboxBtnImg.gameObject.SetActive (false);
				BattleGroupHeader.SetActive (false);
				InboxGroupHeader.SetActive (true);
			}
		}
	}
}
