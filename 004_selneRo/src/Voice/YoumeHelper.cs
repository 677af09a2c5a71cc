/*
 * Wraps the YouMeVoiceAPI singleton behind IVoice. Init registers the object named
 * "BluetoothManager" as the callback target and retries SDK initialisation in a coroutine. Join
 * and Leave send an empty room id to a default room. The string-taking On... handlers parse
 * underscore-separated event strings and forward JSON from VoiceMgr.createJsonStr through
 * SendMessage("OnVoiceCallback") on this object. Uninit reports its result to the host object and
 * removes this component from it.
 */
using UnityEngine;
using System.Collections;
using YouMe;
using System.Runtime.InteropServices;
using System;

namespace Voice
{
    class YoumeHelper : MonoBehaviour, IVoice
    {
		private string[] EVENT_TYPE = new string[] {string.Empty};
	
        private string APP_KEY = "YOUR_APP_KEY";
        private string APP_SECRET = "YOUR_APP_SECRET";
	
	    private GameObject hostObject;
		int mUserId;
        bool isRinging;
        bool inMeeting = false;
	
	    /// <summary>
	    /// Throws if no object named "BluetoothManager" exists. The SDK Init call itself happens
	    /// later, inside RetryInit.
	    /// </summary>
	    public void Init(int userid)
	    {
            Debug.Log("YoumeHelper.Init");
		    hostObject = GameObject.Find("BluetoothManager").gameObject;

            YouMeVoiceAPI.GetInstance().SetCallback("BluetoothManager");
            StartCoroutine("RetryInit");
		    isRinging = false;
		    inMeeting = false;
	    }
	
	    /// <summary>
	    /// Makes up to seven attempts, one second apart, with the first attempt after a one-second
	    /// wait. It stops at the first YOUME_SUCCESS and gives up silently after the seventh
	    /// failure.
	    /// </summary>
	    IEnumerator RetryInit()
	    {
		    for (int i = 0; i < 7; i++)
		    {
			    yield return new WaitForSeconds(1);
                YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().Init(APP_KEY, APP_SECRET);
			    if (errorcode == YouMeErrorCode.YOUME_SUCCESS)
				    break;
			
		    }
	    }
		
        /// <summary>
        /// If Init never ran, hostObject is null, so the SDK is still uninitialised but no callback
        /// is sent and nothing is destroyed.
        /// </summary>
        public void Uninit()
        {
            Debug.Log("YoumeHelper.Uninit");

            YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().UnInit();

            if (hostObject)
		    {
		        hostObject.SendMessage("OnVoiceCallback", VoiceMgr.createJsonStr("vcb_uninit", (int)errorcode, string.Empty));
		        Destroy(hostObject.GetComponent<YoumeHelper>());
            }
        }
	
	    public void UseMobileNetwork(bool use)
	    {
            Debug.Log("YoumeHelper.UseMobileNetwork");

		    bool mobileNetEnabled = YouMeVoiceAPI.GetInstance().GetUseMobileNetworkEnabled();
		
            YouMeVoiceAPI.GetInstance().SetUseMobileNetworkEnabled(use);
	    }

	
	    public void SetCallback()
	    {
	    }
	
	    /// <summary>
	    /// Only a non-null empty roomId maps to "unity3droom"; null or non-empty ids go through
	    /// unchanged. For example, Join("") joins "unity3droom". The SDK error code is discarded.
	    /// </summary>
	    public void Join(string roomId, string userid = "testuserid")
        {

            Debug.Log("YoumeHelper.Join " + roomId + " " + userid);
			if(roomId != null && roomId.Length <= 0)
	    		{
				YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().JoinConference(userid, "unity3droom");
			}
	
		else 
		{
			YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().JoinConference(userid, roomId);
		}
        }
	
        public void Leave(string roomId)
        {
            Debug.Log("YoumeHelper.Leave");
			if(roomId != null && roomId.Length <= 0)
	    		{
				YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().LeaveConference("unity3droom");
	    		}

		else
		{
			// Concatenating string.Empty turns a null roomId into an empty string.
			YouMeErrorCode errorcode = YouMeVoiceAPI.GetInstance().LeaveConference(roomId + string.Empty);
		}
	    }
	
