/*
 * Adds a fade to a shop tab's selected state. Selecting restarts TweenChildrenAlpha and plays it
 * forward. Deselecting snaps the tween to its start value and disables it. Awake copies the data
 * component's enabled flag and finds the tween on the referenced object, adding one if it is
 * missing.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class ShopTabSelectState : UIItemSelectState
    {
        public TweenChildrenAlpha twnAlpha;

        protected override void SetSelectedDisplay(bool isSelected)
        {
            base.SetSelectedDisplay(isSelected);
            if (null == twnAlpha)
            {
                return;
            }

            if (isSelected)
            {
                twnAlpha.ResetToBeginning();
                twnAlpha.PlayForward();
            }
            else
            {
                // Sample(0, true) applies the tween's starting value at once. Disabling the tween
                // stops it from advancing afterwards.
                twnAlpha.Sample(0, true);
                twnAlpha.enabled = false;
            }

        }

        protected override void Awake()
        {
            base.Awake();
            XDataShopTabSelectState data = GetComponent<XDataShopTabSelectState>();
            if(data != null)
            {
                enabled = data.enabled;
                if (data.twnAlpha != null)
                {
                    // The existing component is reused, or one is added, so twnAlpha is set
                    // whenever the data component references an object.
                    twnAlpha = data.twnAlpha.gameObject.GetComponent<TweenChildrenAlpha>();
                    if (twnAlpha == null)
                    {
                        twnAlpha = data.twnAlpha.gameObject.AddComponent<TweenChildrenAlpha>();
                    }
                }
            }
        }
    }
}
