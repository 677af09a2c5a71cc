/*
 * Holds a room entry's ID and name labels, seven mode objects, player and OB count labels and a
 * lock icon. Awake binds its GameObject to CodeUpdateManager under GetType().Name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataRoomItem : MonoBehaviour
    {
        public UILabel lbRoomID;
        public UILabel lbRoomName;

        /// <summary>
        /// Compared with XDataLanRoomItem, this set adds the TianTi_5v5 and Relax mode objects.
        /// </summary>
        public GameObject objRoomMode_1v1;
        public GameObject objRoomMode_2v2;
        public GameObject objRoomMode_3v3;
        public GameObject objRoomMode_TianTi;
        public GameObject objRoomMode_5v5;
        public GameObject objRoomMode_TianTi_5v5;
        public GameObject objRoomMode_Relax;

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
