/*
 * Pre-battle prepare panel with an object array for each team, a ready button, a time label and a
 * time slider sprite, bound on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataPreBattlePreparePanel : XDataNGUIBasePanel
    {
        /// <summary>
        /// The array lengths come from the scene.
        /// </summary>
        public GameObject[] teamObjs1;
        public GameObject[] teamObjs2;
        public GameObject readyBtn;
        public UILabel timeLabel;
        public UISprite timeSlider;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
