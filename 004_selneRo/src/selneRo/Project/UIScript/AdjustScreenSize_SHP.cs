/*
 * On screens wider than 1.6:1, widens a left background sprite to 291, moves the hero texture and
 * shifts the partner info panel to x = -460. The references come from a companion
 * XDataAdjustScreenSize_SHP component when present.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class AdjustScreenSize_SHP : MonoBehaviour
    {
        public UISprite sprLeftBg;
        public Transform heroTextureTrans;
        public Transform partnerInfoTrans;
	
	    void Awake () 
        {
	        XDataAdjustScreenSize_SHP data = this.GetComponent<XDataAdjustScreenSize_SHP>();
            if(null != data)
            {
                this.enabled = data.enabled;
                sprLeftBg = data.sprLeftBg;
                heroTextureTrans = data.heroTextureTrans;
                partnerInfoTrans = data.partnerInfoTrans;
            }

            if (1f * Screen.width / Screen.height > 1.6f)
            {
                // The same value also becomes the hero texture's x position, with its y and z
                // kept.
                int width = 291;
                if (null != sprLeftBg)
                {
                    sprLeftBg.width = width;
                }
                if (null != heroTextureTrans)
                {
                    heroTextureTrans.localPosition = new Vector3(width, heroTextureTrans.localPosition.y, heroTextureTrans.localPosition.z);
                }
                partnerInfoTrans.localPosition = new Vector3(-460, partnerInfoTrans.localPosition.y, partnerInfoTrans.localPosition.z);
            }
	    }
    }
}
