/*
 * Keeps the battlefield's deploy limit line and answers placement questions against it. Each frame
 * UpdateFieldController calls GetLimitPos, which scans both armies' moving, fighting, non-BOW_MAN
 * teams, picks a target x between the two fronts, clamps it by pillar state and stores it as
 * DesLimitPos; LimitPos then eases toward that target. CheckDeployInField, CheckDeployOnCastle and
 * CheckDeployOnWall test a team against the field box, the two main castles and the fence parts.
 * Fence colliders, damage effects and map IDs are all read through BackgroundManager. Initialize
 * has to run before the first update, because it builds the fence bodies and reads
 * FieldReturnBackSpeed, which the update step divides by.
 */
using UnityEngine;
using CustomPhysics;

public class FieldController : PineGameObject
{
    [Header("Background Manager")]
    public BackgroundController BackgroundManager;

    [Header("Field Deploy Const Position")]
    public Vector3 MinLimitPos;
    public Vector3 MaxLimitPos;
    public Vector3 MaxCastleLimitPos;
    public Vector3 PillardLimitPos;
    public Vector3 DefendLimitPos;
    public Vector3 DefendCastleLimitPos;

    private LTDescr _LimitTween;
    /// <summary>
    /// Set by GetLimitPos when a soldier, rather than the base position, decides the line, and
    /// cleared whenever a clamp takes over. While it is set, UpdateFieldController snaps the line
    /// to its target once the gap is 0.6 or less.
    /// </summary>
    private bool _IsInvasion;
    /// <summary>
    /// Extra margin added to each home soldier's front edge in GetLimitPos.
    /// </summary>
    private float _OFFSET = 0.3f;

