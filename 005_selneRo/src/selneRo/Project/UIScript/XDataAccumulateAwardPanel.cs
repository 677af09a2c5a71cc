/*
 * Defines an award entry and an award page with seven day roots, a sign object, and title, get and
 * got widgets. The page also holds monthly sign-in controls and the repair-sign confirmation
 * widgets. Both components register their GameObject with CodeUpdateManager by type name in Awake;
 * the page derives from XDataNGUIBasePanel and the item from MonoBehaviour.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataAccumulateAwardItem : MonoBehaviour
    {
        public UILabel lbDays;
        public UILabel lbRuneCount;
        public XDataShowAwardContent showAwardContent;
        public GameObject objCheckMark;

        public UILabel labDays;

        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {
            
        }
    }

    public class XDataAccumulateAwardPage : XDataNGUIBasePanel
    {
        /// <summary>
        /// Sets the size of objRoots to seven for a newly added component.
        /// </summary>
        private const int TOTAL_DAYS = 7;

        /// <summary>
        /// The initializer creates seven null slots; a length and contents saved in the scene or
        /// prefab replace it on load, so the array need not stay at seven.
        /// </summary>
        public GameObject[] objRoots = new GameObject[TOTAL_DAYS];

        public GameObject goSign;

        public UILabel lbTitle;
        public GameObject objGetButton;
        public GameObject objHasGot;
        public Transform itemRoot = null;

        //以下属性与月度签到相关
        public GameObject goMonthSign;
        public GameObject btnMonthGet;
        public GameObject goMonthHasGot;
        public GameObject btnMonthRepairSign;
        public Transform monthItemRoot = null;
        
        public GameObject goMessage;
        public GameObject showAward;
        public UILabel month_labTime;
        public GameObject btnConfirmRepairSign;
        public GameObject btnCancelRepairSign;
        public UILabel lab_RepairPrice_btn;
        public UILabel lab_RepairPrice;

        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }
}
