/*
 * Draws page-indicator dots for a ScrollSnap. Initialize creates one image per page under this
 * object, and Update polls the snap's current page each frame, recoloring the dots only when the
 * page changes so that the current dot uses ActiveColor and the rest InActiveColor. A single page
 * hides its dot, and ClearPages destroys the dots.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewSnapPagingController : PineGameObject
{
    public ScrollSnap ScrollSnap_GC;

    public Image PagePrefab;
    public Image[] Pages;
    private int _CurrentPageIndex;
    public Color ActiveColor = Color.green;
    public Color InActiveColor = Color.white;

    private void Start()
    {
        _CurrentPageIndex = 0;
        // SetPageColor reads Pages.Length, so Pages must already be assigned when Start runs.
        SetPageColor();
    }

    public void Initialize(ScrollSnap scrollsnap, int lengthPage)
    {
        ScrollSnap_GC = scrollsnap;

        Pages = new Image[lengthPage];
        for (int i = 0; i < lengthPage; ++i)
        {
            Image pageImg = Instantiate(PagePrefab);
            pageImg.rectTransform.SetParent(transform, false);

            Pages[i] = pageImg;
        }

        SetPageColor();
        // A lone dot is hidden because there is nothing to page between. With more pages, the dots
        // are switched on only when the first one was found inactive.
        if (Pages.Length < 2)
        {
            Pages[0].gameObject.SetActive(false);
        }
        else if (!Pages[0].gameObject.activeSelf)
        {
            int totalPages = Pages.Length;
            for (int i = 0; i < totalPages; ++i)
            {
                Pages[i].gameObject.SetActive(true);
            }
        }
    }

    public void ClearPages()
    {
        for (int i = Pages.Length - 1; i >= 0; i--)
        {
            GameObject go = Pages[i].gameObject;
            Destroy(go);
            // Slots are nulled after their objects are destroyed, and the array itself is replaced
            // only by the next Initialize.
            Pages[i] = null;
        }
    }

    void Update()
    {
        if (ScrollSnap_GC != null)
        {
            int page = ScrollSnap_GC.CurrentPage();
            if (_CurrentPageIndex != page)
            {
                _CurrentPageIndex = page;
                SetPageColor();
            }
        }
    }

    // Controller
    private void SetPageColor()
    {
        int totalPages = Pages.Length;
        for (int i = 0; i < totalPages; ++i)
        {
            if (i == _CurrentPageIndex)
            {
                Pages[i].color = ActiveColor;
            }
            else
            {
                Pages[i].color = InActiveColor;
            }


        }
    }
}