    public PinePhysicsBody[] FencePartBodys { get; private set; }
    public BoxCollider2D BoxField { get; private set; }
    /// <summary>
    /// Current deploy line, stepped toward DesLimitPos on each UpdateFieldController call; that
    /// step writes only x and leaves y and z at zero.
    /// </summary>
    public Vector3 LimitPos { get; private set; }
    /// <summary>
    /// Target of the deploy line, rewritten through AnimateLimit on every GetLimitPos call that
    /// finds both kingdoms.
    /// </summary>
    public Vector3 DesLimitPos { get; private set; }
    public float FieldReturnBackSpeed { get; private set; }
    public PillarDamageEffectController LeftFenceDamageEffect
    {
        get { return BackgroundManager.LeftFenceDamageEffect; }
    }
    public PillarDamageEffectController RightFenceDamageEffect
    {
        get { return BackgroundManager.RightFenceDamageEffect; }
    }
    public BoxCollider2D FenceLeft
    {
        get { return BackgroundManager.FenceLeft; }
    }
    public BoxCollider2D FenceRight
    {
        get { return BackgroundManager.FenceRight; }
    }
    public BoxCollider2D[] FenceParts
    {
        get { return BackgroundManager.FenceParts; }
    }
    public FenceLevelUp FenceLevelUp_GC
    {
        get { return BackgroundManager.FenceLevelUp_GC; }
    }
    public BackgroundSpawner BGSpawner
    {
        get { return BackgroundManager.BGSpawner; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Throws InvalidCastException if this object's collider is not a BoxCollider2D. BoxField
        // is the area that CheckDeployInField keeps teams inside.
        BoxField = (BoxCollider2D)C_Collider2D;
    }
    public void Initialize()
    {
        // Runs first, because FenceParts and the damage effects used below are read through
        // BackgroundManager.
        BackgroundManager.Initialize();
        FieldReturnBackSpeed = DesignHelper.GetDesignReturnDeployFieldSizeSpeed();

        // Builds one AABB physics body per fence collider, sized and centered on it with z
        // flattened to 0, so FencePartBodys[i] always matches FenceParts[i].
        FencePartBodys = new PinePhysicsBody[FenceParts.Length];
        for (int i = 0; i < FencePartBodys.Length; i++)
        {
            FencePartBodys[i] = new PinePhysicsBody(PHYSICS_BODY_TYPE.AABB, null,
                                                    100000f,
                                                    0f,
                                                    0f,
                                                    FenceParts[i].size,
                                                    new Vector3(FenceParts[i].bounds.center.x, FenceParts[i].bounds.center.y, 0),
                                                    SOLDIER_RACE.NONE,
                                                    SOLDIER_CLASS.NONE);
        }

        // Only the target is set here; LimitPos reaches MinLimitPos over later
        // UpdateFieldController calls.
        AnimateLimit(MinLimitPos, false);
        _IsInvasion = false;
        FenceDamageEffectInitialize();
    }
    public void GenerateMap(string clientID, MINI_MAP mapID)
    {
        // The home side gets the blue fence and the other side the red one, and both start at
        // level 1.
        if (GameManagerController.Instance.GetIsHome(clientID))
        {
            BackgroundManager.CreateHomeMap(mapID);
            LevelUpFenceAnim(1, true);
        }
        else
        {
            BackgroundManager.CreateEnemyMap(mapID);
            LevelUpFenceAnim(1, false);
        }
    }
    public void GenerateWeather()
    {
        BackgroundManager.CreateWeather(BackgroundManager.HomeMapID, BackgroundManager.EnemyMapID);
    }
    public Vector3 GetLimitPos()
    {
        // Cleared on every call, so after the call it is true only if a soldier moved the line and
        // no clamp below overrode it.
        _IsInvasion = false;
        ClientKingdom homeKingdom = GameManagerController.Instance.Client_GC.HomeKingdom;
        ClientKingdom enemyKingdom = GameManagerController.Instance.Client_GC.EnemyKingdom;

        // If either kingdom is missing, the target is left as it was and the current line is
        // returned.
        if (homeKingdom != null && enemyKingdom != null)
        {
            float offset = _OFFSET;
            float baseLimitX = MinLimitPos.x;
            // The starting x depends on the home pillar at index 1: MinLimitPos.x while it stands,
            // PillardLimitPos.x once its state is DEATH.
            if (homeKingdom.Pillars[1].State != PILLAR_STATE.DEATH)
            {
                baseLimitX = MinLimitPos.x;
            }
            else
            {
                baseLimitX = PillardLimitPos.x;
            }
            // Sentinel value that any real position beats; isMaxXFromHome records whether any
            // soldier was found at all.
            float maxXFromHome = int.MinValue;
            bool isMaxXFromHome = false;

            //home
            for (int i = 0; i < homeKingdom.Army.Count; i++)
            {
                ClientTeamSoldier team = homeKingdom.Army[i];
                // Teams whose best job is BOW_MAN, or that are dead, moving back or standing, do
                // not push the line.
                if (team.TeamBestJob != SOLDIER_CLASS.BOW_MAN && team.State != TEAM_STATE.DEATH && team.State != TEAM_STATE.MOVE_BACK && team.State != TEAM_STATE.STAND)
                {
                    for (int j = 0; j < team.Soldiers.Count; j++)
                    {
                        ClientSoldier soldier = team.Soldiers[j];
                        // Front edge of a home soldier is its x plus BoundRange, then plus
                        // _OFFSET. For example, a soldier at x 1 with BoundRange 0.5 gives 1.8.
                        float x = soldier.C_Transform.position.x + soldier.Design_Data.BoundRange;
                        if (x + offset > maxXFromHome)
                        {
                            maxXFromHome = x + offset;
                            isMaxXFromHome = true;
                        }
                    }
                }
            }

            //enemy
            float minXFromEnemy = int.MaxValue;
            bool isMinXFromEnemy = false;
            for (int i = 0; i < enemyKingdom.Army.Count; i++)
            {
                ClientTeamSoldier team = enemyKingdom.Army[i];
                if (team.TeamBestJob != SOLDIER_CLASS.BOW_MAN && team.State != TEAM_STATE.DEATH && team.State != TEAM_STATE.MOVE_BACK && team.State != TEAM_STATE.STAND)
                {
                    for (int j = 0; j < team.Soldiers.Count; j++)
                    {
                        ClientSoldier soldier = team.Soldiers[j];
                        // Front edge of an enemy soldier is its x minus BoundRange, with no
                        // offset. A soldier at x 4 with BoundRange 0.5 gives 3.5.
                        float x = soldier.C_Transform.position.x - soldier.Design_Data.BoundRange;
                        if (x < minXFromEnemy)
                        {
                            minXFromEnemy = x;
                            isMinXFromEnemy = true;
                        }
                    }
                }
            }

            //calculate
            if (isMaxXFromHome || isMinXFromEnemy)
            {
                // A side with no qualifying soldier is given baseLimitX, so it cannot win any of
                // the comparisons below.
                if (!isMaxXFromHome)
                {
                    maxXFromHome = baseLimitX;
                }
                else if (!isMinXFromEnemy)
                {
                    minXFromEnemy = baseLimitX;
                }

                if (isMaxXFromHome && isMinXFromEnemy)
                {
                    // When both sides are present, the home front wins if it is past the base.
                    // Otherwise an enemy front behind the base pulls the line back, but never
                    // behind the home front. With base 0, home 1.8 and enemy 3.5, the line becomes
                    // 1.8.
                    if (maxXFromHome > baseLimitX)
                    {
                        baseLimitX = maxXFromHome;
                        _IsInvasion = true;
                    }
                    else if (minXFromEnemy < baseLimitX)
                    {
                        if (maxXFromHome > minXFromEnemy)
                        {
                            baseLimitX = maxXFromHome;
                        }
                        else
                        {
                            baseLimitX = minXFromEnemy;
                        }
                        _IsInvasion = true;
                    }
                }
                else if (maxXFromHome > baseLimitX)
                {
                    baseLimitX = maxXFromHome;
                    _IsInvasion = true;
                }
                else if (minXFromEnemy < baseLimitX)
                {
                    baseLimitX = minXFromEnemy;
                    _IsInvasion = true;
                }

                // Lower bound is DefendLimitPos.x while the home pillar at index 1 stands and
                // DefendCastleLimitPos.x after it falls; clamping here clears _IsInvasion.
                if (homeKingdom.Pillars[1].State != PILLAR_STATE.DEATH && baseLimitX < DefendLimitPos.x)
                {
                    baseLimitX = DefendLimitPos.x;
                    _IsInvasion = false;
                }
                else if (homeKingdom.Pillars[1].State == PILLAR_STATE.DEATH && baseLimitX < DefendCastleLimitPos.x)
                {
                    baseLimitX = DefendCastleLimitPos.x;
                    _IsInvasion = false;
                }

                // Upper bound is MaxLimitPos.x while the enemy pillar at index 1 stands, or else
                // MaxCastleLimitPos.x while the enemy pillar at index 0 stands. With both down
                // there is no upper bound.
                if (enemyKingdom.Pillars[1].State != PILLAR_STATE.DEATH && baseLimitX > MaxLimitPos.x)
                {
                    baseLimitX = MaxLimitPos.x;
                    _IsInvasion = false;
                }
                else if (enemyKingdom.Pillars[0].State != PILLAR_STATE.DEATH && baseLimitX > MaxCastleLimitPos.x)
                {
                    baseLimitX = MaxCastleLimitPos.x;
                    _IsInvasion = false;
                }
            }

            // Only the target moves here; the returned LimitPos still holds its value from before
            // this call.
            AnimateLimit(baseLimitX * Vector3.right, true);
        }

        return LimitPos;
    }
    public bool CheckDeployInField(ClientTeamSoldier teamSoldier, ref Vector3 position)
    {
        // position is overwritten with the team's position before any check, so the caller's input
        // is ignored and the output is the possibly adjusted spot.
        position = teamSoldier.C_Transform.position;
        bool isReturn = true;
        Vector2 soldierBound = teamSoldier.GetSizeBound();
        // Team footprint centered on its position, sized by GetSizeBound, with z at zero.
        Bounds intersectionAreaBounds = new Bounds(new Vector3(position.x, position.y, 0), new Vector3(soldierBound.x, soldierBound.y, 0));
        // A team fully inside BoxField whose right edge is still left of LimitPos.x skips this
        // block and returns true with position unchanged.
        if (intersectionAreaBounds.min.x < BoxField.bounds.min.x ||
            intersectionAreaBounds.max.x > BoxField.bounds.max.x ||
            intersectionAreaBounds.min.y < BoxField.bounds.min.y ||
            intersectionAreaBounds.max.y > BoxField.bounds.max.y ||
            position.x + soldierBound.x / 2f >= LimitPos.x)
        {

            // A footprint that misses the field entirely returns false.
            if (BoxField.bounds.Intersects(intersectionAreaBounds))
            {
                // bottom-left Pos
                if (position.x - soldierBound.x / 2f < LimitPos.x) /* if left outside of limit position*/
                {
                    // At most one x correction is applied, and the field's left edge is checked
                    // before the limit line.
                    if (intersectionAreaBounds.min.x < BoxField.bounds.min.x) // outside left field
                    {
                        position.x = BoxField.bounds.min.x + intersectionAreaBounds.size.x / 2f;
                    }
                    else if (intersectionAreaBounds.max.x > LimitPos.x) // outside left limit position
                    {
                        // Example: with LimitPos.x 5, a team 2 wide at x 5.5 has edges 4.5 and
                        // 6.5, so it is moved to x 4.
                        position.x = LimitPos.x - intersectionAreaBounds.size.x / 2f;
                    }
                    // y is clamped into the field independently of the x correction.
                    if (intersectionAreaBounds.min.y < BoxField.bounds.min.y) // outside bottom of field
                    {
                        position.y = BoxField.bounds.min.y + intersectionAreaBounds.size.y / 2f;
                    }
                    else if (intersectionAreaBounds.max.y > BoxField.bounds.max.y) // outside top of field
                    {
                        position.y = BoxField.bounds.max.y - intersectionAreaBounds.size.y / 2f;
                    }

                }
                else
                {
                    // The whole team is at or past the limit line, so no adjusted position is
                    // offered.
                    isReturn = false;
                }
            }
            else
            {
                isReturn = false;
            }

        }

        return isReturn;
    }
    public CircleCollider2D CheckDeployOnCastle(ClientTeamSoldier teamSoldier)
    {
        // Air teams never count as deployed on a castle.
        if (teamSoldier.TeamType == SOLDIER_TYPE.AIR)
            return null;

        CircleCollider2D returnCircle = null;
        Bounds newCastleHomeBound = GameManagerController.Instance.Client_GC.HomeKingdom.GetMainCastle().BoundBox;
        Bounds newCastleEnemyBound = GameManagerController.Instance.Client_GC.EnemyKingdom.GetMainCastle().BoundBox;

        Vector2 circleCenter = new Vector2( newCastleHomeBound.center.x, newCastleHomeBound.center.y);

        // Draws a cross over the home castle bounds in the Scene view for 0.1 seconds.
        Debug.DrawLine(circleCenter + Vector2.left*(newCastleHomeBound.size.x / 2f), circleCenter + Vector2.right * (newCastleHomeBound.size.x / 2f), Color.black, 0.1f);
        Debug.DrawLine(circleCenter + Vector2.up*(newCastleHomeBound.size.y / 2f), circleCenter + Vector2.down * (newCastleHomeBound.size.y / 2f), Color.black, 0.1f);

        for (int i = 0; i < teamSoldier.Soldiers.Count; i++)
        {
            ClientSoldier soldier = teamSoldier.Soldiers[i];
            Vector3 soldierPos = new Vector3(soldier.C_Transform.position.x, soldier.C_Transform.position.y, 0);
            // Each soldier is treated as a square with side BoundRange, shifted by its design
            // offset, at z 0.
            Vector3 soldierBoundOffset = new Vector3(soldier.Design_Data.BoundOffsetX, soldier.Design_Data.BoundOffsetY, 0);
            Vector3 soldierBoundSize = new Vector3(soldier.Design_Data.BoundRange, soldier.Design_Data.BoundRange, 0);
            Bounds soldierBounds = new Bounds(soldierPos + soldierBoundOffset, soldierBoundSize);

            Vector2 soldierCenter = new Vector2(soldierBounds.center.x, soldierBounds.center.y);

            Debug.DrawLine(soldierCenter + Vector2.left * (soldierBounds.size.x / 2f), soldierCenter + Vector2.right * (soldierBounds.size.x / 2f), Color.black, 0.1f);
            Debug.DrawLine(soldierCenter + Vector2.up * (soldierBounds.size.y / 2f), soldierCenter + Vector2.down * (soldierBounds.size.y / 2f), Color.black, 0.1f);

            // The home castle is tested before the enemy one, and the first soldier that touches
            // either castle ends the search.
            if (newCastleHomeBound.Intersects(soldierBounds))
            {
                returnCircle = GameManagerController.Instance.Client_GC.HomeKingdom.GetMainCastle().GetComponent<CircleCollider2D>();
                break;
            }
            else if (newCastleEnemyBound.Intersects(soldierBounds))
            {
                returnCircle = GameManagerController.Instance.Client_GC.EnemyKingdom.GetMainCastle().GetComponent<CircleCollider2D>();
                break;
            }
        }

        return returnCircle;
    }
    public Collider2D CheckDeployOnWall(ClientTeamSoldier teamSoldier)
    {
        if (teamSoldier.TeamType == SOLDIER_TYPE.AIR)
            return null;

        Collider2D collider2d = null;
        for (int i = 0; i < teamSoldier.Soldiers.Count; i++)
        {
            ClientSoldier soldier = teamSoldier.Soldiers[i];
            Vector3 soldierPos = new Vector3(soldier.C_Transform.position.x, soldier.C_Transform.position.y, 0);
            Vector3 soldierBoundOffset = new Vector3(soldier.Design_Data.BoundOffsetX, soldier.Design_Data.BoundOffsetY, 0);
            Vector3 soldierBoundSize = new Vector3(soldier.Design_Data.BoundRange, soldier.Design_Data.BoundRange, 0);
            Bounds soldierBounds = new Bounds(soldierPos + soldierBoundOffset, soldierBoundSize);

            for (int j = 0; j < FenceParts.Length; j++)
            {
                // Fence bounds are rebuilt with z 0 so that the overlap test matches the flat
                // soldier bounds.
                Vector3 fencePos = new Vector3(FenceParts[j].bounds.center.x, FenceParts[j].bounds.center.y, 0);
                Bounds boundFencePart = new Bounds(fencePos, FenceParts[j].bounds.size);
                if (boundFencePart.Intersects(soldierBounds))
                {
                    collider2d = FenceParts[j];
                    // Pushing both indices past their ends makes the outer loop stop after this
                    // break, so the first fence part hit is the one returned.
                    i = 1000;
                    j = 1000;
                    break;
                }
            }
        }

        return collider2d;
    }
    public bool CheckLineIntersectWithFence(Vector3 position0, Vector3 position1)
    {
        bool isIntersect = false;
        for (int j = 0; j < FenceParts.Length; j++)
        {
            bool isOnWay = true;
            if (isOnWay)
            {
                // Tests the segment from position0 to position1 against each fence rectangle,
                // whose corners are the center plus or minus half the size; the first hit returns
                // true.
                if (PineUtil.CheckLineIntersectRectangle(position0.x, position0.y, position1.x, position1.y,
                                                         FenceParts[j].bounds.center.x - FenceParts[j].bounds.size.x / 2f,
                                                         FenceParts[j].bounds.center.y - FenceParts[j].bounds.size.y / 2f,
                                                         FenceParts[j].bounds.center.x + FenceParts[j].bounds.size.x / 2f,
                                                         FenceParts[j].bounds.center.y + FenceParts[j].bounds.size.y / 2f))
                {
                    isIntersect = true;
                    break;
                }
            }
        }

        return isIntersect;
    }
    public bool CheckSoldierIntersectWithFence(Vector3 position, float radiusBound)
    {
        // radiusBound is used as the full width and height of the square, not as half of it.
        Bounds soldierBounds = new Bounds(position, new Vector3(radiusBound, radiusBound, 0));
        bool isIntersect = false;
        for (int j = 0; j < FenceParts.Length; j++)
        {
            Bounds boundFenceParts = FenceParts[j].bounds;
            Vector3 tempPos = boundFenceParts.center;
            // Fence z is zeroed so that depth cannot block the overlap test.
            tempPos.z = 0;
            boundFenceParts.center = tempPos;

            isIntersect = boundFenceParts.Intersects(soldierBounds);
            if(isIntersect)
            {
                break;
            }
        }
        return isIntersect;
    }

    public void AnimateLimit(Vector3 desPos, bool isAnimation)
    {
        // Only records the target; UpdateFieldController does the movement.
        DesLimitPos = desPos;
    }

    public void UpdateFieldController(float updateTime)
    {
        // Recomputes the target on every frame before stepping toward it.
        GetLimitPos();

        if (LimitPos.x != DesLimitPos.x)
        {
            // During an invasion, a gap of 0.6 or less is closed at once.
            if (_IsInvasion && Mathf.Abs(DesLimitPos.x - LimitPos.x) <= 0.6f)
            {
                LimitPos = DesLimitPos;
            }
            else
            {
                // t is updateTime divided by the time the whole gap takes at FieldReturnBackSpeed,
                // so the line moves about FieldReturnBackSpeed times updateTime per call.
                // Mathf.Lerp clamps t to 1, so it never overshoots. A gap of 2 at speed 4 with
                // updateTime 0.1 gives t 0.2 and a step of 0.4.
                float newPosX = Mathf.Lerp(LimitPos.x, DesLimitPos.x, updateTime / (Mathf.Abs(DesLimitPos.x - LimitPos.x) / FieldReturnBackSpeed));
                LimitPos = new Vector3(newPosX, 0, 0);
            }
        }

        if (BackgroundManager != null)
        {
            BackgroundManager.UpdateBackgroundController(updateTime);
        }
    }

    public void LevelUpFenceAnim(int nextLevel, bool isHome)
    {
        // Does nothing when the background has no fence level-up controller.
        if (FenceLevelUp_GC != null)
        {
            if (isHome)
            {
                FenceLevelUp_GC.LevelUpFenceBlue(nextLevel, BackgroundManager.HomeMapID, true);
            }
            else
            {
                FenceLevelUp_GC.LevelUpFenceRed(nextLevel, BackgroundManager.EnemyMapID, true);
            }
        }
    }
    public void HideFences(bool isHome)
    {
        if (isHome)
        {
            // Parts 0 and 1 belong to the home side and parts 2 and 3 to the other side, here and
            // in the bounds and color methods below. Color.white * 0f is fully transparent.
            FenceParts[0].GetComponent<SpriteRenderer>().color = Color.white * 0f;
            FenceParts[1].GetComponent<SpriteRenderer>().color = Color.white * 0f;
        }
        else
        {
            FenceParts[2].GetComponent<SpriteRenderer>().color = Color.white * 0f;
            FenceParts[3].GetComponent<SpriteRenderer>().color = Color.white * 0f;
        }
    }

    public Bounds[] GetFenceLeftBound()
    {
        return new Bounds[] { FenceParts[0].bounds, FenceParts[1].bounds };
    }
    public Bounds[] GetFenceRightBound()
    {
        return new Bounds[] { FenceParts[2].bounds, FenceParts[3].bounds };
    }

    //controll damage effect on fences
    public void FenceDamageEffectInitialize()
    {
        // Both effects are reset together, whichever side is later played or stopped.
        LeftFenceDamageEffect.Initialize();
        RightFenceDamageEffect.Initialize();
    }
    public void PlayFenceDamageEffect(bool isHome)
    {
        if (isHome)
        {
            // Home plays the left fence effect and the other side plays the right one.
            LeftFenceDamageEffect.ShowDamageEffect(true, false, true);
        }
        else
        {
            RightFenceDamageEffect.ShowDamageEffect(true, false, true);
        }
    }
    public void StopFenceDamageEffect(bool isHome)
    {
        if (isHome)
        {
            LeftFenceDamageEffect.StopDamageEffect();
        }
        else
        {
            RightFenceDamageEffect.StopDamageEffect();
        }
    }
    public void SetFenceColorBreak(bool isHome, bool isBroken)
    {
        // Home tints parts 0 and 1; the other side tints part 2 through the last part.
        int loopFenceNumber = BackgroundManager.FenceParts.Length;
        int startFenceNumber = 2;
        if (isHome)
        {
            startFenceNumber = 0;
            loopFenceNumber = 2;
        }
        Color colorFence = CUSTOME_COLOR.FenceWallSmoking;
        if (isBroken)
        {
            colorFence = CUSTOME_COLOR.FenceBreak; //red
        }
        for (int j = startFenceNumber; j < loopFenceNumber; j++)
        {
            BackgroundManager.FenceParts[j].GetComponent<SpriteRenderer>().color = colorFence;
        }
    }
    public MINI_MAP GetMiniMapID(string clientID)
    {
        // The side is decided by comparing clientID with this client's own ID.
        if (GameManagerController.Instance.GetIsHome(clientID))
        {
            return BackgroundManager.HomeMapID;
        }
        else
        {
            return BackgroundManager.EnemyMapID;
        }
    }
}
