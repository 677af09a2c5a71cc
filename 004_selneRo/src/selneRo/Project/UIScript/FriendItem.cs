using UnityEngine;
using selneRo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;


namespace selneRo.Project.UIScript
{
    public class FriendItem : MonoBehaviour
    {
        public UILabel friendName;

        public UILabel friendServerName;

        public UILabel coCombatCount;

        public UILabel power;

        public UILabel level;

        public UISprite charIcon;

        public UILabel friendStatus;

        public GameObject sendStrengthButton;

        public GameObject sendMsgButton;

        public GameObject objUnreadCount;

        public UILabel lbUnreadCount;


        private int _curCharId = 0;

        void Start()
        {
            if (sendStrengthButton != null)
            {
                UIEventListener.Get(sendStrengthButton).onClick = this.OnClickSendStrength;
            }
            if (sendMsgButton != null)
            {
                UIEventListener.Get(sendMsgButton).onClick = this.OnClickSendMessage;
            }

        }

        void OnClickSendStrength(GameObject go)
        {
            if (this._curCharId <= 0)
            {

                return;
            }

            MonoBehaviour.print(UIHelper.getString(364));
            cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SEND_TP, this._curCharId);
        }

        void OnClickSendMessage(GameObject go)
        {
            if (this._curCharId <= 0)
            {
                return;
            }

        }

        void UpdateFriendItem(FriendData data)
        {
            if (data == null)
            {
                this.ClearItemInfo();
                return;
            }

            if (_curCharId > 0)
            {
                FriendSystem.Instance.RemoveFriendUnreadCountListener(_curCharId, _OnUnreadCountChanged);
            }

            FriendSystem.Instance.AddFriendUnreadCountListener(data.CharID, _OnUnreadCountChanged);
            _curCharId = data.CharID;

            if (friendName != null)
            {
                friendName.text = data.FriendName;
            }
            if (friendServerName != null)
            {
                friendServerName.text = UIHelper.getString(357) + data.BelongServer;
            }
            if (coCombatCount != null)
            {
                coCombatCount.text = UIHelper.getString(358) + data.CooperateCombatCount;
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
                ChatIconDic.TryGetValue(data.CharIcon, out charData);
                if (charData != null)
                {
                    charIcon.spriteName = charData.icon;
                }
            }
            if (friendStatus != null)
            {
                switch (data.CurrentStatus)
                {
                    case FriendStatus.OffLine:
                        friendStatus.text = UIHelper.getString(128);
                        break;
                    case FriendStatus.Battle:
                        friendStatus.text = UIHelper.getString(360);
                        break;
                    case FriendStatus.Visit:
                        friendStatus.text = UIHelper.getString(361);
                        break;
                    case FriendStatus.Online:
                        friendStatus.text = UIHelper.getString(362);
                        break;
                    default:
                        friendStatus.text = string.Empty;
                        break;
                }
            }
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

        private void _OnUnreadCountChanged(int cur, int last)
        {
            int unreadCount = cur;
            if (unreadCount > 0)
            {
                if (null != this.objUnreadCount && null != this.lbUnreadCount)
                {
                    this.objUnreadCount.SetActive(true);
                    this.lbUnreadCount.text = unreadCount.ToString();
                }
            }
            else if (null != this.objUnreadCount)
            {
                this.objUnreadCount.SetActive(false);
            }
        }
    }


}
