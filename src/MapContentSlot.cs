using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

/// <summary>
/// Map content slot.
/// </summary>
public class MapContentSlot : PineGameObject, IPointerDownHandler, IPointerClickHandler
{
    [Header("Map Component parameters")]
    public CanvasGroup CanvasGroupComponent;
    public RectTransform ContainerRectTransform;
    public RectTransform MapUnlockableRectTransform;
    public RectTransform MapLockedRectTransform;
    public Image MapDisplayImg;

    [Header("Map Configs")]
    public MINI_MAP MapId;

    public Text GemTxt;
    public Text NameUnlockableTxt;
    public Text NameLockedTxt;

    public bool IsLocked;
    
    public float TOUCH_DOWN_WAITING_DURATION = 0.1f;

    private MapContentManager _ContentManager;
    private RectTransform _MaskRectTransform;

    private bool _IsUpdateAlpha;

    private int _OrderId;

    private bool _IsTouchDown;
    private float _TouchDownWaitingTime;

    private Vector3 _PreviousPosition;

    private List<SkeletonGraphic> _SkeletonGraphics;
    private ParticleSystem[] _ParticleEffChilds;
	
    public int _RequireGem { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // Inactive children are included, so effects that are hidden at start can still be played
        // or stopped.
        _ParticleEffChilds = C_Transform.GetComponentsInChildren<ParticleSystem>(true);
    }

    /// <summary>
    /// Initialize the map slot.
    /// </summary>
    /// <param name="contentManager">Owning content manager.</param>
    /// <param name="maskRectTransform">Mask rect used for the alpha and size update.</param>
    /// <param name="isLocked">If set to <c>true</c> is locked.</param>
    /// <param name="orderID">Order of the slot.</param>
    public void Initialize(MapContentManager contentManager, RectTransform maskRectTransform, bool isLocked, int orderID)
    {
        _ContentManager = contentManager;
        _OrderId = orderID;
        _MaskRectTransform = maskRectTransform;

        // Without a mask rect, the alpha and size updates are skipped for this slot.
        if (maskRectTransform != null)
        {
            _IsUpdateAlpha = true;
        }

        int requireGem = DesignHelper.GetDesignMapMoney(MapId);
        string name = DesignHelper.GetDesignMapName(MapId);

        _RequireGem = requireGem;
        NameUnlockableTxt.text = name.ToString();
        NameLockedTxt.text = name.ToString();
        GemTxt.text = _RequireGem.ToString();

        SetLockMapSlot(isLocked);

        _SkeletonGraphics = new List<SkeletonGraphic>();
        // Spine graphics are gathered once, in depth-first order, from the slot's whole hierarchy.
        GetSkeletonGraphics(transform);
    }

    /// <summary>
    /// Sets the lock map slot.
    /// </summary>
    /// <param name="isLocked">If set to <c>true</c> is locked.</param>
    public void SetLockMapSlot(bool isLocked)
    {
        IsLocked = isLocked;
        MapUnlockableRectTransform.gameObject.SetActive(!isLocked);
        MapLockedRectTransform.gameObject.SetActive(isLocked);
    }

    /// <summary>
    /// Method set enable map slot
    /// </summary>
    public void SetEnableMapSlot(bool isEnable)
    {
        ContainerRectTransform.gameObject.SetActive(isEnable);
    }
	
    public void UpdateMapContent(float updateTime)
    {
        // Only locked slots track pointer release, which restores the pressed scale.
        if (IsLocked)
        {
            UpdatePointer(updateTime);
        }

        if (_IsUpdateAlpha)
        {
            UpdateAlphaMask(updateTime);
            UpdateSize(updateTime);
        }

        // Update alpha for spine animations
        if (_SkeletonGraphics.Count > 0)
        {
            for (int i = 0, count = _SkeletonGraphics.Count; i < count; i++)
            {
                // Spine graphics are tinted by the group alpha every frame so they fade along with
                // the rest of the slot.
                _SkeletonGraphics[i].color = Color.white * CanvasGroupComponent.alpha;
            }
        }
    }

    /// <summary>
    /// Sets the play particle effects.
    /// </summary>
    /// <returns>The play particle effects.</returns>
    /// <param name="isPlay">If set to <c>true</c> is play.</param>
    public void SetPlayParticleEffects(bool isPlay)
    {
        for (int i = 0, len = _ParticleEffChilds.Length; i < len; i++)
        {
            if (isPlay)
            {
                _ParticleEffChilds[i].Play();
            }
            else
            {   // Stop
                _ParticleEffChilds[i].Stop();
            }
        }
    }

    /// <summary>
    /// Sets the play spine animations.
    /// </summary>
    /// <returns>The play spine animations.</returns>
    /// <param name="isPlay">If set to <c>true</c> is play.</param>
    public void SetPlaySpineAnimations(bool isPlay)
    {
        for (int i = 0, len = _SkeletonGraphics.Count; i < len; i++)
        {
            _SkeletonGraphics[i].gameObject.SetActive(isPlay);
        }
    }

    #region Pointer

