/*
 * Holds a text label and power and CD bar sprites; XDataHeroBloodBar refers to this type for its
 * deadSlider field.
 */
using UnityEngine;
namespace selneRo.Project.Assets.Scripts.Utility {
    public class XDataSliderControl : MonoBehaviour {

        public UILabel lbl_text;
        public UISprite _powSlider;
        public UISprite _cdBar;
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start()
        {
        }
        
    }
}
