/*
 * Scales every child widget's alpha, including inactive widgets, by one group factor. Each
 * widget's own alpha is remembered the first time the setter sees it. For example, a widget at 0.8
 * shows 0.4 when alpha is set to 0.5, and shows 0.8 again when alpha is set back to 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project
{
    /// <summary>
    /// Fades a whole group: alpha multiplies the alpha every widget under this object had when
    /// first faded.
    /// </summary>
    public class UIAlpha : MonoBehaviour
    {
        private float m_alpha = 1f;
        private Dictionary<UIWidget, float> m_baseAlpha = new Dictionary<UIWidget, float>();

        public float alpha
        {
            get { return m_alpha; }
            // A widget added later takes its alpha at that moment as its base. An alpha set on a
            // known widget from elsewhere is overwritten by base times m_alpha on the next set.
            set
            {
                m_alpha = Mathf.Clamp01(value);
                UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
                for (int i = 0; i < widgets.Length; i++)
                {
                    float baseAlpha;
                    if (!m_baseAlpha.TryGetValue(widgets[i], out baseAlpha))
                    {
                        baseAlpha = widgets[i].alpha;
                        m_baseAlpha.Add(widgets[i], baseAlpha);
                    }
                    widgets[i].alpha = baseAlpha * m_alpha;
                }
            }
        }
    }
}
