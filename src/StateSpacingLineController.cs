/*
 * Fades a line image in as a ScrollSnap settles on a page. Each frame, the distance between the
 * content's x position and the current page's anchor x sets the alpha: fully opaque at distance 0
 * and transparent from 30 units on.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class StateSpacingLineController : PineGameObject
{
    public ScrollSnap ScrollSnap_GC;

    private Image _LineImg;
    private Color _LineImgColor;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        _LineImg = GetComponent<Image>();
        // The original color is cached so that its RGB is kept and only the alpha changes each
        // frame.
        _LineImgColor = _LineImg.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (_LineImg != null && ScrollSnap_GC != null)
        {
            float alphaFactor = 0;
            float currentPosX = ScrollSnap_GC.GetCurrentContentLocalPosition().x;
            Vector3[] position = ScrollSnap_GC.GetPageAnchorPositions();
            float range = Mathf.Abs(position[ScrollSnap_GC.CurrentPage()].x - currentPosX);

            // Check current scrollview is moving
            float offset = 30;
            if (range <= offset)
            {
                // Example: a range of 12 gives 1 - 12/30 = 0.6 alpha. A range above 30 keeps the
                // alpha at 0.
                alphaFactor = 1 - (range / offset);
            }

            _LineImgColor.a = alphaFactor;
            _LineImg.color = _LineImgColor;
        }

    }
}
