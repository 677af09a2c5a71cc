/*
 * Holds the time and grey button labels, get button, has-got object and award content for the
 * daily award page. Awake binds it to CodeUpdateManager by type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataDailyAwardPage : MonoBehaviour
    {
        public UILabel lbTime;
        public UILabel lbGreyButtonText;
        public GameObject objGetButton;
        public GameObject objHasGot;

        public XDataShowAwardContent awardItem = null;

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
