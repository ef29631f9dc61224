/*
 * Counts update time down from 15 seconds, then sets IsEnd and destroys the team's game object
 * once; IsEnd stops any further countdown or destruction.
 */
using UnityEngine;

public class PendingClientTeam
{
	public ClientTeamSoldier PendingTeam;
	public bool IsEnd;

	private float _TimeToEnd;

	public PendingClientTeam(ClientTeamSoldier team, int id)
	{
		PendingTeam = team;
		ID = id;
		IsEnd = false;
		_TimeToEnd = 15f;
	}

	public int ID { get; private set; }

	public void UpdatePendingTeam(float updateTime)
	{
		if (IsEnd == false)
		{
			_TimeToEnd -= updateTime;
			if (_TimeToEnd <= 0f)
			{
				IsEnd = true;
				DestroyPendingTeam();
			}
		}
	}

	private void DestroyPendingTeam()
	{
		PendingTeam.DestroyPineGameObject(0f);
	}
}
