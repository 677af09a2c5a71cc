/*
 * Fills one row of a player-search result list from a FriendData record and lets the player send a
 * friend request from that row. SocialPanel's UpdateSearchList reaches UpdateSearchItem by name
 * through SendMessage, which writes the labels, picks the icon, chooses between the apply button
 * and the is-friend tip, and stores the row's CharID. The apply button's click handler, wired in
 * Start, then raises a request-add-friend UI event carrying that stored id. A null record blanks
 * the text labels instead.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
    // 搜索到的玩家条目
    public class FriendSearchItem : MonoBehaviour
    {
        public UILabel    friendName;
		public UILabel    friendServerName;
        public UILabel    power;
        public UILabel    level;
        public UISprite   charIcon;
        public GameObject applyButton;
        public GameObject tips_isFriend;

        /// <summary>
        /// Character id of the record last bound by UpdateSearchItem; OnClickApply ignores clicks
        /// while it is zero or negative.
        /// </summary>
        private int _curCharId = 0;

        private void Start() 
        {
            if( applyButton != null )
            {
                // Assigning onClick replaces any handler already set on this button rather than
                // adding to it.
                UIEventListener.Get(applyButton).onClick = this.OnClickApply;
            }
        }
		
		private void OnClickApply( GameObject go )
		{
            if (_curCharId <= 0 ) return;
            UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eRequestAddFriend,_curCharId);
            print(UIHelper.getString(131));

        }

        /// <summary>
        /// Private, but SocialPanel calls it by name through SendMessage. Renaming it breaks the
        /// search list refresh without any error, because that call uses DontRequireReceiver.
        /// </summary>
        private void UpdateSearchItem(FriendData data)
        {
            if (null == data)
            {
                ClearItemInfo();
                return;
            }

            if (friendName != null)
            {
                friendName.text = data.FriendName;
            }

            if( friendServerName != null )
            {
                friendServerName.text = UIHelper.getString(357) + data.BelongServer;
            }

            if (level != null)
            {
                level.text = "Lv:" + data.Level;
            }

            if (charIcon != null)
            {
                CharData charData = null;
                // On a miss, TryGetValue leaves charData null, so the sprite keeps whatever name
                // it had before.
                CharManager.GetInstance().ChatIconDic.TryGetValue(data.CharIcon, out charData);
                if (null != charData)
                {
                    charIcon.spriteName = charData.icon;
                }
            }

            // Bit 0 of RelationCode picks the layout. For example, RelationCode 3 gives 3 & 1 = 1,
            // so the button is hidden and tips_isFriend is shown; RelationCode 2 gives 0, so the
            // button is shown.
            if ((data.RelationCode & 0x1) != 0)
            {
                if (applyButton != null)
                {
                    applyButton.SetActive(false);
                }
                if (tips_isFriend != null)
                {
                    tips_isFriend.SetActive(true);
                }
            }
            else
            {
                if (applyButton != null)
                {
                    applyButton.SetActive(true);
                }
                if (tips_isFriend != null)
                {
                    tips_isFriend.SetActive(false);
                }
            }
			
			// Set after the display update so a later click sends this record's id.
			_curCharId = data.CharID;			
        }

        private void ClearItemInfo()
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
