/*
 * Holds a message label, a receive-time label, a button, doubleCard, wrap and accessory objects,
 * and red and blue button backgrounds. Awake passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;


namespace selneRo.Project.UIScript
{
    public class XDataMailItem_UI : MonoBehaviour
    {
        public UILabel MsgContent;
        public UILabel ReceiveTime;
        public GameObject Button;
        public GameObject doubleCard;
        public GameObject wrap;
        public GameObject Accessory;

        /// <summary>
        /// Two alternative button backgrounds, one red and one blue.
        /// </summary>
        public GameObject redBtnBg;
        public GameObject blueBtnBg;

        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }
    }
}
