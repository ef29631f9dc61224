/*
 * Base AI for one kingdom: on each update it picks a random kind from a fixed list of five
 * race/class pairs and asks its AIManager to deploy that kind at one of three offsets.
 * SetController must run before Initialize, which looks up the kingdom by the manager's client ID.
 * Deploy and upgrade calls both pass that kingdom to the manager. Subclasses override the virtual
 * hooks.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using PublicEnum;

public class FrontierAI : PineGameObject
{

    protected ServerKingdom kingdom;

    /// <summary>
    /// Index into EquippedSlots of the kind waiting to deploy; -1 means none is chosen, so the next
    /// UpdateAI picks one.
    /// </summary>
    private int SelectIndex;

    /// <summary>
    /// 親狀態控制器
    /// </summary>
    /// <value>The AIManager.</value>
    public AIManager AIManagerController { get; private set; }




    /// <summary>
    /// This enum memory is for determining Hero type
    /// </summary>
    public KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] EquippedSlots { get; protected set; }




    protected override void Awake ()
    {
        base.Awake();

        this.EquippedSlots = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[]{
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
        };

        this.SelectIndex = -1;
    }
    public virtual void AwakeInitialize (){}



    public virtual void Initialize ()
    {
        // AIManagerController must already be set through SetController, since its ClientID is
        // read here.
        this.kingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(this.AIManagerController.ClientID);
    }


    public virtual void UpdateAI (float updateTime)
    {
        UnityEngine.Vector3[] deployPosArray = new UnityEngine.Vector3[]{
            new UnityEngine.Vector3(0f,0f,0f),
            new UnityEngine.Vector3(0f,1.5f,0f),
            new UnityEngine.Vector3(0f,2.5f,0f)
        };


        // The chosen kind is kept across updates until a deploy succeeds, so a failed deploy
        // retries the same kind, while the position is rerolled on every call.
        if(this.SelectIndex == -1)
        {
            // The integer Range excludes its maximum, giving 0 to 4 for the five slots.
            this.SelectIndex = UnityEngine.Random.Range(0, this.EquippedSlots.Length);
        }

        var isDeployArmy = this.DeployArmy(this.EquippedSlots[this.SelectIndex].Key, this.EquippedSlots[this.SelectIndex].Value, deployPosArray[UnityEngine.Random.Range(0, deployPosArray.Length)]);

        if(isDeployArmy)
        {
            this.SelectIndex = -1;
        }
    }


    public virtual void SetController (AIManager iam)
    {
        this.AIManagerController = iam;
    }


    public virtual void OnPlayerDeplayUnit(CharacterSoldierKind kind){}




    protected virtual bool DeployArmy (SOLDIER_RACE race, SOLDIER_CLASS classID, UnityEngine.Vector3 position)
    {
        return this.AIManagerController.DeployArmy(this.kingdom, race, classID, position);
    }

    protected virtual bool UpgradeKingdom ()
    {
        return this.AIManagerController.Upgrade(this.kingdom);
    }
}
