using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Base of the widgets that fit themselves to the screen: AdaptScreenSize runs on Awake, again on
    /// Start (once the subclass has found its anchors) and whenever the screen size changes.
    /// </summary>
    public abstract class ScreenAdapter : MonoBehaviour
    {
        private int m_width = 0;
        private int m_height = 0;

        protected virtual void Awake()
        {
            _Adapt();
        }

        protected virtual void Start()
        {
            _Adapt();
        }

        protected virtual void Update()
        {
            if (m_width != Screen.width || m_height != Screen.height)
            {
                _Adapt();
            }
        }

        private void _Adapt()
        {
            m_width = Screen.width;
            m_height = Screen.height;
            if (m_width > 0 && m_height > 0)
            {
                AdaptScreenSize();
            }
        }

        protected abstract void AdaptScreenSize();
    }
}
