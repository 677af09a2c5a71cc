/*
 * Holds four open and close audio IDs, a page root and an Animation, and binds to
 * CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    //商店类的显示页面
    public class XDataTreasurePanel : MonoBehaviour 
    {
        /// <summary>
        /// These are plain serialized ints, so an ID left unset in the Inspector stays 0.
        /// </summary>
        public int OpenLeftBoxAudioID;
        public int OpenRightBoxAudioID;
        public int CloseLeftBoxAudioID;
        public int CloseRightBoxAudioID;
        public GameObject objPageRoot;
        public Animation pageAnim;
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
