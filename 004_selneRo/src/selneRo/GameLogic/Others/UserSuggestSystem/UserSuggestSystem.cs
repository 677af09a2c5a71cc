/*
 * Holds the feedback options and the player's question history from the hall server, and sends
 * feedback and read marks. Each reply handler replaces its whole list and raises a UI event so
 * open screens reload. HasNewNotice drives the red point: the history reply sets it and
 * MarkNoticeAsRead clears it. FirstRequestQuestionHistory asks for the history at most once.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.UserSuggestSystem
{
    /// <summary>
    /// Player feedback: the options of each kind, sending feedback, and the replies (questions
    /// answered) with their red point.
    /// </summary>
    public class UserSuggestSystem : TSingleton<UserSuggestSystem>, IDisposable
    {
        public const int MSG_SUGGEST_CONFIG = 7701;
        public const int MSG_COMMIT = 7702;
        public const int MSG_QUESTION_HISTORY = 7703;
        /// <summary>
        /// This id is only sent; no handler is registered for it.
        /// </summary>
        public const int MSG_MARK_READ = 7704;

        public TSimpleNotifier<bool> HasNewNotice = new TSimpleNotifier<bool>();

        private List<SuggestData> m_options = new List<SuggestData>();
        private List<QuestionRecordParam> m_records = new List<QuestionRecordParam>();
        /// <summary>
        /// Set on the first history request and cleared nowhere in this class, Dispose included.
        /// </summary>
        private bool m_historyAsked;

        public UserSuggestSystem()
        {
            HallRequest.Listen(MSG_SUGGEST_CONFIG, OnSuggestConfig);
            HallRequest.Listen(MSG_COMMIT, OnCommit);
            HallRequest.Listen(MSG_QUESTION_HISTORY, OnQuestionHistory);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_SUGGEST_CONFIG, OnSuggestConfig);
            HallRequest.Unlisten(MSG_COMMIT, OnCommit);
            HallRequest.Unlisten(MSG_QUESTION_HISTORY, OnQuestionHistory);
            m_options.Clear();
            m_records.Clear();
        }

        public List<SuggestData> GetSuggestList(SuggestType type)
        {
            // Returns a new list, which is empty until a config reply has arrived.
            return m_options.FindAll(o => o.Type == type);
        }

        public QuestionRecordParam[] GetQuestionRecords()
        {
            // Returns a copy, so callers can't change the stored records.
            return m_records.ToArray();
        }

        public void RequestSuggestionConfig()
        {
            HallRequest.Send(MSG_SUGGEST_CONFIG, HallRequest.NewBody());
        }

        /// <summary>Asks for my questions and their replies once a session.</summary>
        public void FirstRequestQuestionHistory()
        {
            if (m_historyAsked)
                return;
            m_historyAsked = true;
            HallRequest.Send(MSG_QUESTION_HISTORY, HallRequest.NewBody());
        }

        public void MarkNoticeAsRead()
        {
            // The red point goes out at once, without waiting for the server.
            HasNewNotice.Value = false;
            HallRequest.Send(MSG_MARK_READ, HallRequest.NewBody());
        }

        public void CommitSuggestion(SuggestType type, List<uint> options, string text)
        {
            JsonData body = HallRequest.NewBody();
            body["type"] = (int)type;
            JsonData list = HallRequest.NewList();
            // options must not be null, because foreach over null throws. Each uint is added as a
            // long, which keeps ids above int.MaxValue intact in the JSON.
            foreach (uint id in options)
                list.Add((long)id);
            body["options"] = list;
            // A null text is sent as an empty string.
            body["text"] = text ?? string.Empty;
            HallRequest.Send(MSG_COMMIT, body);
        }

        public void OnSuggestConfig(JsonData data)
        {
            // Each config reply replaces all options, so a shorter list drops the earlier extras.
            m_options.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                SuggestData option = new SuggestData();
                option.ID = (uint)HallRequest.GetLong(one, "id");
                option.Type = (SuggestType)HallRequest.GetInt(one, "type");
                option.Content = HallRequest.GetString(one, "content");
                m_options.Add(option);
            }
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_Updated, null);
        }

        public void OnCommit(JsonData data)
        {
            // A failed commit raises no event.
            if (HallRequest.GetInt(data, "result") == 0)
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_CommitSuccess, null);
        }

        /// <summary>My questions and replies; an unread reply lights the red point.</summary>
        public void OnQuestionHistory(JsonData data)
        {
            m_records.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                QuestionRecordParam record = new QuestionRecordParam();
                record.recordType = (RecordType)HallRequest.GetInt(one, "type");
                record.recordContent = HallRequest.GetString(one, "content");
                m_records.Add(record);
            }
            // The red point follows the server's hasNew flag, so a later history reply can switch
            // it back on after MarkNoticeAsRead.
            HasNewNotice.Value = HallRequest.GetBool(data, "hasNew");
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_Updated, null);
        }
    }
}
