/*
 * Turns a quick vertical drag over the menu's content area into a tab change. Start caches the
 * left tab panel's corners once. Each frame, MouseUpdate tracks a press that starts right of that
 * panel and times it. A release within 0.2 s after at least 2 world units of vertical travel calls
 * OnSwipeUp or OnSwipeDown. Those pass the swipe on to MenuGUIController only when no list is
 * mid-scroll, no dialog is open and no battle search is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSwipeTabController : PineGameObject
{
    private const float _SWIPE_TIME_LIMIT = 0.2f;
    private const float _SWIPE_DISTANCE_LIMIT = 2f;

    private float _TimeSwipe;

    private bool _IsTouchDown;
    private Vector3 _TouchDownPosition;

    private Vector3[] _AreaSwipeAvailableCorners;

    public int SelectedTabIndex { get; private set; }

    private void Start()
    {
        // The corners are converted through the main camera's viewport so they are compared in the
        // same space as touch positions from ScreenToWorldPoint.
        _AreaSwipeAvailableCorners = new Vector3[4];
        
        MenuController.Instance.MenuGUI.LeftTabDeactivePnl.rectTransform.GetWorldCorners(_AreaSwipeAvailableCorners);
        var length = _AreaSwipeAvailableCorners.Length;
        for (var i = 0; i < length; i++)
        {
            var point = Camera.main.ScreenToViewportPoint(_AreaSwipeAvailableCorners[i]);
            _AreaSwipeAvailableCorners[i] = Camera.main.ViewportToWorldPoint(point);
        }
    }

    private void Update()
    {
        TouchUpdate(Time.deltaTime);
    }

    private void MouseUpdate(float updateTime)
    {
        var touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Leaving the area or dragging a DragHandeler item resets the tracking, so a swipe must
        // begin and end right of the panel.
        if (CheckOnAreaTab(touchPos) && DragHandeler.ItemBeingDragged == null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _IsTouchDown = true;
                _TouchDownPosition = touchPos;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_IsTouchDown)
                {
                    var mousePos = touchPos;
                    var distance = mousePos.y - _TouchDownPosition.y;

                    // Example: pressing at y 1 and releasing at y 3.5 after 0.15 s gives distance
                    // 2.5, fast and long enough, and upward, so OnSwipeUp runs. At 0.25 s, or with
                    // 1.5 units of travel, nothing happens.
                    if (_TimeSwipe <= _SWIPE_TIME_LIMIT && Mathf.Abs(distance) >= _SWIPE_DISTANCE_LIMIT)
                    {
                        if (mousePos.y > _TouchDownPosition.y)
                        {
                            OnSwipeUp();
                        }
                        else
                        {
                            OnSwipeDown();
                        }
                    }

                    _IsTouchDown = false;
                    _TimeSwipe = 0.0f;
                    _TouchDownPosition = PineUtil.VECTOR_3_ZERO;
                }
            }

            // The timer grows only while the press is held inside the area, including the press
            // frame.
            if (_IsTouchDown)
            {
                _TimeSwipe += updateTime;
            }
        }
        else
        {
            _IsTouchDown = false;
            _TimeSwipe = 0.0f;
            _TouchDownPosition = PineUtil.VECTOR_3_ZERO;
        }
    }

    private void TouchUpdate(float updateTime)
    {
        MouseUpdate(updateTime);
    }

    /// <summary>
    /// An upward swipe moves to the next index through SelectDownTab, and a downward swipe moves to
    /// the previous one.
    /// </summary>
    private void OnSwipeUp()
    {
        if (CheckCanScrollInTabHaveScrollView() && CheckIsNoHaveActiveDialog() && CheckIsNoHaveSearchingBattle())
        {
            MenuController.Instance.MenuGUI.SelectDownTab();
        }
    }

    private void OnSwipeDown()
    {
        if (CheckCanScrollInTabHaveScrollView() && CheckIsNoHaveActiveDialog() && CheckIsNoHaveSearchingBattle())
        {
            MenuController.Instance.MenuGUI.SelectUpTab();
        }
    }

    /// <summary>
    /// Only x is checked. Index 2 is the top-right corner, so any point at or right of the panel's
    /// right edge counts.
    /// </summary>
    private bool CheckOnAreaTab(Vector3 touchPos)
    {
        var result = false;
        if (touchPos.x >= _AreaSwipeAvailableCorners[2].x)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// On the Cards or Shop tab, a swipe counts only when its scroll view sits at the top or bottom
    /// end (normalized 1 or 0), so scrolling a list is not read as a tab change. Other tabs always
    /// allow it, and Shop is checked only when Cards is inactive.
    /// </summary>
    private bool CheckCanScrollInTabHaveScrollView()
    {
        var result = false;
        if (MenuController.Instance.MenuGUI.GetTabCardEquipment().IsActive)
        {
            var scrollview = MenuController.Instance.MenuGUI.GetTabCardEquipment().EquippedScrollview;
            if (scrollview.verticalNormalizedPosition >= 1.0f ||
                scrollview.verticalNormalizedPosition <= 0.0f)
            {
                result = true;
            }
        }
        else if (MenuController.Instance.MenuGUI.GetTabShopGUI().IsActive)
        {
            var scrollview = MenuController.Instance.MenuGUI.GetTabShopGUI().ShopScrollRect;
            if (scrollview.verticalNormalizedPosition >= 1.0f ||
                scrollview.verticalNormalizedPosition <= 0.0f)
            {
                result = true;
            }
        }
        else
        {
            result = true;
        }
        return result;
    }

    private bool CheckIsNoHaveActiveDialog()
    {
        var result = true;
        if (MenuController.Instance.MenuGUI.DialogPnl.IsActive)
        {
            result = false;
        }
        return result;
    }

    private bool CheckIsNoHaveSearchingBattle()
    {
        var result = true;
        if (MenuController.Instance.MenuGUI.GetTabStartBattleGUI().IsSearchingBattle)
        {
            result = false;
        }
        return result;
    }
}
