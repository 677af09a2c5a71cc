/*
 * Draws one ChatMessage into a reusable row and sizes the row for it. UpdateItemInfo picks one of
 * three nodes and labels. On first use it records the row's height and the picked label's starting
 * height, then sets the text. AdjustPosition later adds the label's extra height to the row's
 * recorded base. Head icons arrive by callback and are applied only if the row still shows the
 * message they were asked for.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// One chat message row. A system notice shows on the system node, my own lines on the self
    /// node and everyone else's on the friend node; AdjustPosition then makes the row as tall as
    /// the message's text so the scroll view places the next row below it.
    /// </summary>
    public class ChatMessageItem_UI : MonoBehaviour
    {
        public GameObject objFriendMsgNode;
        public GameObject objSelfMsgNode;
        public GameObject objSystemMsgNode;
        public UITexture texFriendIcon;
        public UITexture texSelfIcon;
        public UITexture texFriendFrameIcon;
        public UITexture texSelfFrameIcon;
        public UILabel lbFriendMsg;
        public UILabel lbSelfMsg;
        public UILabel lbSystemMsg;
        public UILabel lbName;
        public UISprite countryIcon;
        public UISprite selfCountryIcon;

        private ChatMessage m_msg;
        private UILabel m_shownLabel;
        /// <summary>
        /// May be absent; then the row height is never changed and the base height is recorded as
        /// 0.
        /// </summary>
        private DynamicScrollItem m_item;
        /// <summary>
        /// -1 marks that nothing has been measured yet; it is set once, from the first message
        /// shown.
        /// </summary>
        private float m_baseItemHeight = -1;
        /// <summary>
        /// Starting height of each label, recorded the first time that label is used; the system,
        /// self and friend labels each have their own entry.
        /// </summary>
        private System.Collections.Generic.Dictionary<UILabel, int> m_baseLabelHeights = new System.Collections.Generic.Dictionary<UILabel, int>();

        void Awake()
        {
            XDataChatMessageItem_UI data = GetComponent<XDataChatMessageItem_UI>();
            if (data != null)
            {
                enabled = data.enabled;
                objFriendMsgNode = data.objFriendMsgNode;
                objSelfMsgNode = data.objSelfMsgNode;
                objSystemMsgNode = data.objSystemMsgNode;
                texFriendIcon = data.texFriendIcon;
                texSelfIcon = data.texSelfIcon;
                texFriendFrameIcon = data.texFriendFrameIcon;
                texSelfFrameIcon = data.texSelfFrameIcon;
                lbFriendMsg = data.lbFriendMsg;
                lbSelfMsg = data.lbSelfMsg;
                lbSystemMsg = data.lbSystemMsg;
                lbName = data.name;
                countryIcon = data.countryIcon;
                selfCountryIcon = data.selfCountryIcon;
            }
            m_item = GetComponent<DynamicScrollItem>();
        }

        public void UpdateItemInfo(ChatMessage msg)
        {
            m_msg = msg;
            if (msg == null)
            {
                return;
            }

            // A system message is never treated as mine, even if its source ID matches my charId.
            bool isSelf = !msg.isSystem && msg.sourcePlayerId == TSingleton<UserData>.GetInstance().charId;
            // Exactly one of the three nodes is left active for any message.
            UITools.SetActive(objSystemMsgNode, msg.isSystem);
            UITools.SetActive(objSelfMsgNode, isSelf);
            UITools.SetActive(objFriendMsgNode, !msg.isSystem && !isSelf);

            if (msg.isSystem)
            {
                m_shownLabel = lbSystemMsg;
            }
            else if (isSelf)
            {
                m_shownLabel = lbSelfMsg;
                _ShowHead(texSelfIcon, texSelfFrameIcon, msg);
                CountryFlag.SetCountryFlag(selfCountryIcon, msg.sourceCountry);
            }
            else
            {
                m_shownLabel = lbFriendMsg;
                _ShowHead(texFriendIcon, texFriendFrameIcon, msg);
                CountryFlag.SetCountryFlag(countryIcon, msg.sourceCountry);
                if (lbName)
                {
                    lbName.text = msg.sourceName;
                }
            }

            if (m_shownLabel)
            {
                // Measured before the text is set, so on first use the recorded height is the
                // label's starting height, not this message's.
                _Measure();
                m_shownLabel.text = msg.content;
            }
        }

        /// <summary>
        /// Grows (or shrinks) the row by what the message's text needs beyond the prefab's one
        /// line.
        /// </summary>
        public void AdjustPosition()
        {
            int baseLabelHeight;
            // Returns early until UpdateItemInfo has picked and measured a label.
            if (m_item == null || m_shownLabel == null || !m_baseLabelHeights.TryGetValue(m_shownLabel, out baseLabelHeight))
            {
                return;
            }
            // Example: a base row of 80 and a base label of 24. A message that makes the label 72
            // tall gives 80 + 48 = 128, and one shorter than 24 gives 80. The label's height is
            // read at call time, so this belongs after UpdateItemInfo has set the text.
            m_item.height = m_baseItemHeight + Mathf.Max(0, m_shownLabel.height - baseLabelHeight);
        }

        void _Measure()
        {
            if (m_baseItemHeight < 0)
            {
                m_baseItemHeight = m_item != null ? m_item.height : 0;
            }
            if (!m_baseLabelHeights.ContainsKey(m_shownLabel))
            {
                m_baseLabelHeights[m_shownLabel] = m_shownLabel.height;
            }
        }

        void _ShowHead(UITexture head, UITexture frame, ChatMessage msg)
        {
            if (head)
            {
                // shown pins the message this request is for, so a row rebound to another message
                // before the icon is ready keeps its new head.
                ChatMessage shown = msg;
                TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(shown.sourceServerId, shown.sourceIcon, (object obj) =>
                {
                    Texture tex = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(shown.sourceServerId, shown.sourceIcon);
                    if (head && tex != null && m_msg == shown)
                    {
                        head.mainTexture = tex;
                    }
                });
            }
            if (frame)
            {
                // The frame is set at once, without waiting for the head.
                frame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(msg.sourceHeadFrame);
            }
        }
    }
}
