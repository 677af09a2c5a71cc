using System;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// A panel of several pages behind tabs. ChangeToPage records the page, shows its tab (the tab
    /// object named by the page number) as selected and has the panel enter it; page 0 is no page.
    /// </summary>
    public class SubPagePanel : NGUIBasePanel
    {
        private List<UIItemHighLight> m_highlights = new List<UIItemHighLight>();
        private int m_curPageIndex = 0;

        protected int CurPageIndex
        {
            get { return m_curPageIndex; }
        }

        protected void InitHighlights(List<UIItemHighLight> highlights)
        {
            m_highlights = highlights ?? new List<UIItemHighLight>();
        }

        public void ChangeToPage(Enum page)
        {
            m_curPageIndex = Convert.ToInt32(page);
            string tabName = m_curPageIndex.ToString();
            for (int i = 0; i < m_highlights.Count; i++)
            {
                if (m_highlights[i] != null && m_highlights[i].gameObject.name == tabName)
                {
                    m_highlights[i].IsSelected = true;
                }
            }
            OnEnterPage(m_curPageIndex);
        }

        /// <summary>Fills the page the panel has just moved to.</summary>
        protected virtual void OnEnterPage(int pageIndex)
        {
            m_curPageIndex = pageIndex;
        }
    }
}
