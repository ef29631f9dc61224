/*
 * Simulates the end of a battle and wipes saved progress from a menu panel. The win and lose
 * buttons bump on-screen counters and call CompleteABattle, which turns a score of 0 to 2 into
 * player XP, trophies and gold on the PlayerData singleton, pays a level-up bonus and rebuilds the
 * equipment tab. The delete button empties the save directory, reloads player data and rebuilds
 * the same UI. All of this runs through the PlayerData and MenuController singletons, which must
 * already exist when a button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTestWinLoseDebug : PineGameObject
{
    #region Properties

    /// <summary>
    /// Counts win presses since the last data reset and is shown in WinTxt; ReturnToBegin sets it
    /// back to zero.
    /// </summary>
    public int WinNumber { get; private set; }

    public int LoseNumber { get; private set; }

    #endregion

    #region Variables

    public Text WinTxt;

    public Text LoseTxt;

    /// <summary>
    /// When on, a loss still counts as one score step, so it earns the wall XP; when off, a loss
    /// gives no XP.
    /// </summary>
    public Toggle IsHasLoseScore;

    #endregion

    #region Unity Methods

    protected override void Awake ()
    {
        base.Awake ();
    }

    // Use this for initialization
    void Start ()
    {
    
    }

    // Update is called once per frame
    void Update ()
    {
    
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// A win always counts as full score (2), so it earns both the wall XP and the castle XP plus
    /// the win gold.
    /// </summary>
    public void OnWinFullScoresBtnTouch ()
    {
        WinNumber++;
        WinTxt.text = PineUtil.CreateStrings("Win ", WinNumber.ToString());
        CompleteABattle (isWin:true, scores: 2);
    }

    public void OnLoseBtnTouch ()
    {
        LoseNumber++;
        LoseTxt.text = PineUtil.CreateStrings("Lose ", LoseNumber.ToString());

        // Gives 1 or 0 score steps; with the toggle on, a loss earns the same XP as one wall step
        // but still loses trophies.
        int scores = this.IsHasLoseScore.isOn == true ? 1 : 0;
        CompleteABattle (isWin:false, scores:scores);
    }

    /// <summary>
    /// Clears progress for a fresh start; the win and lose counters are reset as well.
    /// </summary>
    public void OnDeleteDataTouch ()
    {
        ReturnToBegin();
    }

    /// <summary>
    /// scores picks how many XP steps are added. For example, scores 2 adds BreakWallsXpPerBattle +
    /// BreakCastleXpPerBattle, scores 1 adds only the walls value, and scores 0 adds nothing.
    /// </summary>
    private void CompleteABattle (bool isWin, int scores)
    {
        int numberOfBrickDestroyed = 0;
        // Step 1 is the walls reward and every later step uses the castle value, so scores above 2
        // would add the castle XP again.
        for(int i=1;i<= scores;i++)
        {
            int xpOfTheStep = i == 1
                ? PlayerData.Instance.PlayerDataFile.Design_Data.BreakWallsXpPerBattle
                : PlayerData.Instance.PlayerDataFile.Design_Data.BreakCastleXpPerBattle;
            numberOfBrickDestroyed += xpOfTheStep;
        }

        // The same trophy amount is added on a win and taken away on a loss.
        int trophyBonus = isWin
            ? PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle
            : -PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle;
        
        int winningGold = isWin
            ? PlayerData.Instance.PlayerDataFile.Design_Data.LevelWinningGold
            : 0;

        // The returned flag tells whether this XP caused a level-up, and it drives the bonus block
        // below.
        bool isLevelUp = PlayerData.Instance.IncreasePlayerXP(numberOfBrickDestroyed);
        // Passes zero clan XP, so the clan gains nothing here; the result is not used.
        bool isClanLevelUp = PlayerData.Instance.IncreaseClanXP (0);
        PlayerData.Instance.AddBonusAfterBattle (money: winningGold, trophyXP: trophyBonus);

        if (isLevelUp == true)
        {
            // The bonus tables are read with the current Level minus one; for example, at Level 5
            // after the level-up, the level-4 entries are used.
            int bonusMoney = DesignHelper.GetDesignBonusMoneyLevelUp (level: PlayerData.Instance.PlayerDataFile.Level-1);
            int bonusXP = DesignHelper.GetDesignBonusXPLevelUp (level: PlayerData.Instance.PlayerDataFile.Level-1);

            // The level-up flag returned by this bonus XP is ignored, so a second level-up caused
            // by the bonus pays no further bonus in this call.
            PlayerData.Instance.IncreasePlayerXP(bonusXP);
            PlayerData.Instance.AddBonusAfterBattle (money: bonusMoney, trophyXP: 0);

            // Tears down every equipment slot so that Initialize can rebuild the tab for the new
            // level. Slots are taken from the end, so no index shifts while the loop runs.
            while ( MenuController.Instance.MenuGUI
                                .GetTabCardEquipment()
                                .ScrollViewSlots.Count > 0)
            {
                int index = MenuController.Instance.MenuGUI
                                                  .GetTabCardEquipment()
                                                  .ScrollViewSlots.Count-1;

                // Destroy in Scence
                EquippmentSlotGUI m_EquippmentSlot =  MenuController.Instance.MenuGUI
                                                        .GetTabCardEquipment()
                                                        .ScrollViewSlots[index];
                MenuController.Instance.MenuGUI
                    .GetTabCardEquipment()
                        .ScrollViewSlots.RemoveAt(index);

                // The entry is removed from the list before its GameObject is destroyed, so the
                // list never holds a slot that is being destroyed.
                GameObject.Destroy(m_EquippmentSlot.gameObject);
            }
            // Clear
            MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewSlots.Clear();
            MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewSlots.Capacity = 0;


            // The hidden-slot list is torn down the same way as the visible one.
            while ( MenuController.Instance.MenuGUI
                                .GetTabCardEquipment()
                                .ScrollViewHideSlots.Count > 0)
            {
                int index = MenuController.Instance.MenuGUI
                                                  .GetTabCardEquipment()
                                                  .ScrollViewHideSlots.Count-1;

                // Destroy in Scence
                EquippmentHideSlotGUI m_EquippmentHideSlot
                     =  MenuController.Instance.MenuGUI
                                                        .GetTabCardEquipment()
                                                        .ScrollViewHideSlots[index];
                MenuController.Instance.MenuGUI
                    .GetTabCardEquipment()
                        .ScrollViewHideSlots.RemoveAt(index);

                GameObject.Destroy(m_EquippmentHideSlot.gameObject);
            }
            // Clear
            MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewHideSlots.Clear();
            MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewHideSlots.Capacity = 0;

            // Rebuilds both slot lists from the current player data; the lists must be empty
            // before this call.
            MenuController.Instance.MenuGUI.GetTabCardEquipment().Initialize();
        }

        // Runs after every battle, level-up or not, so the top panel shows the new gold, trophies
        // and XP.
        MenuController.Instance.MenuGUI.TopGUIPanel_GC.RefreshMenuTopPanelInfo(playerData: PlayerData.Instance);
    }

    /// <summary>
    /// The directory is emptied before LoadPlayerData runs, so the load finds no save files; the
    /// order matters.
    /// </summary>
    private void ReturnToBegin ()
    {
        WinNumber = 0;
        LoseNumber = 0;
        WinTxt.text = PineUtil.CreateStrings("Win ", WinNumber.ToString());
        LoseTxt.text = PineUtil.CreateStrings("Lose ", LoseNumber.ToString());

        // Only the files and subfolders inside the save path are removed, and the root folder
        // stays.
        System.IO.DirectoryInfo Directories_Info = new System.IO.DirectoryInfo (GameDataHelper.GetGameDirectorySavePath());
        EmptyFoldier (Directories_Info);

        // The deck is set up right after the load, and the UI refreshes below use the reloaded
        // data.
        PlayerData.Instance.LoadPlayerData ();
        PlayerData.Instance.InitializePlayerDeckData();

        MenuController.Instance.MenuGUI.TopGUIPanel_GC.RefreshMenuTopPanelInfo(playerData: PlayerData.Instance);

        // This is the same teardown as in the level-up path, so the tab shows no slots from the
        // wiped save.
        while ( MenuController.Instance.MenuGUI
                                .GetTabCardEquipment()
                                .ScrollViewSlots.Count > 0)
        {
            int index = MenuController.Instance.MenuGUI
                                                  .GetTabCardEquipment()
                                                  .ScrollViewSlots.Count-1;

            // Destroy in Scence
            EquippmentSlotGUI m_EquippmentSlot =  MenuController.Instance.MenuGUI
                                                    .GetTabCardEquipment()
                                                    .ScrollViewSlots[index];
            MenuController.Instance.MenuGUI
                .GetTabCardEquipment()
                    .ScrollViewSlots.RemoveAt(index);

            GameObject.Destroy(m_EquippmentSlot.gameObject);
        }
        // Clear
        MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewSlots.Clear();
        MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewSlots.Capacity = 0;


        while ( MenuController.Instance.MenuGUI
                            .GetTabCardEquipment()
                            .ScrollViewHideSlots.Count > 0)
        {
            int index = MenuController.Instance.MenuGUI
                                              .GetTabCardEquipment()
                                              .ScrollViewHideSlots.Count-1;

            // Destroy in Scence
            EquippmentHideSlotGUI m_EquippmentHideSlot
                 =  MenuController.Instance.MenuGUI
                                                    .GetTabCardEquipment()
                                                    .ScrollViewHideSlots[index];
            MenuController.Instance.MenuGUI
                .GetTabCardEquipment()
                    .ScrollViewHideSlots.RemoveAt(index);

            GameObject.Destroy(m_EquippmentHideSlot.gameObject);
        }
        // Clear
        MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewHideSlots.Clear();
        MenuController.Instance.MenuGUI.GetTabCardEquipment().ScrollViewHideSlots.Capacity = 0;

        // Rebuilds the equipment tab from the freshly loaded data.
        MenuController.Instance.MenuGUI.GetTabCardEquipment().Initialize();        
    }


    /// <summary>
    /// Deletes every file, then recurses into each subfolder to do the same. The empty subfolders
    /// themselves are left in place.
    /// </summary>
    private void EmptyFoldier (System.IO.DirectoryInfo directoriesInfo)    
    {    
        // An exception ends the work only at the current folder level. A failure inside a
        // subfolder is caught by that recursive call, so the parent goes on to its next subfolder.
        try
        {
            // Get File
            foreach(System.IO.FileInfo fileInfo in directoriesInfo.GetFiles())
            {
                fileInfo.Delete();
            }

            // Get Directories
            foreach (System.IO.DirectoryInfo Directories_Info in directoriesInfo.GetDirectories())      
            {
                EmptyFoldier (directoriesInfo: Directories_Info);//recursion      
            }
        }
        catch (System.Exception exception)
        {
            // The failure is only logged. Nothing is thrown back, so ReturnToBegin goes on to
            // reload data even when some files were not deleted.
            Debug.Log ("<>### DEBUG ERROR: " + exception.Message.ToString ());    
        }
    }

    #endregion
}
