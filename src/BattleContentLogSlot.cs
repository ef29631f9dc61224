/*
 * Fills one battle-log row from a saved battle result: the win or lose title, and each side's
 * name, announcement, two score pips and one sprite per equipment image, plus how long ago the
 * battle was. ActivityLogController creates one row per result and calls Initialize, which stores
 * the save id and draws the data. The watch button stores the dialog's scroll position and asks
 * MenuController to replay the saved battle by that id.
 */
using UnityEngine.UI;
using UnityEngine;
public class BattleContentLogSlot : PineGameObject {
	
	[Header("Player Battle Slot Components")]
	public Image TitleResultWinImg;
	public Image TitleResultLoseImg;
	public Image PlayerScoreImg_1;
	public Image PlayerScoreImg_2;
	public Image PlayerAvatar;
	public Text PlayerNameTxt;
	public Text PlayerAnnounceTxt;
	public Image[] PlayerEquippmentImgs;

	[Header("Enemy Battle Slot Components")]
	public Image EnemyScoreImg_1;
	public Image EnemyScoreImg_2;
	public Image EnemyAvatar;
	public Text EnemyNameTxt;
	public Text EnemyAnnounceTxt;
	public Image[] EnemyEquippmentImgs;

	[Header("Date time text")]
	public Text DateTimeTxt;

	//Property
	public int SlotID { get; private set; }

	/// <summary>
	/// SlotID keeps data.SaveGameId for the watch button, so data must not be null.
	/// </summary>
	public void Initialize(SavedBattleResultData data, System.DateTime datetime){
		SlotID = data.SaveGameId;
		SetDataToGUI (data, datetime);
	}

	public void OnShareBtnTouch(){
	}
	public void OnWatchBtnTouch(){
		// The normalized horizontal scroll offset is saved in PLAYER_SCENE_DATA before playback
		// starts.
		PLAYER_SCENE_DATA.BATTLE_LOG_SCROLLVIEW_OFFSET = MenuController.Instance.MenuGUI.DialogPnl.GetActivityLogDialog ().BattleLogScrollView.horizontalNormalizedPosition;
		MenuController.Instance.PlayPreviousVideo (SlotID);
	}

	private void SetDataToGUI( SavedBattleResultData data, System.DateTime datetime ){
		// Display result title
		if (data.HomeClientScores == 2) {
			TitleResultWinImg.gameObject.SetActive (true);
			TitleResultLoseImg.gameObject.SetActive (false);
		} else {
			TitleResultWinImg.gameObject.SetActive (false);
			TitleResultLoseImg.gameObject.SetActive (true);
		}
		// Display Player status
		PlayerNameTxt.text = data.HomeName;
		PlayerAnnounceTxt.text = data.HomeClientAnnounce;
		// Each side has two score pips lit white by score: a score of 1 gives white then black, 2
		// gives both white, and 0 gives both black.
		PlayerScoreImg_1.color = (data.HomeClientScores >= 1) ? Color.white : Color.black;
		PlayerScoreImg_2.color = (data.HomeClientScores >= 2) ? Color.white : Color.black;
		// One sprite per equipment image, so the race and class arrays must hold at least that
		// many entries. Skin types fall back to NORMAL for every image unless the skin array
		// covers them all.
		int loopLength = PlayerEquippmentImgs.Length;
		for (int i = 0; i < loopLength; ++i) {
			SOLDIER_RACE sRace = (SOLDIER_RACE)data.HomeClientRaces [i];
			SOLDIER_CLASS sClass = (SOLDIER_CLASS)data.HomeClientClasses [i];
			SOLDIER_SKIN_TYPE sSkinType = SOLDIER_SKIN_TYPE.NORMAL;
			if (data.HomeSkinTypes != null && data.HomeSkinTypes.Length >= loopLength) {
				sSkinType = (SOLDIER_SKIN_TYPE)data.HomeSkinTypes [i];
			}
			PlayerEquippmentImgs[i].sprite = MenuController.Instance.Resource_GC.GetSlotSprite (
				sRace, sClass, false, false, sSkinType
			);
		}
		// Display enemy status
		EnemyNameTxt.text = data.ClientName;
		EnemyAnnounceTxt.text = data.ClientAnnounce;
		EnemyScoreImg_1.color = (data.ClientScores >= 1) ? Color.white : Color.black;
		EnemyScoreImg_2.color = (data.ClientScores >= 2) ? Color.white : Color.black;
		int enemyLoopLength = EnemyEquippmentImgs.Length;
		// Mirrors the player loop, but passes true as the third argument of GetSlotSprite.
		for (int i = 0; i < enemyLoopLength; ++i) {
			SOLDIER_RACE sRace = (SOLDIER_RACE)data.ClientRaces [i];
			SOLDIER_CLASS sClass = (SOLDIER_CLASS)data.ClientClasses [i];
			SOLDIER_SKIN_TYPE sSkinType = SOLDIER_SKIN_TYPE.NORMAL;
			if (data.ClientSkinTypes != null && data.ClientSkinTypes.Length >= loopLength) {
				sSkinType = (SOLDIER_SKIN_TYPE)data.ClientSkinTypes [i];
			}
			EnemyEquippmentImgs[i].sprite = MenuController.Instance.Resource_GC.GetSlotSprite (
				sRace, sClass, true, false, sSkinType
			);
		}
		//Display datetime
		DateTimeTxt.text = GetDatetimeString(datetime);
	}

	private string GetDatetimeString( System.DateTime datetime ){
		string retStr = string.Empty;
		// The age is measured against UTC now, so datetime is expected in UTC; a local time would
		// be off by the zone offset.
		System.DateTime now = System.DateTime.UtcNow;
		System.TimeSpan timespan = now - datetime;
		// More than 7 whole days shows a month/day/year date. From 1 to 7 days shows days plus
		// hours and minutes. For example, 3 days 4 hours gives "3 day 4 hour ago" with no space
		// between the parts.
		if (timespan.Days > 7) {
			retStr = PineUtil.CreateStrings (
				datetime.Month.ToString (), "/", datetime.Day.ToString (), "/", datetime.Year.ToString ()
			);
		} else if(timespan.Days >= 1){
			string hourStr = timespan.Hours > 0 ? PineUtil.CreateStrings(timespan.Hours.ToString(), " hour") : string.Empty;
			string minsStr = timespan.Minutes > 0 ? PineUtil.CreateStrings(timespan.Minutes.ToString(), " mins") : string.Empty;
			retStr = PineUtil.CreateStrings (
				timespan.Days.ToString(), " day ",
				hourStr,
				minsStr,
				" ago"
			);
		} else if(timespan.TotalSeconds > 60){
			// Under a day but over a minute, a zero part is dropped; for example, 1 hour 5 minutes
			// gives "1 h 5 mins  ago".
			string hourStr = timespan.Hours > 0 ? PineUtil.CreateStrings(timespan.Hours.ToString(), " h ") : string.Empty;
			string minsStr = timespan.Minutes > 0 ? PineUtil.CreateStrings(timespan.Minutes.ToString(), " mins ") : string.Empty;
			retStr = PineUtil.CreateStrings (
				hourStr,
				minsStr,
				" ago"
			);
		} else {
			// A minute or less shows only the seconds component; for example, 45 seconds gives "45
			// seconds ago".
			retStr = PineUtil.CreateStrings (timespan.Seconds.ToString(), " seconds ago");
		}
		return retStr;
	} 
}
