/*
 * Marker that hangs over a soldier: Initialize parents it to the soldier at the health-display x
 * and y with z of -3, then starts an endless tween that lifts it 0.1 units over 0.5 seconds.
 * Destruction goes through the base PineGameObject path.
 */
using UnityEngine;
using DG.Tweening;
public class AlertObject : PineGameObject
{
    public ClientSoldier AboveSoldier { get; private set; }
    public Vector3 OriginPosition { get; private set; }
    public Vector3 DesPosition { get; private set; }

    public int ID
    {
        private get;
        set;
    }
    private float _AnimTime;

    public bool isCheck;
    public void Initialize(ClientSoldier soldier, int id)
    {
        ID = id;
        isCheck = false;
        AboveSoldier = soldier;
        C_Transform.parent = AboveSoldier.transform;
        C_Transform.localPosition = new Vector3(AboveSoldier.HealethDisplayControllerPosition.x,AboveSoldier.HealethDisplayControllerPosition.y, -3);
        OriginPosition = C_Transform.localPosition;
        DesPosition = C_Transform.localPosition + Vector3.up * 0.1f;
        _AnimTime = 0.5f;  
        
        // SetLoops(-1) repeats without end, and with DOTween's default restart loop the marker
        // snaps back to the origin height each cycle, giving a bobbing motion.
        C_Transform.DOLocalMoveY(DesPosition.y, _AnimTime, false).SetEase(Ease.Linear).SetLoops(-1).SetAutoKill(true);
    }

    public override void DestroyPineGameObject(float delay = 0)
    {
        base.DestroyPineGameObject(delay);
    }
}
