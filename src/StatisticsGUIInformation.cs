/*
 * Holds the UI references for one side of the statistics sheet, which StatisticsGUIController
 * fills in. The card arrays are parallel and indexed by card slot, and the length of CardImgs
 * decides how many slots are written.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsGUIInformation : PineGameObject
{
    [HeaderAttribute("Name & Avatar")]
    public Text PlayerNameTxt;
    public Image PlayerAvatar;

    [HeaderAttribute("Win & Lose Title")]
    public Text WinTxt;
    public Text LoseTxt;

    [HeaderAttribute("Scores")]
    public Image WallScoreImg;
    public Image CastleScoreImg;

    [HeaderAttribute("Equiped card images")]
    public Image[] CardImgs;

    [HeaderAttribute("Equiped card names")]
    public Text[] CardNameTxts;

    [HeaderAttribute("Equiped card energys")]
    public Text[] CardEnergyTxts;

    [HeaderAttribute("Equiped card informations")]
    public Text[] CardDeployedTxt;
    public Text[] CardKillTxt;
    public Text[] CardDmgBuildingTxt;
    public Text[] CardTotalEneryTxt;
}
