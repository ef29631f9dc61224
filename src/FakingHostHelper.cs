/*
 * Rebuilds a host-side game state from what this client currently shows. CloneHost resets the
 * given HostServerGameManager, then creates a ServerKingdom for the home kingdom and then the
 * enemy, so they take indices 0 and 1 of ServerKingdoms. Each new kingdom then gets the client's
 * main castle and wall state and a copy of every client team.
 */
using UnityEngine;

public class FakingHostHelper : PineGameObject
{
    public void CloneHost(HostServerGameManager host)
    {
        // Initialize replaces ServerKingdoms with an empty list, so cloning twice does not stack
        // kingdoms.
        host.Initialize();

        CloneKingdomFromThisClient(host, GameManagerController.Instance.Client_GC.HomeKingdom);
        CloneKingdomFromThisClient(host, GameManagerController.Instance.Client_GC.EnemyKingdom);
    }

    private void CloneKingdomFromThisClient(HostServerGameManager cloningHost, ClientKingdom kingdom)
    {
        ServerKingdom serverKingdom = cloningHost.CreateNewServerKingdom(kingdom.ClientID, kingdom.KingdomID, kingdom.Level,
            kingdom.KingdomLayerMaskID, true, kingdom.KingdomName, kingdom.KingdomTrophyScore, kingdom.KingdomAnnounce, kingdom.KingdomPlayerLevel);
        // CreateNewServerKingdom only builds the kingdom; it joins the host list here.
        cloningHost.ServerKingdoms.Add(serverKingdom);

        //--> Find correct pillars
        ClonePillar(serverKingdom.GetMainPillar(), kingdom.GetMainCastle());
        ClonePillar(serverKingdom.GetWallPillar(), kingdom.GetWall());

        CloneTeams(serverKingdom, kingdom);
    }

    private void ClonePillar(ServerPillar cloningPillar, ClientPillar pillar)
    {
        PILLAR_STATE state = PILLAR_STATE.DEATH;
        int currentHp = 0;
        float boundRange = 0;
        float removingTime = 0;
        // The defaults above are overwritten through the ref arguments, and these four values are
        // all that reach the server pillar.
        pillar.GetPillarProperties(ref state, ref currentHp, ref boundRange, ref removingTime);
        cloningPillar.SetPillarProperties(state, currentHp, boundRange, removingTime);
    }

    private void CloneTeams(ServerKingdom cloningKingdom, ClientKingdom kingdom)
    {
        cloningKingdom.TeamSoldiers.Clear(); // the new kingdom's own bowmen: the client's are cloned below
        for (int i = 0, length = kingdom.Army.Count; i < length; i++)
        {
            ClientTeamSoldier teamSoldier = kingdom.Army[i];

            int[] soldierIDs;
            Vector3[] localPoses;
            Ser_TeamController teamData = teamSoldier.GetTeamProperties(out soldierIDs, out localPoses);

            cloningKingdom.AddNewArmy(teamData);
            // AddNewArmy appends, so the team just created is the last entry; the client's soldier
            // IDs and local positions are then copied onto it.
            ServerTeamSoldier serTeamSoldier = cloningKingdom.TeamSoldiers[cloningKingdom.TeamSoldiers.Count - 1];
            serTeamSoldier.SetTeamProperties(soldierIDs, localPoses);
        }
    }
}
