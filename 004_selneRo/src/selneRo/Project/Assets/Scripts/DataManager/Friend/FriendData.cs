/*
 * Holds one player's details as the server sends them, along with a status and an unread-message
 * counter that others can watch. Listeners added with AddProperitesChangedCallback hear about
 * status changes on their own. They hear about changes to the other fields only when the writer
 * calls RaisePropertiesChanged itself.
 */
using cybeZo;
using UnityEngine.Events;

namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>A friend (or a player found or applying) as the server describes them.</summary>
    public class FriendData
    {
        /// <summary>
        /// Tells listeners either that only the status changed or that the whole record should be
        /// read again.
        /// </summary>
        public enum DataChangeType
        {
            All = 0,
            Status = 1,
        }

        /// <summary>Chat state with this friend.</summary>
        public class ChatInfo
        {
            /// <summary>
            /// A notifier, so a chat badge can follow the unread count without polling.
            /// </summary>
            public TSimpleNotifier<int> CurrentUnreadMsgCount = new TSimpleNotifier<int>();
        }

        public int CharID;
        public int BelongServerID;
        public string BelongServer = string.Empty;
        public string FriendName = string.Empty;
        public int CharIcon;
        public int HeadFrame;
        public int CountryID;
        public int Level;
        public int Rank;
        public int HonorValue;
        public int GodValue;
        public int WinTimes;
        public int TotalTimes;
        public int ladderValue;
        public int ladderRank;
        public int ladderWinTime;
        public int ladderTotalTime;
        public int corpsIconID;
        public int corpsServerID;
        public int CooperateCombatCount;
        /// <summary>Bit 0 set: we are friends.</summary>
        public int RelationCode;
        /// <summary>Id of the game the friend plays now (0 when none, to watch it).</summary>
        public int obID;
        public string FaceBookName = string.Empty;
        public string FaceBookIcon = string.Empty;
        public ChatInfo ChatInfoMgr = new ChatInfo();

        private FriendStatus m_status;
        private UnityAction<DataChangeType> m_propertiesChanged;

        public FriendStatus CurrentStatus
        {
            get { return m_status; }
            set
            {
                // Setting the same status again raises nothing, so listeners hear only real
                // changes.
                if (m_status == value)
                    return;
                m_status = value;
                RaisePropertiesChanged(DataChangeType.Status);
            }
        }

        /// <summary>
        /// Callbacks are combined into one delegate. Adding a callback twice makes it run twice,
        /// and removing it takes out one occurrence.
        /// </summary>
        public void AddProperitesChangedCallback(UnityAction<DataChangeType> callback) { m_propertiesChanged += callback; }
        public void RemoveProperitesChangedCallback(UnityAction<DataChangeType> callback) { m_propertiesChanged -= callback; }

        /// <summary>
        /// Public so that code writing the plain fields can announce the change itself. Does
        /// nothing when there are no listeners.
        /// </summary>
        public void RaisePropertiesChanged(DataChangeType type)
        {
            if (m_propertiesChanged != null)
                m_propertiesChanged(type);
        }
    }
}
