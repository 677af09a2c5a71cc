using System;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// A panel of several pages picked by tabs (children named by their page number). Asking for
    /// the page already shown does nothing, so a panel leaves through page 0 when it hides.
    /// </summary>
    public abstract class SubPagePanel : NGUIBasePanel
    {
        private List<UIItemHighLight> m_highlights = new List<UIItemHighLight>();

        public int CurPageIndex { get; private set; }

        /// <summary>
        /// The tabs' highlights; the one named after the current page is shown selected.
        /// </summary>
        protected void InitHighlights(List<UIItemHighLight> highlights)
        {
            m_highlights = highlights ?? new List<UIItemHighLight>();
        }

        /// <summary>
        /// Shows a page: selects its tab and calls OnEnterPage, unless it is the current page.
        /// </summary>
        public void ChangeToPage(Enum page)
        {
            int pageIndex = Convert.ToInt32(page);
            if (pageIndex == CurPageIndex)
            {
                return;
            }
            CurPageIndex = pageIndex;
            string name = pageIndex.ToString();
            for (int i = 0; i < m_highlights.Count; i++)
            {
                if (m_highlights[i] != null && m_highlights[i].gameObject.name == name)
                {
                    m_highlights[i].IsSelected = true;
                }
            }
            OnEnterPage(pageIndex);
        }

        /// <summary>
        /// What a page shows when it is entered; the panels override it for their pages.
        /// </summary>
        protected abstract void OnEnterPage(int pageIndex);
    }
}
