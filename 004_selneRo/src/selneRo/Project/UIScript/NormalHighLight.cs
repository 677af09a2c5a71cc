/*
 * A highlight that shows selection by activating a GameObject. Awake calls the base first, so the
 * item registers under the type from XDataUIItemHighLight before XDataNormalHighLight supplies the
 * highlight object.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class NormalHighLight : UIItemHighLight
    {
        public GameObject highLight;

        protected override void SetSelectedDisplay(bool isSelected)
        {
            if (null != highLight)
            {
                highLight.SetActive(isSelected);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            var xData = GetComponent<XDataNormalHighLight>();
            if (null != xData)
            {
                this.enabled = xData.enabled;
                highLight = xData.highLight;
            }
        }
    }
}
