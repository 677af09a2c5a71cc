/*
 * Defines an activity entry with title and content labels, a frame sprite and a text root, and a
 * page holding the item root and a UITable. Both register with CodeUpdateManager in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataActivityItem : MonoBehaviour
    {
        public UILabel lbTitle;
        public UILabel lbContent;
        public UISprite sprFrame;
        public Transform textRoot;
        /// <summary>
        /// The defaults of (80,20) and 30 apply to a newly added component; values saved in the
        /// Inspector replace them.
        /// </summary>
        public Vector2 LabelEdgeSpaceFromFrame = new Vector2(80,20);
        public int FrameEdgeSpace = 30;
        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {

        }
    }

    public class XDataActivityPage : MonoBehaviour
    {
        public Transform itemRoot = null;

        public UITable table;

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
