/*
 * Ranger team that keeps all ServerTeamSoldier behaviour unchanged.
 */
using UnityEngine;

public class ServerTeamRangerSoldier : ServerTeamSoldier{
}
