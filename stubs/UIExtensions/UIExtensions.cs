// Stand-in for Unity UI Extensions: scroll snaps that keep a current page over the active children of their content (changed by calls or a horizontal swipe) and a soft mask that holds its settings; nothing is drawn.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    /// <summary>Page state shared by the snaps: pages are the active children of the scroll content, one page width apart.</summary>
    internal sealed class SnapPager
    {
        const float SWIPE_THRESHOLD = 50f;
        internal readonly MonoBehaviour _Owner;
        float _DragStartX;
        internal int Current;
        internal bool LaysOutPages; // ScrollSnap: its content's layout group puts the pages one page width apart

        internal SnapPager(MonoBehaviour owner) { _Owner = owner; }

        internal Transform Content
        {
            get
            {
                ScrollRect scroll = _Owner.GetComponent<ScrollRect>();
                if (scroll != null && scroll.content != null) return scroll.content;
                return _Owner.transform.childCount > 0 ? _Owner.transform.GetChild(0) : _Owner.transform;
            }
        }

        internal int Count
        {
            get
            {
                Transform content = Content;
                int n = 0;
                for (int i = 0; i < content.childCount; i++) if (content.GetChild(i).gameObject.activeSelf) n++;
                return n;
            }
        }

        float Width
        {
            get
            {
                RectTransform rt = _Owner.transform as RectTransform;
                return rt != null && rt.rect.width > 0f ? rt.rect.width : 1f;
            }
        }

        // Where the content sits when page i is shown.
        internal Vector3[] Anchors()
        {
            Vector3 p = Content.localPosition;
            var anchors = new Vector3[Mathf.Max(Count, Current + 1)];
            for (int i = 0; i < anchors.Length; i++) anchors[i] = new Vector3(-i * Width, p.y, p.z);
            return anchors;
        }

        // With no pages under the content there is no last page to stop at, so the page is taken as asked.
        internal void GoTo(int page)
        {
            int count = Count;
            Current = count > 0 ? Mathf.Clamp(page, 0, count - 1) : Mathf.Max(0, page);
            Transform content = Content;
            for (int i = 0, k = 0; LaysOutPages && i < content.childCount; i++)
                if (content.GetChild(i).gameObject.activeSelf) content.GetChild(i).localPosition = new Vector3(k++ * Width, 0f, 0f);
            Content.localPosition = Anchors()[Current];
        }

        internal void BeginDrag(PointerEventData e) => _DragStartX = e.position.x;

        // A swipe to the left shows the next page, to the right the previous one.
        internal void EndDrag(PointerEventData e)
        {
            float dx = e.position.x - _DragStartX;
            if (Mathf.Abs(dx) >= SWIPE_THRESHOLD) GoTo(Current + (dx < 0f ? 1 : -1));
        }
    }

    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>Spacing factor between pages, kept as set (pages are not laid out here).</summary>
        public float PageStep = 1f;
        internal SnapPager _Pager;

        // Per component (a copied component makes its own).
        internal SnapPager Pager => _Pager != null && _Pager._Owner == this ? _Pager : _Pager = new SnapPager(this);

        public void OnBeginDrag(PointerEventData eventData) => Pager.BeginDrag(eventData);
        public void OnEndDrag(PointerEventData eventData) => Pager.EndDrag(eventData);
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        public int CurrentScreen() => Pager.Current;
    }

    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        SnapPager _Pager;

        SnapPager Pager => _Pager != null && _Pager._Owner == this ? _Pager : _Pager = new SnapPager(this) { LaysOutPages = true };

        public int CurrentPage() => Pager.Current;
        public void ChangePage(int page) => Pager.GoTo(page);
        public Vector3 GetCurrentContentLocalPosition() => Pager.Content.localPosition;
        public Vector3[] GetPageAnchorPositions() => Pager.Anchors();

        public void OnBeginDrag(PointerEventData eventData) => Pager.BeginDrag(eventData);
        public void OnEndDrag(PointerEventData eventData) => Pager.EndDrag(eventData);
    }

    /// <summary>Holds the mask texture and areas; nothing is drawn, so nothing is masked.</summary>
    public class SoftMaskScript : MonoBehaviour
    {
        public Texture AlphaMask;
        public RectTransform MaskArea;
        public RectTransform maskScalingRect;
    }
}
