/*
 * Shows one map slot per prefab in a paged, snapping scroll view and keeps the player's saved map
 * choice in step with the page on screen. Initialize creates the slots under the scroll content.
 * Refresh then activates only the slots whose map is unlocked, rebuilds the paging and starts
 * GotoMiniMap to snap to the saved map. Each frame, Update forwards delta time to the slots once
 * ready and saves the current page's map when it differs. GotoMiniMap sets a flag while it runs,
 * which stops Update from saving during that time. Drag handlers tween the FadeImgs colour out and
 * back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Map content manager.
/// </summary>
public class MapContentManager : PineGameObject
{
	#region Members

    [Header("Container for map slots")]
    public Transform ScrollViewContent;

    [Header("Map ScrollRect")]
    public ScrollRect MapScrollRect;

    [Header("Map Slot Prefabs")]
    public MapContentSlot[] MapSlotPrefabs;

    [Header("Mask Alpha Map Rect Transform")]
    public RectTransform MaskAlphaRectTransform;

    [Header("Pages")]
    public ScrollSnap ScrollSnap_GC;
    public ScrollViewSnapPagingController Page_GC;

    [Header("Fade Out Object When Scrollview scroll")]
    public Image[] FadeImgs;
    public float FadeDuration = 0.25f;
    
    public bool IsInFadeOut { get; private set; }
    public bool IsInFadeIn { get; private set; }
    public int FadeAnimUniqueId { get; private set; }

    private bool _IsReady;
    /// <summary>
    /// True from the start of GotoMiniMap until one frame after its page change, so Update cannot
    /// save the old page's map over the stored selection before the snap lands.
    /// </summary>
    private bool _IsInRefreshMapProcess;

    #endregion

    public void Initialize()
    {
        int len = MapSlotPrefabs.Length;
        MapSlots = new MapContentSlot[len];
        for (int i = 0; i < len; i++)
        {
            // Slots keep prefab order, and the loop index becomes the slot's order id; SetParent
            // with false keeps the prefab's local layout values.
            MapSlots[i] = Instantiate<MapContentSlot>(MapSlotPrefabs[i]);
            MapSlots[i].C_Transform.SetParent(ScrollViewContent, false);
            MapSlots[i].Initialize(this, MaskAlphaRectTransform, false, i);
        }

        // Runs before the ready flag is set, so the first slot update already sees the unlocked
        // set activated.
        Refresh();
        _IsReady = true;
    }

    public void ResetMapScrollViewPosition()
    {
        StartCoroutine(GotoMiniMap());
    }

    /// <summary>
    /// Method fade out objects in begin drag.
    /// </summary>
    public void FadeOutObjectsInBeginDrag()
    {
        // Repeated begin-drag calls do nothing until an end-drag call clears this state.
        if (!IsInFadeOut)
        {
            IsInFadeOut = true;
            IsInFadeIn = false;

            if (LeanTween.isTweening(FadeAnimUniqueId))
            {
                LeanTween.cancel(FadeAnimUniqueId);
            }

            // Color.white * 0 zeroes every channel, alpha included, so the images go from opaque
            // white to fully transparent; each update writes the same colour to all FadeImgs.
            LTDescr fadeOutTween = LeanTween.value(gameObject, Color.white, Color.white * 0, FadeDuration)
                .setEase(LeanTweenType.easeInCubic)
                .setOnUpdate((Color value) =>
                {
                    int len = FadeImgs.Length;
                    for (int i = 0; i < len; i++)
                    {
                        FadeImgs[i].color = value;
                    }
                })
                .setOnComplete(() =>
                {

                });
        }
    }

    /// <summary>
    /// Method fade in objects in end drag.
    /// </summary>
    public void FadeInObjectsInEndDrag()
    {
        if (!IsInFadeIn)
        {
            IsInFadeIn = true;
            IsInFadeOut = false;

            if (LeanTween.isTweening(FadeAnimUniqueId))
            {
                LeanTween.cancel(FadeAnimUniqueId);
            }

            // Mirror of the fade out, from transparent back to opaque white with an ease-out
            // curve.
            LTDescr fadeInTween = LeanTween.value(gameObject, Color.white * 0, Color.white, FadeDuration)
                .setEase(LeanTweenType.easeOutCubic)
                .setOnUpdate((Color value) =>
                {
                    int len = FadeImgs.Length;
                    for (int i = 0; i < len; i++)
                    {
                        FadeImgs[i].color = value;
                    }
                })
                .setOnComplete(() =>
                {

                });
        }
    }

    /// <summary>
    /// Method Refresh map content
    ///  - Refresh the paging
    /// </summary>
    public void Refresh()
    {
        List<MINI_MAP> unlockMap = MenuController.Instance.PlayerData_GC.UnlockMap;
        for (int i = 0, len = MapSlots.Length; i < len; i++)
        {
            // Unlocked slots become active and locked ones inactive, so page positions count only
            // the unlocked slots.
            bool isContainMap = unlockMap.Contains(MapSlots[i].MapId);
            if (isContainMap)
            {
                MapSlots[i].gameObject.SetActive(true);
            }
            else
            {
                MapSlots[i].gameObject.SetActive(false);
            }
        }

        Page_GC.ClearPages();
        // Page count comes from the unlock list length rather than from the number of active
        // slots.
        Page_GC.Initialize(ScrollSnap_GC, unlockMap.Count);

        StartCoroutine(GotoMiniMap());
    }

    public void SetPlayEffects(bool isPlay)
    {
        for (int i = 0, len = MapSlots.Length; i < len; i++)
        {
            if (MapSlots[i].gameObject.activeSelf)
            {
                MapSlots[i].SetPlayParticleEffects(isPlay);
                MapSlots[i].SetPlaySpineAnimations(isPlay);
            }
        }
    }

    /// <summary>
    /// Gets seleted mini map.
    /// </summary>
    /// <returns></returns>
    public MINI_MAP GetSeletedMiniMap()
    {
        // Pages index only active slots, so the page number is mapped back by counting them. With
        // slots A (inactive), B and C (both active) and page 1: A is skipped, B moves the counter
        // from 0 to 1, and C matches and is returned.
        int currentPageId = ScrollSnap_GC.CurrentPage();

        // Fallback when no active slot reaches the page number.
        MINI_MAP miniMap = MapSlots[currentPageId].MapId;
        int len = MapSlots.Length;
        int counter = 0;
        // get	the map id of the paging
        for (int i = 0; i < len; i++)
        {
            if (MapSlots[i].gameObject.activeSelf)
            {
                if (counter == currentPageId)
                {
                    miniMap = MapSlots[i].MapId;
                    break;
                }

                counter++;
            }
        }

        return miniMap;
    }

	#region Updating

    private void Update()
    {
        if (_IsReady)
        {
            // Bounded by the prefab count, which equals MapSlots.Length after Initialize.
            for (int i = 0, len = MapSlotPrefabs.Length; i < len; i++)
            {
                MapSlots[i].UpdateMapContent(Time.deltaTime);
            }
        }

        // Update selected map ID
        if (!_IsInRefreshMapProcess)
        {
            // Saves only when the value changes, so the player file is not written every frame.
            byte selectedMapId = (byte)GetSeletedMiniMap();
            if (PlayerData.Instance.PlayerDataFile.SelectedMiniMap != selectedMapId)
            {
                PlayerData.Instance.PlayerDataFile.SelectedMiniMap = selectedMapId;
                PlayerData.Instance.SavePlayerFileData();
            }
        }
    }

	#endregion

	#region Coroutines

    /// <summary>
    /// Coroutine goto mini map. This method use for make scroll view show correct position
    /// </summary>
    /// <returns>The mini map.</returns>
    private IEnumerator GotoMiniMap()
    {
        _IsInRefreshMapProcess = true;

        // Waiting for enable scrollsnap
        yield return null;

        // Change page start at the map selected
        // get selected map
        MINI_MAP selectedMap = (MINI_MAP)PlayerData.Instance.PlayerDataFile.SelectedMiniMap;
        // Finds the saved map's position among active slots. If the map is absent, index ends
        // equal to the active count.
        int paramLen = MapSlots.Length;
        int index = 0;
        for (int i = 0; i < paramLen; i++)
        {
            if (MapSlots[i].gameObject.activeSelf)
            {
                if (MapSlots[i].MapId == selectedMap)
                {
                    break;
                }

                index++;
            }
        }
        ScrollSnap_GC.ChangePage(index);

        // Waiting for changed page
        yield return null;
        // Cleared one frame after ChangePage, once the new page can be read back.
        _IsInRefreshMapProcess = false;
    }

	#endregion

	/// <summary>
	/// Gets the map slots.
	/// </summary>
	/// <value>The map slots.</value>
	public MapContentSlot[] MapSlots { get; private set; }
}
