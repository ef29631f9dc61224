/// <summary>
/// A tab's position in MenuGUIController.MenuSelectTabs and TabGUIContents, so each tab's TabID
/// must equal its index there.
/// </summary>
public enum TAB_GUI
{
	START_BATTLE,
	CARDS,
	SHOP,
	TOURNAMENT,
	CLANS,
	TV_CHANNEL,
}
