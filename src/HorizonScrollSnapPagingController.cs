/*
 * Shows one page-indicator image per scroll-snap screen, coloring the current one ActiveColor and
 * the rest InActiveColor. Initialize builds the indicators, and Update polls the scroll snap each
 * frame, recoloring only when its current screen changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizonScrollSnapPagingController : PineGameObject
{
    public UnityEngine.UI.Extensions.HorizontalScrollSnap ScrollSnap_GC;
    public Image PagePrefab;
    public Image[] Pages;

    private int _CurrentPageIndex;
    public Color ActiveColor = Color.green;
    public Color InActiveColor = Color.white;

    // Unity's methods

    private void Start()
    {
        this._CurrentPageIndex = 0;

        SetPageColor();
    }

    // Public methods

    public void Initialize(UnityEngine.UI.Extensions.HorizontalScrollSnap scrollsnap, int lengthPage)
    {
        this.ScrollSnap_GC = scrollsnap;

        // Replaces any previous array; old images are destroyed only by ClearPages.
        Pages = new Image[lengthPage];

        // Generate Pages
        for (int i = 0; i < lengthPage; i++)
        {
            Image page = Instantiate(PagePrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            page.rectTransform.SetParent(transform, false);

            Pages[i] = page;
        }

        SetPageColor();

        // A single page needs no indicator, so its only dot is hidden; with two or more, all of
        // them are shown if the first was hidden.
        if(Pages.Length < 2)
        {
            if (Pages.Length > 0)
            {
                Pages[0].gameObject.SetActive(false);
            }
        }
        else
        {
            if(!Pages[0].gameObject.activeSelf)
            {
                int length1 = Pages.Length;
                for (int i = 0; i < length1; i++)
                {
                    Pages[i].gameObject.SetActive(true);
                }
            }
        }
    }

    public void ClearPages()
    {
        for (int i = Pages.Length - 1; i >= 0; i--)
        {
            GameObject go = Pages[i].gameObject;
            Destroy(go);
            // Pages keeps its length with null entries until Initialize replaces the array.
            Pages[i] = null;
        }
    }

    // Private methods
    private void Update()
    {
        if(this.ScrollSnap_GC != null)
        {
            int tempCurrentPageIndex = this.ScrollSnap_GC.CurrentScreen();
            if (this._CurrentPageIndex != tempCurrentPageIndex)
            {
                this._CurrentPageIndex = tempCurrentPageIndex;
                SetPageColor();
            }
        }
    }

    private void SetPageColor()
    {
        int length = Pages.Length;
        for (int i = 0; i < length; i++)
        {
            if (i == this._CurrentPageIndex)
            {
                Pages[i].color = this.ActiveColor;
            }
            else
            {
                Pages[i].color = this.InActiveColor;
            }
        }
    }
}
