/*
 * Defines the activation award page, with input and result pages, a code input, gift title, item
 * root and confirm button, and a gift item that wraps an XDataShowAwardContent. Both classes bind
 * their GameObject to CodeUpdateManager under their own type name in Awake.
 */
using UnityEngine;


namespace selneRo.Project.UIScript
{
    public class XDataActivationAwardPage : XDataNGUIBasePanel
    {

        public GameObject objInputPage;

        public GameObject objShowResultPage;

        public UIInput codeInput;

        public UILabel lbGiftTitle;

        public Transform itemRoot;

        public GameObject objConfirmButton;


        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }

    //礼包的封装
    public class XDataActivationGiftItem : MonoBehaviour
    {
        public XDataShowAwardContent showAwardContent;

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
