/*
 * Spawns the ambient background animals and clouds from designer-placed label lists and drives
 * their motion. Initialize must run before UpdateBackgroundSpawner, because it creates the lists
 * that the update walks. It instantiates one squirrel or rabbit per squirrel label, one butterfly
 * per butterfly label and one cloud per cloud label, parenting each under this object. Butterflies
 * run on their own tweens once started, so the update only steps squirrels and clouds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundSpawner : PineGameObject
{
    #region SQUIRRELS
    [Header("Squirrels")]
    public Squirrel SquirrelPrefab;
    public Squirrel RabbitPrefab;
    public List<SquirrelLabel> SquirrelLabelList;
    private List<Squirrel> SquirrelList;
    #endregion

    #region FLY_LEVEL_1_BUTTERFLY
    [Header("Butterfly")]
    public Butterfly ButterflyPrefab;
    public List<ButterflyLabel> ButterflyLabelList;
    private List<Butterfly> ButterflyList;
    #endregion

    #region FLY_LEVEL_2_CLOUD
    [Header("Cloud")]
    public FlyingCloud FlyingCloudPrefab;
    public List<FlyingCloudLabel> FlyingCloudLabelList;
    private List<FlyingCloud> FlyingCloudList;
    #endregion       

    protected override void Awake()
    {
        base.Awake();
    }
    public void Initialize()
    {
        SquirrelList = new List<Squirrel>();
        for (int i = 0; i < SquirrelLabelList.Count; i++)
        {
            Squirrel squirrel =null;
            // The int overload of Random.Range excludes its upper bound, so the draw is 1 to 100
            // and 51 to 100 picks a squirrel, a 50% chance each way.
            if(Random.Range(1, 101) > 50)
            {
                squirrel = GameObject.Instantiate(SquirrelPrefab) as Squirrel;                
            }
            else
            {
                squirrel = GameObject.Instantiate(RabbitPrefab) as Squirrel;
            }
            squirrel.Initialize(SquirrelLabelList[i].OriginPosition, SquirrelLabelList[i].IsMove, SquirrelLabelList[i].DesPosition, SquirrelLabelList[i].MoveTime);
            // Setting the parent after Initialize keeps the world position taken from the label.
            squirrel.C_Transform.parent = this.C_Transform;
            SquirrelList.Add(squirrel);
        }

        ButterflyList = new List<Butterfly>();
        for (int i = 0; i < ButterflyLabelList.Count; i++)
        {
            Butterfly butterfly = GameObject.Instantiate(ButterflyPrefab) as Butterfly;
            butterfly.Initialize(ButterflyLabelList[i].Positions, ButterflyLabelList[i].MoveTime);
            butterfly.C_Transform.parent = this.C_Transform;
            ButterflyList.Add(butterfly);
        }

        // Butterflies are started once here; they animate through tweens and need no per-frame
        // call.
        PlayButterflyEffects();

        FlyingCloudList = new List<FlyingCloud>();
        for (int i = 0; i < FlyingCloudLabelList.Count; i++)
        {
            FlyingCloud flyingCloud = GameObject.Instantiate(FlyingCloudPrefab) as FlyingCloud;
            flyingCloud.Initialize(
                FlyingCloudLabelList[i].StartPosition,
                FlyingCloudLabelList[i].Size,
                FlyingCloudLabelList[i].Speed);
            flyingCloud.C_Transform.parent = this.C_Transform;
            FlyingCloudList.Add(flyingCloud);
        }
    }
    public void UpdateBackgroundSpawner(float updateTime)
    {
        for (int i = 0; i < SquirrelList.Count; i++)
        {
            SquirrelList[i].UpdateSquirrel(updateTime);
        }
        for (int i = 0; i < FlyingCloudList.Count; i++)
        {
            FlyingCloudList[i].UpdateFlyingCloud(updateTime);
        }
    }
    public void PlayButterflyEffects()
    {
        for (int i = 0; i < ButterflyList.Count; i++)
        {
            ButterflyList[i].PlayButterflyAnimation();
        }
    }
}