    /// <summary>
    /// Method release the touch state and reset the locked map scale when the pointer is up.
    /// </summary>
    /// <param name="updateTime">Update time.</param>
    public void UpdatePointer(float updateTime)
    {
        if (Input.GetMouseButtonUp((int)TouchMouseType.Left))
        {
            if (IsLocked && _IsTouchDown)
            {
                _IsTouchDown = false;
            }

            // Releasing anywhere restores scale 1, even if the press ended outside this slot.
            if (MapLockedRectTransform.localScale.x != 1)
            {   // Press point out of rect transform
                MapLockedRectTransform.localScale = PineUtil.VECTOR_3_ONE;
            }
        }
    }

    /// <summary>
    /// Method event trigger call when the pointer click, ignore it in this method
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Method event trigger call when the pointer down, shrink the locked map and remember the position
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        _IsTouchDown = true;
        _TouchDownWaitingTime = 0;

        // Each press multiplies the current scale by 0.95, so two presses without a release shrink
        // it to about 0.9025.
        MapLockedRectTransform.localScale = MapLockedRectTransform.localScale * 0.95f;

        _PreviousPosition = Input.mousePosition;
    }

    #endregion

    /// <summary>
    /// Method update color by the distance to the mask
    /// </summary>
    private void UpdateAlphaMask(float updateTime)
    {
        // 1. Determine map slot position
        Vector3[] mapConners = new Vector3[4];

        // Get world conners
        if (IsLocked)
        {
            MapLockedRectTransform.GetWorldCorners(mapConners);
        }
        else
        {
            MapUnlockableRectTransform.GetWorldCorners(mapConners);
        }

        // Corners 0 and 3 are bottom-left and bottom-right, so this is the horizontal centre.
        float mapXPos = (mapConners[0].x + mapConners[3].x) * 0.5f;

        // 2. Determine mask position
        Vector3[] maskConners = new Vector3[4];

        _MaskRectTransform.GetWorldCorners(maskConners);

        // Alpha stays 1 within 35% of the mask width from its centre and then falls linearly; with
        // a width of 1000, a distance of 525 gives 1 - 175/350 = 0.5, and from 700 on the alpha
        // reaches 0 (CanvasGroup clamps negative values).
        float maskTrueXPos = Mathf.Abs(maskConners[0].x - maskConners[3].x) * 0.35f;
        float maskFullXPos = Mathf.Abs(maskConners[0].x - maskConners[3].x) * 0.35f;
        float maskXPos = (maskConners[0].x + maskConners[3].x) * 0.5f;

        // 3. Calculate distance
        float distance = Mathf.Abs(mapXPos - maskXPos);
        if (distance > maskTrueXPos)
        {
            CanvasGroupComponent.alpha = 1 - ((distance - maskTrueXPos) / maskFullXPos);
        }
        else
        {
            CanvasGroupComponent.alpha = 1;
        }
    }

    /// <summary>
    /// Method update scale by the distance to the mask
    /// </summary>
    private void UpdateSize(float updateTime)
    {
        Vector3[] mapConners = new Vector3[4];

        // Get world conners
        if (IsLocked)
        {
            MapLockedRectTransform.GetWorldCorners(mapConners);
        }
        else
        {
            MapUnlockableRectTransform.GetWorldCorners(mapConners);
        }

        float mapXPos = (mapConners[0].x + mapConners[3].x) * 0.5f;

        Vector3[] maskConners = new Vector3[4];

        _MaskRectTransform.GetWorldCorners(maskConners);

        // Full size holds within 15% of the mask width, then shrinks by the extra distance over
        // the full width, clamped at 0.7; with a width of 1000, a distance of 300 gives 0.85.
        float maskTrueXPos = Mathf.Abs(maskConners[0].x - maskConners[3].x) * 0.15f;
        float maskFullXPos = Mathf.Abs(maskConners[0].x - maskConners[3].x) * 1;

        float maskXPos = (maskConners[0].x + maskConners[3].x) * 0.5f;

        // 3. Calculate distance
        float distance = Mathf.Abs(mapXPos - maskXPos);
        float scaleValue = 1;
        float minScale = 0.7f;
        if (distance > maskTrueXPos)
        {
            scaleValue = 1 - ((distance - maskTrueXPos) / maskFullXPos);
            if (scaleValue < minScale)
            {
                scaleValue = minScale;
            }
        }
        else
        {
            scaleValue = 1;
        }

        // When the locked rect is scaled here, the pressed 0.95 scale from OnPointerDown is
        // overwritten in the same frame.
        if (IsLocked)
        {
            MapLockedRectTransform.localScale = PineUtil.VECTOR_3_ONE * scaleValue;
        }
        else
        {
            MapUnlockableRectTransform.localScale = PineUtil.VECTOR_3_ONE * scaleValue;
        }
    }

    private void GetSkeletonGraphics(Transform transformObject)
    {
        // This recursion visits every descendant, so a deep hierarchy costs one call per
        // transform.
        SkeletonGraphic skeleton = transformObject.GetComponent<SkeletonGraphic>();
        if (skeleton != null)
        {
            _SkeletonGraphics.Add(skeleton);
        }

        for (int i = 0, count = transformObject.childCount; i < count; i++)
        {
            GetSkeletonGraphics(transformObject.GetChild(i));
        }
    }
}
