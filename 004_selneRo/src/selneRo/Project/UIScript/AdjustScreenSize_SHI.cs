/*
 * Enlarges scaleRoot to 1.18 times in x and y on screens wider than 1.6:1, taking scaleRoot from a
 * companion XDataAdjustScreenSize_SHI component when present.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class AdjustScreenSize_SHI : MonoBehaviour
    {
        public Transform scaleRoot;

        void Awake()
        {
            XDataAdjustScreenSize_SHI data = this.GetComponent<XDataAdjustScreenSize_SHI>();
            if(null != data)
            {
                this.enabled = data.enabled;
                scaleRoot = data.scaleRoot;
            }
            // 1920x1080 gives 1.78 and scales; a 16:10 screen gives exactly 1.6 and does not.
            if (1f * Screen.width / Screen.height > 1.6f && null != scaleRoot)
            {
                scaleRoot.localScale = new Vector3(1.18f, 1.18f, 1);
            }
        }
    }
}
