/*
 * Honor panel with win and total count labels, an honor exp slider, a title label, a ladder popup
 * and two sword objects; bound in Awake.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataHonorPanel : XDataNGUIBasePanel
    {

        public UILabel Label_WinTimes;

        public UILabel Label_TotalTimes;

        public UISlider Slider_HonorExp;

        public UILabel honorTitle;

        public GameObject ladderPopup;
        public GameObject swordShield;
        public GameObject doubleSword;   

	    private void Awake()
	    {
		    SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name,gameObject);
	    }
    }
}
