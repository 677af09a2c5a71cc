/*
 * One row of the LAN room list. LanRoomPanel calls UpdateItemInfo when it binds the row; the
 * method stores the hotspot and shows its name, player count and a mode icon. Clicking the row
 * stores the hotspot name in LanRooomInfo, asks the parent LanRoomPanel to show a loading notice
 * for 6 seconds, and starts a coroutine that asks ZapyaAndroid to join that room. The result of
 * the join reaches the panel through its NearDataRev listeners.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Others;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.UIScript
{
    public class LanRoomItem : MonoBehaviour
    {
        public string roomName
        {
            get;
            private set;
        }

        UILabel            lbRoomID;
        UILabel            lbRoomName;

        GameObject         objRoomMode_1v1;
        GameObject         objRoomMode_2v2;
        GameObject         objRoomMode_3v3;
        GameObject         objRoomMode_5v5;
        GameObject         objRoomMode_TianTi;//天梯
        UILabel            lbCurrentPlayerNum;
        UILabel            lbCurrentOBNum;  
        GameObject         objLockIcon;
        RoomInfo           mCurRoomInfo = null;
        LoadingNoticePanel mLoadingPanel;

        /// <summary>
        /// Set by UpdateItemInfo; until then a click does nothing.
        /// </summary>
        HotspotInfo        mHotspotInfo = null;

        void Awake()
        {
            var xData = GetComponent<XDataLanRoomItem>();

            if (null != xData)
            {
                enabled = xData.enabled;

                lbRoomID = xData.lbRoomID;
                lbRoomName = xData.lbRoomName;
                objRoomMode_1v1 = xData.objRoomMode_1v1;
                objRoomMode_2v2 = xData.objRoomMode_2v2;
                objRoomMode_3v3 = xData.objRoomMode_3v3;
                objRoomMode_5v5 = xData.objRoomMode_5v5;
                objRoomMode_TianTi = xData.objRoomMode_TianTi;
                lbCurrentPlayerNum = xData.lbCurrentPlayerNum;
                lbCurrentOBNum = xData.lbCurrentOBNum; 
                objLockIcon = xData.objLockIcon;
            }
        }

        /// <summary>
        /// 更新rom简要信息
        /// </summary>
        public void UpdateItemInfo(HotspotInfo info)
        {
            if (info == null)
            {
                print("UpdateItemInfo error ");
                return;
            }

            mHotspotInfo = info;
            if (lbRoomName)
                lbRoomName.text = info.getHotName();

            // Half the maximum player count is the team size: 6 gives 3 and shows the 3v3 icon.
            // Integer division makes 5 give 2, and a size with no icon hides them all.
            _ShowRoomMode(info.nMaxPlayers/2);

            int maxPlayers = info.nMaxPlayers;
            if (lbCurrentPlayerNum)
                lbCurrentPlayerNum.text = string.Format("({0}/{1})", info.nPlayers, maxPlayers);
        }
        void OnClick()
        {
            if (mHotspotInfo != null)
            {
                var hotspotName = mHotspotInfo.getHotName();
                Debug.Log("Join Room =" + hotspotName);
                // A hotspot with an empty name is not joined.
                if (!string.IsNullOrEmpty(hotspotName))
                {
                    OnJoinRoom(hotspotName);
                }
            }
        } 

        void OnJoinRoom(string name)
        {
            LanRooomInfo.LanRoomName = name;
            LanRoomPanel p = NGUITools.FindInParents<LanRoomPanel>(transform);
            if (p != null)
            {
                p.showLoading(string.Format(UIHelper.getString(3257), UIHelper.getString(3261)), 6);
            }
            // The coroutine is started by name so that StopCoroutine can cancel a pending one;
            // repeated clicks restart the join.
            this.StopCoroutine("BeginJoin");
            this.StartCoroutine("BeginJoin",name);
        }

        IEnumerator BeginJoin(string name)
        {
            // The join request is sent on the coroutine's first step, before its single yield.
            ZapyaAndroid.Instance.JoinRoom(name);

            yield return null;
        }

        /// <summary>
        /// Sets the current input field, if there is one, to alphanumeric validation and the
        /// default keyboard.
        /// </summary>
        static void ShowPasswordInput(InputPanel.SubmitHandler onSubmitHandler)
        {
            if (InputPanel.CurrentInput != null)
            {
                InputPanel.CurrentInput.validation = UIInput.Validation.Alphanumeric;
                InputPanel.CurrentInput.keyboardType = UIInput.KeyboardType.Default;
            }
        }

        void OnSubmitPassword()
        {
            if (mCurRoomInfo != null)
            {
                // The password is read from the first input field.
                string password = InputPanel.InputContent[0];
                RoomDataDefine.RoomVerifyInfo roomVerifyInfo;
                roomVerifyInfo.roomMode = mCurRoomInfo.RoomMode;
                roomVerifyInfo.hasPassword = mCurRoomInfo.NeedPassword;
                TSingleton<RoomSystem>.GetInstance().RequestJoinRoomWithVerification(mCurRoomInfo.RoomID, roomVerifyInfo, password);
            }
        }
        /// <summary>
        /// At most one of the four mode icons is active; the ladder icon is not changed here.
        /// </summary>
        void _ShowRoomMode(int playerNum)
        {
            if (objRoomMode_1v1)
                objRoomMode_1v1.SetActive(playerNum == 1);

            if (objRoomMode_2v2)
                objRoomMode_2v2.SetActive(playerNum == 2);

            if (objRoomMode_3v3)
                objRoomMode_3v3.SetActive(playerNum == 3);

            if (objRoomMode_5v5)
                objRoomMode_5v5.SetActive(playerNum == 5);
        }
    }
}
