/*
 * Shows a looping Spine warning while the averaged Photon ping is too high.
 * UpdateNetworkNotification adds one PhotonNetwork.GetPing sample per call, and after each window
 * of about one second it compares the mean with LIMIT_TO_SHOW and calls Show or Hide. Awake
 * creates the Spine instance, and Initialize must follow to parent it, hide it and zero the
 * counters.
 */
using UnityEngine;
using Spine.Unity;

public class NetworkNotificationHelperController : PineGameObject
{
    [Header("Notification Spine skeleton")]
    public SkeletonGraphic NetworkNotificationSpinePrefab;

    [Header("Limit time to show notification")]
    [Range(150, 300)]
    public int LIMIT_TO_SHOW;

    /// <summary>
    /// Window length in seconds; the counters reset each time it is reached.
    /// </summary>
    private float _AVERAGE_PING_TIME = 1f;

    private float _TimePing;
    private int _TotalFrames;
    private int _TotalPingOnTime;

    private SkeletonGraphic _NetworkNotificationSpine;

    #region PineGameObject
    protected override void Awake()
    {
        base.Awake();

        _NetworkNotificationSpine = Instantiate<SkeletonGraphic>(NetworkNotificationSpinePrefab);
    }
    #endregion

    #region Class NetworkNotificationHelper implementation
    public void UpdateNetworkNotification(float updateTime)
    {
        _TimePing += updateTime;
        _TotalFrames += 1;
        _TotalPingOnTime += PhotonNetwork.GetPing();

        if (_TimePing >= _AVERAGE_PING_TIME)
        {
            // Mean of the per-call samples: for example, 60 calls summing 12000 ms give 200, which
            // shows the warning when LIMIT_TO_SHOW is 150.
            float ping = _TotalPingOnTime * 1f / _TotalFrames;
            _TimePing = 0;
            _TotalFrames = 0;
            _TotalPingOnTime = 0;

            if (ping >= LIMIT_TO_SHOW)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    public void Initialize(RectTransform parent)
    {
        _NetworkNotificationSpine.rectTransform.SetParent(parent, false);
        _NetworkNotificationSpine.color = PineUtil.COLOR_ZERO_ALPHA;
        _NetworkNotificationSpine.AnimationState.SetEmptyAnimation(0, 0f);

        _TimePing = 0;
        _TotalFrames = 0;
        _TotalPingOnTime = 0;
    }

    public void Show()
    {
        _NetworkNotificationSpine.color = Color.white;
        _NetworkNotificationSpine.AnimationState.SetAnimation(0, "animation", true);
    }

    public void Hide()
    {
        _NetworkNotificationSpine.color = PineUtil.COLOR_ZERO_ALPHA;
        _NetworkNotificationSpine.AnimationState.SetEmptyAnimation(0, 0f);
    }
    #endregion
}
