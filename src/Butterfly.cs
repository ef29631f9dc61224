/*
 * Flies a Spine-animated butterfly along a looping Bezier path built from designer points and
 * flips it to face its travel direction. Initialize turns the points into four-point curve groups,
 * sets the starting facing and starts the looping skeleton animation. PlayButterflyAnimation then
 * starts a ping-pong LeanTween move along the path, and each repeat end flips the x scale.
 * StopButterflyAnimation cancels the tween on this object.
 */
using UnityEngine;
using Spine.Unity;

[System.Serializable]
public class Butterfly : PineGameObject
{
    private Vector3[] _SplinePosList;
    /// <summary>
    /// Holds the sign of the x scale; it is -1 by default and flips on each ping-pong turn.
    /// </summary>
    private int _UnitScale = -1;
    private float _MoveTime;

    protected override void Awake()
    {
        base.Awake();
        this.C_Transform.SetLocalScaleX(-1);
    }

    private void PlaySplineAnimation(Vector3[] splinePositions)
    {
        this.C_Transform.position = splinePositions[0];
        LTBezierPath ltPath = new LTBezierPath(splinePositions);
        // setOnCompleteOnRepeat makes OnCallbackAnimation run at every turn of the ping-pong, not
        // only once, which keeps the facing in step with the direction.
        LeanTween
            .move(this.gameObject, ltPath, _MoveTime)
            .setEase(LeanTweenType.linear)            
            .setLoopPingPong(0)
            .setOnCompleteOnRepeat(true)
            .setOnComplete(OnCallbackAnimation);
    }
    void OnCallbackAnimation()
    {
        _UnitScale *= -1;
        this.C_Transform.SetLocalScaleX(_UnitScale);
    }
    #region CreateBezierPoisitions    
    private Vector3[] CreateBezierPositions(BezierPosition[] bezierPositions)
    {
        if (bezierPositions.Length > 1)
        {
            // Each gap between consecutive points becomes one four-entry group, so 3 points yield
            // 2 groups and 8 entries. Both middle entries are the same point, derived from the two
            // endpoints and the Strength value.
            Vector3[] splinePositions = new Vector3[(bezierPositions.Length - 1) * 4];
            int index = 0;
            for (int i = 0; i < bezierPositions.Length - 1; i++)
            {
                Vector3 pointWithStrenth = PineUtil.GetThirdPointOfTriangle(bezierPositions[i].Position, bezierPositions[i + 1].Position, bezierPositions[i].Strength);
                splinePositions[index++] = bezierPositions[i].Position;
                splinePositions[index++] = pointWithStrenth;
                splinePositions[index++] = pointWithStrenth;
                splinePositions[index++] = bezierPositions[i + 1].Position;
            }
            return splinePositions;
        }
        else
        {
            return new Vector3[0];
        }
    }
    #endregion

    public void Initialize(BezierPosition[] bezierPositions, float moveTime)
    {
        _MoveTime = moveTime;
        _SplinePosList = CreateBezierPositions(bezierPositions);    
        // The butterfly is turned to the other facing when the path starts by heading left; this
        // is checked only when there are more than two points.
        if(bezierPositions.Length > 2 && bezierPositions[0].Position.x > bezierPositions[1].Position.x)
        {
            this._UnitScale = 1;
        }
        this.C_Transform.SetLocalScaleX(_UnitScale);
        this.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "01_butterfly", true);
    }

    public void PlayButterflyAnimation()
    {        
        PlaySplineAnimation(_SplinePosList);
    }
    public void StopButterflyAnimation()
    {
        LeanTween.cancel(this.gameObject);
    }
}
[System.Serializable]
public class ButterflyLabel
{
    [Tooltip("This property should have lenght > 1")]
    public BezierPosition[] Positions;
    public float MoveTime = 15;

}
[System.Serializable]
public class BezierPosition
{
    public Vector3 Position;
    [Range(0.1f, 1)]
    public float Strength;
}
