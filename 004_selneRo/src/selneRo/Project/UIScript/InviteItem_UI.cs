/*
 * Shows one friend in an invite list and sends a room invitation for that friend, then locks the
 * invite button for a cooldown. UpdateInviteItem writes the friend's name, server, co-op count,
 * power, level, icon and status into whichever labels are assigned. It also records the char id
 * that OnClickInvite sends along with the player's room id. ButtonCoolDown swaps the invite button
 * for the invited marker and swaps them back after the wait. OnEnable restores the invite button,
 * and OnDisable stops the cooldown.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using cybeZo;
namespace selneRo.Project.UIScript
{
    public class InviteItem_UI : MonoBehaviour
    {
        /// <summary>
        /// Cooldown length in seconds. ButtonCoolDown waits this many one-second steps.
        /// </summary>
        private const int _coolDownTime = 45;
        #region Element
        public UILabel friendName;
        public UILabel friendServerName;
        public UILabel coCombatCount;
        public UILabel power;
        public UILabel level;
        public UISprite charIcon;
        public UILabel friendStatus;
        public GameObject inviteButton;
        public GameObject haveInvitedButton;
        #endregion
        #region Private Data

        /// <summary>
        /// Char id of the friend shown last. It is 0 before any friend is shown and keeps its old
        /// value when null data clears the row.
        /// </summary>
        private int _curCharId;
        #endregion
        /// <summary>
        /// The click handler is wired only when the invite button is assigned.
        /// </summary>
        void Start()
        {
            if (inviteButton != null)
            {
                UIEventListener.Get(inviteButton).onClick = OnClickInvite;
            }
        }

        /// <summary>
        /// Resets the buttons each time the row is enabled, because a cooldown stopped by OnDisable
        /// leaves the invited marker showing.
        /// </summary>
        void OnEnable()
        {
            if (inviteButton != null)
            {
                inviteButton.SetActive(true);
            }
            if (haveInvitedButton != null)
            {
                haveInvitedButton.SetActive(false);
            }
        }
        void OnDisable()
        {
            // Stopping by name works only because ButtonCoolDown is started with its string name.
            StopCoroutine("ButtonCoolDown");
        }
        private void UpdateInviteItem(FriendData data)
        {
            if (data == null)
            {
                this.ClearItemInfo();
                return;
            }

            if (friendName != null)
            {
                friendName.text = data.FriendName;
            }

            if (friendServerName != null)
            {
                // Each of these labels is a localized prefix followed by the raw value.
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
                CharData charData = null;
                // If the icon id has no entry in the dictionary, the previous sprite is kept.
                TSingleton<CharManager>.GetInstance().ChatIconDic.TryGetValue(data.CharIcon, out charData);
                if (charData != null)
                {
                    charIcon.spriteName = charData.icon;
                }
            }

            if (friendStatus != null)
            {
                // Any status other than the four listed leaves the label empty.
                FriendStatus status = data.CurrentStatus;
                switch (status)
                {
                    case FriendStatus.FS_OFFLINE:
                        friendStatus.text = UIHelper.getString(128);
                        break;
                    case FriendStatus.FS_IN_CHAT_ROOM:
                        friendStatus.text = UIHelper.getString(360);
                        break;
                    case FriendStatus.FS_IN_PVE:
                        friendStatus.text = UIHelper.getString(361);
                        break;
                    case FriendStatus.FS_IN_PVP:
                        friendStatus.text = UIHelper.getString(362);
                        break;
                    default:
                        friendStatus.text = string.Empty;
                        break;

                }
            }
            _curCharId = data.CharID;
        }
        /// <summary>
        /// Sends the invitation first and then starts the cooldown, which hides the invite button
        /// so it cannot be pressed again until the wait ends.
        /// </summary>
        void OnClickInvite(GameObject go)
        {
            TSingleton<RoomManager>.GetInstance().RequestInviteFrindToRoom(TSingleton<RoomManager>.GetInstance().PlayerRoomID, _curCharId);
            StartCoroutine("ButtonCoolDown");
        }
        IEnumerator ButtonCoolDown()
        {
            if (inviteButton != null)
            {
                inviteButton.SetActive(false);
            }
            if (haveInvitedButton != null)
            {
                haveInvitedButton.SetActive(true);
            }
            // Makes 45 waits of one second each. WaitForSeconds uses scaled time, so a lower
            // Time.timeScale stretches the cooldown.
            for (int curCoolDownTime = _coolDownTime; curCoolDownTime > 0; curCoolDownTime--)
            {
                yield return new WaitForSeconds(1f);
            }
            if (inviteButton != null)
            {
                inviteButton.SetActive(true);
            }
            if (haveInvitedButton != null)
            {
                haveInvitedButton.SetActive(false);
            }
        }
        /// <summary>
        /// Empties the text labels. The icon sprite and the stored char id are left unchanged.
        /// </summary>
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

            if (coCombatCount != null)
            {
                coCombatCount.text = string.Empty;
            }

            if (power != null)
            {
                power.text = string.Empty;
            }

            if (level != null)
            {
                level.text = string.Empty;
            }

            if (friendStatus != null)
            {
                friendStatus.text = string.Empty;
            }
        }
    }
}