        public void SetMicrophoneMute(bool value)
        {
            Debug.Log("YoumeHelper.SetMicrophoneMute" + value);

            YouMeVoiceAPI.GetInstance().SetMicrophoneMute(value);
        }
	
        public void SetSpeakerMute(bool value)
        {
            Debug.Log("YoumeHelper.SetSpeakerMute" + value);

            YouMeVoiceAPI.GetInstance().SetSpeakerMute(value);
        }

        public bool GetMicrophoneMute()
        {
            bool muted = YouMeVoiceAPI.GetInstance().GetMicrophoneMute();
            Debug.Log("YoumeHelper.GetMicrophoneMute" + muted);

            return muted;
        }

        public bool GetSpeakerMute()
        {
            bool muted = YouMeVoiceAPI.GetInstance().GetSpeakerMute();
            Debug.Log("YoumeHelper.GetSpeakerMute" + muted);

            return muted;
        }

        /// <summary>
        /// True only for STATE_CONNECTED; every other state counts as not in a conference.
        /// </summary>
        public bool IsInConference()
        {
            Debug.Log("YoumeHelper.IsInConference");
            ConferenceState state = YouMeVoiceAPI.GetInstance().GetState();
            return ConferenceState.STATE_CONNECTED == state;
        }
	
        public void SetUserId(int userid)
        {
            mUserId = userid;
        }

        /// <summary>
        /// Expects exactly two underscore-separated integers, such as "0_0"; any other part count
        /// is ignored, and Int32.Parse throws on non-numeric parts. It forwards vcb_init with 1
        /// whatever error code was parsed.
        /// </summary>
        public void OnYouMeInitEvent(string strParam)
        {
            Debug.Log("OnYouMeInitEvent");
            string[] substrs = strParam.Split('_');
            if (substrs == null || substrs.Length != 2)
                return;

            YouMeEvent eventType = (YouMeEvent)(Int32.Parse(substrs[0]));
            YouMeErrorCode iErrorCode = (YouMeErrorCode)(Int32.Parse(substrs[1]));

            this.gameObject.SendMessage("OnVoiceCallback", VoiceMgr.createJsonStr("vcb_init", 1, string.Empty));

            Debug.Log("OnYouMeInitEvent error code = " + iErrorCode + " eventType = " + eventType);
        }
	
        /// <summary>
        /// Forwards only CONNECTED as vcb_join and TERMINATED as vcb_leave. RINGING sets isRinging,
        /// and the other events are only logged.
        /// </summary>
        public void OnYouMeCallEvent(string strParam)
        {
            Debug.Log("OnYouMeCallEvent");
            string[] substrs = strParam.Split('_');
            if (substrs == null || substrs.Length != 2)
                return;

            YouMeCallEvent type = (YouMeCallEvent)(Int32.Parse(substrs[0]));
            YouMeErrorCode iErrorCode = (YouMeErrorCode)(Int32.Parse(substrs[1]));
            Debug.Log("OnYouMeCallEvent event = " + type + " iErrorCode = " + iErrorCode);
            switch (type)
            {
                case YouMeCallEvent.YOUME_CALL_INCOMING:
                    break;

                case YouMeCallEvent.YOUME_CALL_INPROGRESS:
                    break;

                case YouMeCallEvent.YOUME_CALL_RINGING:
                    if (!isRinging)
                        isRinging = true;
                    break;

                case YouMeCallEvent.YOUME_CALL_CONNECTED:
                    this.gameObject.SendMessage("OnVoiceCallback", VoiceMgr.createJsonStr("vcb_join", 1, string.Empty));
                    break;

                case YouMeCallEvent.YOUME_CALL_TERMWAITING:
                    break;

                case YouMeCallEvent.YOUME_CALL_TERMINATED:
                    this.gameObject.SendMessage("OnVoiceCallback", VoiceMgr.createJsonStr("vcb_leave", 1, string.Empty));
                    break;

                case YouMeCallEvent.YOUME_CALL_FAILED:
                    break;
            }
        }

        /// <summary>
        /// Passes the raw parameter string through as the JSON payload.
        /// </summary>
        public void OnMicStatusEvent(string strParams)
        {
            Debug.Log("YoumeHelper.OnMicStatusEvent " + strParams);
            
            this.gameObject.SendMessage("OnVoiceCallback", VoiceMgr.createJsonStr("vcb_mic_speaker_status", 1, strParams));
        }
    }
}
