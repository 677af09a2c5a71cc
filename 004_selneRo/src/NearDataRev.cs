/*
 * Receives string messages from a native nearby or LAN layer and passes them on. Peer and session
 * events go straight to the matching public delegates. Hotspot and group events are logged with a
 * running counter, handed to selneRo.Others.ZapyaAndroid.Instance, and then raised to listeners.
 * One persistent instance is kept in Instance, and Awake installs the Android LAN implementation
 * and starts LAN. Outgoing bytes go through NearBinding, and incoming payloads arrive as Base64
 * text that is decoded before OnDataRev fires.
 */
using System;
using UnityEngine;


public class NearDataRev : MonoBehaviour
{

	/// <summary>
	/// Receives the decoded payload bytes, not the Base64 text.
	/// </summary>
	public delegate void DataHandler(byte[] peer);
	public DataHandler OnDataRev;
	public static NearDataRev Instance;

	public delegate void NotifyHandler(string peer);
	public NotifyHandler OnFoundPeer;
	public NotifyHandler OnLostPeer;
	public NotifyHandler OnConnected;
	public NotifyHandler OnDisConnected;
	public NotifyHandler OnJoinFailed;
	public NotifyHandler OnKick;
	public NotifyHandler on_UpdateHotspotList;
	public NotifyHandler on_startGroupDone;
	public NotifyHandler on_stopGroupDone;
	public NotifyHandler on_joinGroupDone;
	public NotifyHandler on_leaveGroupDone;
	public NotifyHandler on_DmUserList;
	public NotifyHandler on_JoinFailed;
	public NotifyHandler on_userQuitHotspot;
	public NotifyHandler on_ReceiveGroupMessage;
	/// <summary>
	/// Numbers each addLog line, starting at 1.
	/// </summary>
	int logCount = 1;
	void Awake()
	{
		// A second copy destroys its own GameObject and returns, so the LAN setup below runs only
		// for the first instance.
		if (Instance != null)
		{
			DestroyImmediate(this.gameObject);
			return;
		}
		else {
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		selneRo.Others.ZapyaAndroid.Instance.m_LanImp =  new Assets.GameScripts.IOS.LanImpAndroid();
		selneRo.Others.ZapyaAndroid.Instance.InitLan();
	}

	#region messageFromIOS

	void FoundRoom(string hostRoom)
	{
		Debug.Log("AddRom" + hostRoom);
		if (OnFoundPeer != null)
		{
			OnFoundPeer(hostRoom);
		}
	}

	/// <summary>
	/// The failed peer is reported as lost before the join failure, so listeners drop it first.
	/// </summary>
	void JoinConnectedFailed(string connectedName)
	{
		Debug.Log(connectedName + "....join failed");
		LostPeer(connectedName);
		if (OnJoinFailed != null)
		{
			OnJoinFailed(connectedName);
		}
	}

	void SessionStateConnected(string connectedName)
	{
		Debug.Log(connectedName + "....connected");
		if (OnConnected != null)
		{
			OnConnected(connectedName);
		}
		else {
			Debug.Log("SessionStateConnected OnConnected == null");
		}
	}

	void SessionStateDisConnected(string disConnectedName)
	{
		Debug.Log(disConnectedName + "....disconnected");
		if (OnDisConnected != null)
		{
			OnDisConnected(disConnectedName);
		}
	}

	void SessionKick(string displayName)
	{
		Debug.Log(displayName + "onKick");
		if (OnKick != null)
		{
			OnKick(displayName);
		}
	}

	void LostPeer(string lostPeer)
	{
		Debug.Log("Lost Room" + lostPeer);
		if (OnLostPeer != null)
		{
			OnLostPeer(lostPeer);
		}
	}

	public void SendData(byte[] data)
	{
		NearBinding.SendBytesMassage(true, data);
	}

	void ReceiveData(string bytesString)
	{
		// The incoming string is Base64 text, and the decoded bytes are passed on unchanged.
		byte[] dataBytes = Convert.FromBase64String(bytesString);
		if (OnDataRev != null)
		{
			OnDataRev(dataBytes);
		}
	}

	/// <summary>
	/// Closes the native connection when the application exits.
	/// </summary>
	void OnApplicationQuit()
	{
		NearBinding.Disconnect();
	}

	#endregion

	void addLog(string str)
	{
		Debug.Log(string.Empty + logCount + ":" + str);
		logCount++;
	}

	/// <summary>
	/// Listeners get an empty string and no list data in the argument.
	/// </summary>
	void UpdateHostspotUI()
	{
		if (on_UpdateHotspotList != null)
		{
			on_UpdateHotspotList(string.Empty);
		}
	}

	/// <summary>
	/// ZapyaAndroid gets the raw list before the UI notification, so listeners run after it has
	/// been updated.
	/// </summary>
	void UpdateHotspotList(string str)
	{	
		addLog("UpdateHotspotList:" + str);
		selneRo.Others.ZapyaAndroid.Instance.UpdateRoomList(str);
		UpdateHostspotUI();
	}

	/// <summary>
	/// Like the other "Done" handlers, it forwards the raw string to ZapyaAndroid but raises its
	/// delegate with an empty string.
	/// </summary>
	public void startGroupDone(string str)
	{	
		addLog("startGroupDone:" + str);
		selneRo.Others.ZapyaAndroid.Instance.startGroupDone(str);
		if (on_startGroupDone != null)
		{
			on_startGroupDone(string.Empty);
		}
	}

	public void stopGroupDone(string str)
	{	
		addLog("stopGroupDone:" + str);
		selneRo.Others.ZapyaAndroid.Instance.stopGroupDone(str);
		if (on_stopGroupDone != null)
		{
			on_stopGroupDone(string.Empty);
		}
	}

	public void joinGroupDone(string str)
	{
		addLog("joinGroupDone:" + str);
		selneRo.Others.ZapyaAndroid.Instance.joinGroupDone(str);
		if (on_joinGroupDone != null)
		{
			on_joinGroupDone(string.Empty);
		}
	}

	public void leaveGroupDone(string str)
	{
		addLog("leaveGroupDone:" + str);
		selneRo.Others.ZapyaAndroid.Instance.leaveGroupDone(str);
		if (on_leaveGroupDone != null)
		{
			on_leaveGroupDone(string.Empty);
		}
	}

	/// <summary>
	/// Unlike the "Done" handlers, this one and the three after it pass the raw string to their
	/// listeners.
	/// </summary>
	void DmUserList(string str)
	{
		addLog("DmUserList:" + str);
		selneRo.Others.ZapyaAndroid.Instance.LanUserList(str);
		if (on_DmUserList != null)
		{
			on_DmUserList(str);
		}
	}

	void JoinFailed(string str)
	{
		addLog("JoinFailed:" + str);
		selneRo.Others.ZapyaAndroid.Instance.JoinFailed(str);
		if (on_JoinFailed != null)
		{
			on_JoinFailed(str);
		}
	}

	void UserQuitHotspot(string str)
	{
		addLog("UserQuitHotspot:" + str);
		selneRo.Others.ZapyaAndroid.Instance.userQuitRoom(str);
		if (on_userQuitHotspot != null)
		{
			on_userQuitHotspot(str);
		}
	}

	void ReceiveGroupMessage(string str)
	{
		addLog("ReceiveGroupMessage:" + str);
		selneRo.Others.ZapyaAndroid.Instance.ReceiveGroupMessage(str);
		if (on_ReceiveGroupMessage != null)
		{
			on_ReceiveGroupMessage(str);
		}
	}

	/// <summary>
	/// Only logs and forwards the value; no delegate is raised.
	/// </summary>
	public void SetMac(string str)
	{
		addLog("SetMac:" + str);
		selneRo.Others.ZapyaAndroid.Instance.SetMac(str);
	}
}
