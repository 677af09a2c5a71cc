/*
 * Holds a room entry's ID and name labels, mode objects, player and OB count labels and a lock
 * icon, and binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataLanRoomItem : MonoBehaviour
    {
        public UILabel lbRoomID;
        public UILabel lbRoomName;

        /// <summary>
        /// One object per room mode; XDataRoomItem has these five plus two more.
        /// </summary>
        public GameObject objRoomMode_1v1;
        public GameObject objRoomMode_2v2;
        public GameObject objRoomMode_3v3;
        public GameObject objRoomMode_TianTi;
        public GameObject objRoomMode_5v5;

        public UILabel lbCurrentPlayerNum;
        public UILabel lbCurrentOBNum;

        public GameObject objLockIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
