/*
 * Highlight subclass of XDataUIItemHighLight holding an XDataTweenChildrenAlpha reference, and
 * registers its class name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataAlphaHighLight : XDataUIItemHighLight
    {
        public XDataTweenChildrenAlpha twnAlpha;
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }

        void Start () 
        {
        }
  
    }
}
