/*
 * Keeps the player's recruiting state and the recruit store, and talks to the server through
 * HallRequest message ids 7801 to 7806. The Req methods and the store's Request methods send the
 * requests. The answers come back to handlers registered in the constructor, which update
 * employerID, the flag, the friend list or the store, then call the subscribed listeners. Both
 * friend lists arrive through the same handler into one list, so it holds whichever list answered
 * last. Dispose removes every registration and empties the friend list.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Employer
{
    /// <summary>
    /// Recruiting: entering a recruiter's code, the friends I recruited (or who recruited me),
    /// and the recruit store paid with commission.
    /// </summary>
    public class EmployerFriendMgr : TSingleton<EmployerFriendMgr>, IDisposable
    {
        public const int MSG_BECOME_EMPLOY = 7801;
        public const int MSG_MY_EMPLOYER_LIST = 7802;
        public const int MSG_EMPLOY_ME_LIST = 7803;
        public const int MSG_ADD_FRIEND = 7804;
        public const int MSG_STORE = 7805;
        public const int MSG_BUY = 7806;

        /// <summary>The recruit store.</summary>
        public class EmployerStoreMgr
        {
            /// <summary>
            /// Raised after every store answer, once m_store has been replaced.
            /// </summary>
            public event Action onEmployerStoreChanged;
            /// <summary>
            /// Raised with the bought item id after each successful buy, even when the item is not
            /// in the cached store.
            /// </summary>
            public event Action<int> onBuySuccess;
            private EmployerStoreInfo m_store;

            public EmployerStoreInfo GetShowStoreInfo()
            {
                // Null until the first store answer arrives.
                return m_store;
            }

            public void RequestStore()
            {
                HallRequest.Send(MSG_STORE, HallRequest.NewBody());
            }

            public void RequestBuy(int key, int itemID, int count)
            {
                JsonData body = HallRequest.NewBody();
                body["key"] = key;
                body["itemID"] = itemID;
                body["count"] = count;
                HallRequest.Send(MSG_BUY, body);
            }

            public void OnStore(JsonData data)
            {
                // A fresh store object is built and swapped in at the end, so readers never see it
                // half filled, and items missing from the new answer disappear.
                EmployerStoreInfo store = new EmployerStoreInfo();
                store.key = HallRequest.GetInt(data, "key");
                foreach (JsonData one in HallRequest.GetList(data, "items"))
                {
                    EmployerStoreItemInfo item = new EmployerStoreItemInfo();
                    item.itemID = HallRequest.GetInt(one, "itemID");
                    item.itemType = HallRequest.GetInt(one, "itemType");
                    item.commissionCount = HallRequest.GetInt(one, "commission");
                    item.validTime = HallRequest.GetInt(one, "validTime");
                    item.remainTimes = HallRequest.GetInt(one, "remain", -1);
                    item.canBuy = HallRequest.GetBool(one, "canBuy", true);
                    store.itemList.Add(item);
                }
                m_store = store;
                if (onEmployerStoreChanged != null)
                    onEmployerStoreChanged();
            }

            public void OnBuy(JsonData data)
            {
                if (HallRequest.GetInt(data, "result") != 0)
                    return;
                int itemID = HallRequest.GetInt(data, "itemID");
                // Looks the item up in the cached store; with no store yet, nothing is changed.
                EmployerStoreItemInfo item = m_store == null ? null : m_store.itemList.Find(i => i.itemID == itemID);
                // Only a positive count goes down, for example 3 becomes 2; counts of 0 and below
                // stay as they are.
                if (item != null && item.remainTimes > 0)
                    item.remainTimes--;
                if (onBuySuccess != null)
                    onBuySuccess(itemID);
            }
        }

        /// <summary>
        /// One store for the lifetime of this manager; its OnStore and OnBuy are the handlers
        /// registered for MSG_STORE and MSG_BUY.
        /// </summary>
        public EmployerStoreMgr storeMgr = new EmployerStoreMgr();
        /// <summary>My recruiter's id, 0 when none.</summary>
        public int employerID;
        /// <summary>I already entered a recruiter's code.</summary>
        public bool bEmployerFriendAct;
        /// <summary>
        /// Filled by OnFriendList from either friend list answer; callers read it directly.
        /// </summary>
        public List<EmployerFriendData> GetEmployerFriendDataList = new List<EmployerFriendData>();

        /// <summary>
        /// Multicast delegates combined with +=; removing a handler that was never added does
        /// nothing.
        /// </summary>
        private UnityAction m_addEmployerFriend;
        private UnityAction m_showEmployerFriend;

        public EmployerFriendMgr()
        {
            HallRequest.Listen(MSG_BECOME_EMPLOY, OnBecomeEmploy);
            HallRequest.Listen(MSG_MY_EMPLOYER_LIST, OnFriendList);
            // Both list answers share OnFriendList, so the list shows whichever of the two arrived
            // last.
            HallRequest.Listen(MSG_EMPLOY_ME_LIST, OnFriendList);
            HallRequest.Listen(MSG_STORE, storeMgr.OnStore);
            HallRequest.Listen(MSG_BUY, storeMgr.OnBuy);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_BECOME_EMPLOY, OnBecomeEmploy);
            HallRequest.Unlisten(MSG_MY_EMPLOYER_LIST, OnFriendList);
            HallRequest.Unlisten(MSG_EMPLOY_ME_LIST, OnFriendList);
            HallRequest.Unlisten(MSG_STORE, storeMgr.OnStore);
            HallRequest.Unlisten(MSG_BUY, storeMgr.OnBuy);
            GetEmployerFriendDataList.Clear();
        }

        /// <summary>
        /// These listeners run after OnBecomeEmploy succeeds.
        /// </summary>
        public void AddListenerAddEmployerFriendAct(UnityAction l) { m_addEmployerFriend += l; }
        public void RemoveListenerAddEmployerFriendAct(UnityAction l) { m_addEmployerFriend -= l; }
        /// <summary>
        /// These listeners run after each friend list answer.
        /// </summary>
        public void AddListenerShowEmployerFriendAct(UnityAction l) { m_showEmployerFriend += l; }
        public void RemoveListenerShowEmployerFriendAct(UnityAction l) { m_showEmployerFriend -= l; }

        /// <summary>Enters a recruiter's code (his char and server id).</summary>
        public void ReqBecomeEmployFriend(int charID, short serverID)
        {
            JsonData body = HallRequest.NewBody();
            body["charID"] = charID;
            body["serverID"] = serverID;
            HallRequest.Send(MSG_BECOME_EMPLOY, body);
        }

        public void ReqMyEmployerFriendDataList() { HallRequest.Send(MSG_MY_EMPLOYER_LIST, HallRequest.NewBody()); }
        public void ReqEmployMeFriendDataList() { HallRequest.Send(MSG_EMPLOY_ME_LIST, HallRequest.NewBody()); }

        public void ReqAddFriend(int charID, short serverID)
        {
            JsonData body = HallRequest.NewBody();
            body["charID"] = charID;
            body["serverID"] = serverID;
            HallRequest.Send(MSG_ADD_FRIEND, body);
        }

        public void OnBecomeEmploy(JsonData data)
        {
            // A failed answer changes nothing and calls no listener.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            employerID = HallRequest.GetInt(data, "employerID");
            // Set only here; nothing in this class sets it back to false.
            bEmployerFriendAct = true;
            if (m_addEmployerFriend != null)
                m_addEmployerFriend();
        }

        public void OnFriendList(JsonData data)
        {
            // Cleared first, so each answer replaces the list instead of appending to it, and an
            // answer with no entries leaves it empty.
            GetEmployerFriendDataList.Clear();
            employerID = HallRequest.GetInt(data, "employerID", employerID);
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                EmployerFriendData f = new EmployerFriendData();
                f.SumId = HallRequest.GetInt(one, "charID");
                f.SrvId = HallRequest.GetInt(one, "serverID");
                f.Name = HallRequest.GetString(one, "name");
                f.HeadId = HallRequest.GetInt(one, "head");
                f.HeadFrame = HallRequest.GetInt(one, "headFrame");
                f.Country = HallRequest.GetInt(one, "country");
                f.EndTime = HallRequest.GetInt(one, "endTime");
                GetEmployerFriendDataList.Add(f);
            }
            // Called after every list answer, including an empty one.
            if (m_showEmployerFriend != null)
                m_showEmployerFriend();
        }
    }
}
