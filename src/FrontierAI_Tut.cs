/*
 * Tutorial opponent that does not act on its own: UpdateAI only locates the enemy kingdom, and
 * units appear only when SpawnTutorialUnit is called. That call picks the first equipped swordman
 * slot and deploys it at TUTORIAL_POSITION, provided stamina covers its cost at the kingdom's
 * level and the spawn delay has run out. The state field starts as TUTORIAL and is not changed
 * here.
 */
using UnityEngine;

public class FrontierAI_Tut : FrontierAI
{
    public enum AI_STATE
    {
        INIT = 0,
        WAIT_UPGRADE = 1,
        ATTACK = 2,
        DEFEND = 3,
        RUSH_ATTACK = 4,
        RUSH_DEFEND = 5,
        BEGINNING = 6,
        TUTORIAL = 7,
    }

    [Header("Design Tutorial Deploy Positions")]
    public Vector3 TUTORIAL_POSITION;

    private ServerKingdom _EnemyKingdom;

    private const float _MAX_DELAY_UPGRADE = 0.0f;
    private float _DelayUpgradeTime;

    private int _SelectedIndex;
    private const float _DELAY_SPAWN_MAX_TIME = 0.2f;
    private const float _DELAY_SPAWN_MIN_TIME = 0.15f;
    private float _DelaySpawnTime;

    private AI_STATE _State;

    protected override void Awake()
    {
        base.Awake();
        _State = AI_STATE.TUTORIAL;
    }

    public override void Initialize()
    {
        base.Initialize();
        // The enemy kingdom is cached; later lookups run only while it is still null.
        FindEnemyKingdom();
        _DelayUpgradeTime = _MAX_DELAY_UPGRADE;
        _DelaySpawnTime = _DELAY_SPAWN_MAX_TIME;
    }

    public override void UpdateAI(float updateTime)
    {
        FindEnemyKingdom();
    }

    public void SpawnTutorialUnit()
    {
        int equipLength = EquippedSlots.Length;
        // If no slot holds a swordman, nothing is deployed.
        for (int i=0;i< equipLength;i++)
        {
            if(EquippedSlots[i].Value== SOLDIER_CLASS.SWORDMAN)
            {
                _SelectedIndex = i;
                // Passing the full 0.2-second delay as elapsed time drains the delay from
                // Initialize in one call, so the first spawn happens at once when stamina allows;
                // a later call also clears the shorter 0.15 to 0.2 reset.
                this.HandleSpawnSoldier(_DELAY_SPAWN_MAX_TIME);
                break;
            }
        }
    }

    private void HandleState()
    {

    }

    private void HandleSpawnSoldier(float updateTime)
    {
        if (_DelaySpawnTime > 0)
        {
            _DelaySpawnTime -= updateTime;
        }
        float currentStamina = kingdom.StaminaManager.GetCurrentStamina();
        int cost = DesignHelper.GetDesignSoldierData(
            this.EquippedSlots[_SelectedIndex].Key,
            this.EquippedSlots[_SelectedIndex].Value,
            kingdom.Level).Cost;
        if (cost <= currentStamina && _DelaySpawnTime <= 0)
        {
            Vector3 originPos = GetSoldierPosition();            
            this.DeployArmy(this.EquippedSlots[_SelectedIndex].Key,
                this.EquippedSlots[_SelectedIndex].Value,
                originPos);
            int obj = _SelectedIndex;
            // The selection is cleared after deploying, and SpawnTutorialUnit sets it again on
            // each call.
            _SelectedIndex = -1;
            _DelaySpawnTime = UnityEngine.Random.Range(_DELAY_SPAWN_MIN_TIME, _DELAY_SPAWN_MAX_TIME);
            this.OnSpawnedSoldier(obj);
        }
    }

    private void OnSpawnedSoldier(int selectedIndex)
    {

    }

    #region Find
    private void FindEnemyKingdom()
    {
        if (_EnemyKingdom != null)
        {
            return;
        }
        int enemyCount = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count;
        for (int i = 0; i < enemyCount; i++)
        {
            // Takes the first server kingdom whose client ID differs from this AI's.
            if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(AIManagerController.ClientID))
            {
                _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                break;
            }
        }
    }
    #endregion

    #region GetPosition
    private Vector3 GetSoldierPosition()
    {
        return TUTORIAL_POSITION;
    }
    #endregion
}
