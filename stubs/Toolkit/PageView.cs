// Stand-in for the outside PageView UI helper (not rebuilt): shows one page (child of `content`) at a time.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class PageView : MonoBehaviour
    {
        public RectTransform content;
        public int currentPage;
        public UnityEvent<PageView> onPageChange = new UnityEvent<PageView>();

        void Start()
        {
            ShowPage(currentPage);
        }

        public void NextPage()
        {
            ShowPage(currentPage + 1);
        }

        public void PrevPage()
        {
            ShowPage(currentPage - 1);
        }

        // Moves the content so that the page sits where the content's origin was, then tells the listeners.
        void ShowPage(int page)
        {
            if (content == null || content.childCount == 0) return;
            currentPage = Mathf.Clamp(page, 0, content.childCount - 1);
            var rect = content.GetChild(currentPage) as RectTransform;
            if (rect != null) content.anchoredPosition = new Vector2(-rect.anchoredPosition.x, -rect.anchoredPosition.y);
            onPageChange.Invoke(this);
        }

        public override string Summary()
        {
            return base.Summary() + " page=" + currentPage;
        }
    }
}
