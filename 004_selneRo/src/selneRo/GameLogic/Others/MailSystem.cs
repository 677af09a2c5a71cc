/*
 * Mirrors the server's mail box in MailList and keeps two notifiers in step with it. The count is
 * reset whenever mails are added, replaced or removed, and the unread flag is recomputed after
 * every count change and after local reads. Requests to delete mail or take attachments change
 * nothing locally; only the server's answers with result 0 do. Reading works the other way: it
 * marks mails at once and tells the server in the same call. Attachment answers clear the mail's
 * Accessories and then call the operation callbacks with the mail id.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// Mail: the list the server sends, reading, deleting and taking attachments. An attachment
    /// is taken only when the server says it was given.
    /// </summary>
    public class MailSystem : TSingleton<MailSystem>, IDisposable
    {
        public const int MSG_MAIL_LIST = 6601;
        public const int MSG_READ_MAIL = 6602;
        public const int MSG_GET_ACCESSORIES = 6603;
        public const int MSG_DELETE_MAIL = 6604;
        public const int MSG_NEW_MAIL = 6605;

        /// <summary>
        /// Public and changed in place by every handler. It is kept in arrival order, and new or
        /// re-sent mails are appended at the end.
        /// </summary>
        public List<MailInfo> MailList = new List<MailInfo>();
        public TSimpleNotifier<bool> hasUnReadMail = new TSimpleNotifier<bool>();

        /// <summary>
        /// Holds MailList.Count and is set only through _RefreshCount, so listeners added with
        /// AddMailCountChangeListener follow every count change.
        /// </summary>
        private TSimpleNotifier<int> m_mailCount = new TSimpleNotifier<int>();
        private UnityAction<int> m_operationCallback;

        public MailSystem()
        {
            HallRequest.Listen(MSG_MAIL_LIST, OnMailList);
            HallRequest.Listen(MSG_NEW_MAIL, OnNewMail);
            HallRequest.Listen(MSG_GET_ACCESSORIES, OnGetAccessories);
            HallRequest.Listen(MSG_DELETE_MAIL, OnDeleteMail);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_MAIL_LIST, OnMailList);
            HallRequest.Unlisten(MSG_NEW_MAIL, OnNewMail);
            HallRequest.Unlisten(MSG_GET_ACCESSORIES, OnGetAccessories);
            HallRequest.Unlisten(MSG_DELETE_MAIL, OnDeleteMail);
            MailList.Clear();
        }

        /// <summary>Ids of every mail held.</summary>
        public List<int> MailInstanceIDList
        {
            // Built anew on each read, so changing the returned list never touches MailList.
            get { return MailList.ConvertAll(m => m.InstanceID); }
        }

        public void AddMailCountChangeListener(UnityAction<int, int> l) { m_mailCount.AddListener(l); }
        public void RemoveMailCountChangeListner(UnityAction<int, int> l) { m_mailCount.RemoveListener(l); }
        /// <summary>Told the mail's id when its attachments were given.</summary>
        public void AddMailOperationCallback(UnityAction<int> l) { m_operationCallback += l; }
        /// <summary>
        /// Removes one subscription of that delegate; the += above allows the same listener to be
        /// added twice.
        /// </summary>
        public void RemoveMailOperationCallback(UnityAction<int> l) { m_operationCallback -= l; }

        /// <summary>
        /// Lazy: the filter runs only as the caller advances the enumerator, and changing MailList
        /// before the walk ends makes List's enumerator throw InvalidOperationException. It returns
        /// an enumerator, not an enumerable, so foreach cannot take it directly.
        /// </summary>
        public IEnumerator<MailInfo> GetMailByFilterFun(Predicate<MailInfo> filter)
        {
            foreach (MailInfo mail in MailList)
            {
                if (filter(mail))
                    yield return mail;
            }
        }

        /// <summary>Marks the mails read here and on the server.</summary>
        public void RequestReadMailList(List<int> instanceIDs)
        {
            JsonData body = HallRequest.NewBody();
            JsonData ids = HallRequest.NewList();
            // Every id is sent, whether held or not, and a repeated id is sent twice. Only held
            // mails are marked read here, without waiting for any answer.
            foreach (int id in instanceIDs)
            {
                ids.Add(id);
                MailInfo mail = MailList.Find(m => m.InstanceID == id);
                if (mail != null)
                    mail.IsRead = true;
            }
            body["list"] = ids;
            HallRequest.Send(MSG_READ_MAIL, body);
            // Only the unread flag can change here, so the count is left alone.
            _RefreshUnread();
        }

        public void RequestGetMailAccessories(int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["instanceID"] = instanceID;
            // No local change: the mail keeps its attachments until OnGetAccessories sees result
            // 0.
            HallRequest.Send(MSG_GET_ACCESSORIES, body);
        }

        public void RequestDeletMail(int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["instanceID"] = instanceID;
            // The mail stays in MailList until OnDeleteMail sees result 0 for this id.
            HallRequest.Send(MSG_DELETE_MAIL, body);
        }

        public void OnMailList(JsonData data)
        {
            // A full list replaces everything held. Mails the server no longer sends are dropped,
            // and duplicates in the list are kept as given.
            MailList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                MailList.Add(_ReadMail(one));
            _RefreshCount();
        }

        public void OnNewMail(JsonData data)
        {
            MailInfo mail = _ReadMail(data);
            // Removing by id first means a mail sent again replaces the old copy, moving it to the
            // end, instead of appearing twice.
            MailList.RemoveAll(m => m.InstanceID == mail.InstanceID);
            MailList.Add(mail);
            _RefreshCount();
        }

        /// <summary>The server gave the mail's attachments (result 0): they leave the mail.</summary>
        public void OnGetAccessories(JsonData data)
        {
            // A nonzero result is ignored without notice: the mail keeps its attachments and no
            // callback runs.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int id = HallRequest.GetInt(data, "instanceID");
            MailInfo mail = MailList.Find(m => m.InstanceID == id);
            // An id that is not held is also ignored, so callbacks run only for mails in MailList.
            if (mail == null)
                return;
            mail.Accessories.Clear();
            if (m_operationCallback != null)
                m_operationCallback(id);
        }

        public void OnDeleteMail(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            int id = HallRequest.GetInt(data, "instanceID");
            // RemoveAll returns how many mails went; the notifiers are touched only when at least
            // one mail with that id was held.
            if (MailList.RemoveAll(m => m.InstanceID == id) > 0)
                _RefreshCount();
        }

        private void _RefreshCount()
        {
            // Every change to the list ends here, so the unread flag is always recomputed after
            // the count.
            m_mailCount.Value = MailList.Count;
            _RefreshUnread();
        }

        private void _RefreshUnread()
        {
            // True when any held mail is unread; an empty list gives false.
            hasUnReadMail.Value = MailList.Exists(m => !m.IsRead);
        }

        private static MailInfo _ReadMail(JsonData d)
        {
            MailInfo mail = new MailInfo();
            mail.InstanceID = HallRequest.GetInt(d, "instanceID");
            // Any number casts to MailType without error, including numbers the enum does not
            // name. The same holds for MailItemType below.
            mail.Type = (MailType)HallRequest.GetInt(d, "type");
            mail.Title = HallRequest.GetString(d, "title");
            mail.Message = HallRequest.GetString(d, "message");
            mail.ReceiveTime = HallRequest.GetLong(d, "receiveTime");
            mail.IsRead = HallRequest.GetBool(d, "read");
            // Attachments are appended in the order the server lists them.
            foreach (JsonData a in HallRequest.GetList(d, "items"))
            {
                MailItem item = new MailItem();
                item.type = (MailItemType)HallRequest.GetInt(a, "type");
                item.id = HallRequest.GetInt(a, "id");
                item.count = HallRequest.GetInt(a, "count");
                mail.Accessories.Add(item);
            }
            return mail;
        }
    }
}
