// Stand-in for the YouMe voice SDK (a voice-conference service): no audio and no server. It keeps the
// settings it is given, and answers joins and leaves at once, with the SDK's callback messages
// ("OnYouMeCallEvent", "<event>_<error code>") sent to the object named in SetCallback.
using UnityEngine;

namespace YouMe
{
    /// <summary>
    /// GetInstance lazily makes one instance that stores the mute, network and conference-state
    /// values it is given; JoinConference and LeaveConference return YOUME_ERROR_NOT_INIT until
    /// Init has run, and again after UnInit; and a callback message is dropped when SetCallback
    /// named no object or no GameObject of that name is found.
    /// </summary>
    public enum YouMeErrorCode
    {
        YOUME_SUCCESS = 0,
        YOUME_ERROR_NOT_INIT = -1
    }

    public enum YouMeEvent
    {
        YOUME_INIT_OK,
        YOUME_INIT_NOK
    }

    public enum ConferenceState
    {
        STATE_CONNECTING,
        STATE_CONNECTED,
        STATE_TERMINATING,
        STATE_TERMINATED,
    }

    public enum YouMeCallEvent
    {
        YOUME_CALL_INCOMING,
        YOUME_CALL_INPROGRESS,
        YOUME_CALL_RINGING,
        YOUME_CALL_CONNECTED,
        YOUME_CALL_TERMWAITING,
        YOUME_CALL_TERMINATED,
        YOUME_CALL_FAILED,
    }

    public class YouMeVoiceAPI
    {
        static YouMeVoiceAPI s_Instance;
        string m_CallbackName = string.Empty;
        bool m_Inited;
        bool m_UseMobileNetwork;
        bool m_MicMute;
        bool m_SpeakerMute;
        ConferenceState m_State = ConferenceState.STATE_TERMINATED;

        public static YouMeVoiceAPI GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new YouMeVoiceAPI();
            return s_Instance;
        }

        public void SetCallback(string objName)
        {
            m_CallbackName = objName;
        }

        public YouMeErrorCode Init(string appKey, string appSecret)
        {
            m_Inited = true;
            Send("OnYouMeInitEvent", (int)YouMeEvent.YOUME_INIT_OK + "_" + (int)YouMeErrorCode.YOUME_SUCCESS);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode UnInit()
        {
            m_Inited = false;
            m_State = ConferenceState.STATE_TERMINATED;
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public bool GetUseMobileNetworkEnabled()
        {
            return m_UseMobileNetwork;
        }

        public void SetUseMobileNetworkEnabled(bool use)
        {
            m_UseMobileNetwork = use;
        }

        public YouMeErrorCode JoinConference(string userId, string roomId)
        {
            if (!m_Inited)
                return YouMeErrorCode.YOUME_ERROR_NOT_INIT;
            m_State = ConferenceState.STATE_CONNECTED;
            Send("OnYouMeCallEvent", (int)YouMeCallEvent.YOUME_CALL_CONNECTED + "_" + (int)YouMeErrorCode.YOUME_SUCCESS);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode LeaveConference(string roomId)
        {
            if (!m_Inited)
                return YouMeErrorCode.YOUME_ERROR_NOT_INIT;
            m_State = ConferenceState.STATE_TERMINATED;
            Send("OnYouMeCallEvent", (int)YouMeCallEvent.YOUME_CALL_TERMINATED + "_" + (int)YouMeErrorCode.YOUME_SUCCESS);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public void SetMicrophoneMute(bool mute)
        {
            m_MicMute = mute;
        }

        public void SetSpeakerMute(bool mute)
        {
            m_SpeakerMute = mute;
        }

        public bool GetMicrophoneMute()
        {
            return m_MicMute;
        }

        public bool GetSpeakerMute()
        {
            return m_SpeakerMute;
        }

        public ConferenceState GetState()
        {
            return m_State;
        }

        void Send(string method, string param)
        {
            GameObject target = string.IsNullOrEmpty(m_CallbackName) ? null : GameObject.Find(m_CallbackName);
            if (target != null)
                target.SendMessage(method, param);
        }
    }
}
