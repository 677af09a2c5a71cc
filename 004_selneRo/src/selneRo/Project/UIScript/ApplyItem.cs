/*
 * Shows one pending friend request as a list row and passes the player's agree or refuse choice
 * on. Start binds the two buttons once. UpdateApplyItem fills the labels and icon from a
 * FriendData and records its CharID in _curCharId, and both click handlers read that id before
 * raising their UI event. Passing null blanks the labels and resets the id to 0, after which
 * clicks do nothing.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;


namespace selneRo.Project.UIScript
{
    public class ApplyItem : MonoBehaviour
    {
        public UILabel friendName;

        public UILabel friendServerName;

        public UILabel power;

        public UILabel level;

        public UISprite charIcon;

        public GameObject agreeButton;

        public GameObject refuseButton;


        /// <summary>
        /// Id of the character shown in this row. 0 means no request is bound, and both click
        /// handlers treat any value at or below 0 as empty.
        /// </summary>
        private int _curCharId = 0;

        void Start()
        {
            if (agreeButton != null)
            {
                UIEventListener.Get(agreeButton).onClick = this.OnClickAgree;
            }

            if (refuseButton != null)
            {
                UIEventListener.Get(refuseButton).onClick = this.OnClickRefuse;
            }

        }

        private void OnClickAgree(GameObject go)
        {
            if(this._curCharId <= 0){return;}

            // The CharID is the event argument, so whoever handles AGREE_ADD_FRIEND learns which
            // request to accept. The refuse handler below does the same for REFUSE_ADD_FRIEND.
            cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.AGREE_ADD_FRIEND, this._curCharId);
        }

        private void OnClickRefuse(GameObject go)
        {
            if(this._curCharId <= 0){return;}


            cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REFUSE_ADD_FRIEND, this._curCharId);
        }

        void UpdateApplyItem(FriendData data)
        {
            if (data == null)
            {
                this.ClearItemInfo();
                this._curCharId = 0;
                return;
            }

            if (friendName != null)
            {
                friendName.text = data.FriendName;
            }
            if (friendServerName != null)
            {
                // The prefix text comes from the UI string table by id and is followed by the raw
                // server value. The power label below is built the same way.
                friendServerName.text = UIHelper.getString(357) + data.BelongServer;
            }
            if (power != null)
            {
                power.text = UIHelper.getString(359) + data.GodValue;
            }
            if (level != null)
            {
                level.text = "Lv:" + data.Level;
            }
            if (charIcon != null)
            {
                var ChatIconDic = cybeZo.TSingleton<Assets.Scripts.DataManager.Char.CharManager>.GetInstance().ChatIconDic;
                Assets.Scripts.DataManager.Char.CharData charData;
                // The icon key is looked up in CharManager's icon table. On a missing key charData
                // stays null, and the sprite keeps whatever it showed before.
                ChatIconDic.TryGetValue(data.CharIcon, out charData);
                if (charData != null)
                {
                    charIcon.spriteName = charData.icon;
                }
            }

            this._curCharId = data.CharID;
        }

        void ClearItemInfo()
        {
            if (friendName != null)
            {
                friendName.text = string.Empty;
            }
            if (friendServerName != null)
            {
                friendServerName.text = string.Empty;
            }
            if (power != null)
            {
                power.text = string.Empty;
            }
            if (level != null)
            {
                level.text = string.Empty;
            }
        }
    }


}
