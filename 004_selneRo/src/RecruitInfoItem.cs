/*
 * Shows one recruit entry. InIt fills the name, head icon, frame, country flag and friend status
 * from an EmployerFriendData and starts a countdown toward its end time. The add button is wired
 * in Awake; tapping it asks the employer-friend manager to add the friend and swaps the button for
 * a status label. Each branch that shows the status label hides the button, and the other way
 * round.
 */
using System;
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.Employer;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;
using cybeZo;

public class RecruitInfoItem : MonoBehaviour
{
	private UITexture m_headIcon;

	private UITexture m_headFrame;

	private UILabel m_name;

	private UISprite m_country;

	private UILabel m_timer;

	private UILabel m_statues;

	private GameObject m_addFriend;

	private EmployerFriendData mData;

	private GameObject mEmployerTag;

	private void Awake()
	{
		initCompent();
	}

	private void initCompent()
	{
		// Paths are relative to the item prefab. A missing child makes .gameObject or GetComponent
		// throw here, so these paths must match the prefab layout.
		m_addFriend = transform.Find("Role/Friends/Add").gameObject;
		m_country = transform.Find("Role/Icon_Country").GetComponent<UISprite>();
		m_headFrame = transform.Find("Role/HeadIcon/HeadFrame").GetComponent<UITexture>();
		m_headIcon = transform.Find("Role/HeadIcon").GetComponent<UITexture>();
		m_name = transform.Find("Role/Name").GetComponent<UILabel>();
		m_statues = transform.Find("Role/Friends/Done").GetComponent<UILabel>();
		m_timer = transform.Find("Role/Time").GetComponent<UILabel>();
		mEmployerTag = transform.Find("Role/Label").gameObject;
		UIEventListener.Get(m_addFriend).onClick = reqAddFriend;
	}

	private void reqAddFriend(GameObject go)
	{
		// SrvId passes through ushort before short, so only its low 16 bits reach the request.
		ushort srvId = (ushort)mData.SrvId;
		TSingleton<EmployerFriendMgr>.GetInstance().ReqAddFriend(mData.SumId, (short)srvId);
		// The button is hidden at once, without waiting for a reply, so this entry cannot be
		// tapped again.
		m_addFriend.SetActive(false);
		m_statues.gameObject.SetActive(true);
		m_statues.text = UIStringHelper.GetUIStringInfo(1332);
	}

	public void InIt(EmployerFriendData data)
	{
		mData = data;
		if (m_name)
		{
			m_name.text = data.Name;
		}
		if (m_headIcon)
		{
			// The icon arrives through a callback. When it fires, the texture is read again from
			// the manager. The inner check covers the case where the item was destroyed before
			// loading finished.
			TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(data.SrvId, data.HeadId, delegate(object obj)
			{
				if (m_headIcon)
				{
					m_headIcon.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(data.SrvId, data.HeadId);
				}
			});
		}
		if (m_headFrame != null)
		{
			m_headFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(data.HeadFrame);
		}
		if (m_country)
		{
			int country = data.Country;
			CountryFlag.SetCountryFlag(m_country, country);
		}
		// Existing game friends get a status label in place of the add button.
		if (isGameFriend(data.SumId))
		{
			m_statues.gameObject.SetActive(true);
			m_addFriend.SetActive(false);
			m_statues.text = UIStringHelper.GetUIStringInfo(3303);
		}
		else
		{
			m_statues.gameObject.SetActive(false);
			m_addFriend.SetActive(true);
		}
		// The employer tag shows only on the entry whose SumId equals the manager's current
		// employerID.
		UITools.SetActive(mEmployerTag, TSingleton<EmployerFriendMgr>.GetInstance().employerID == data.SumId);
		showTimer(data.EndTime);
	}

	/// <summary>
	/// EndTime is Unix seconds, and the remaining time is EndTime minus the current server time.
	/// For example, an end 90061 s after now starts the countdown at 90061. An end time that has
	/// already passed starts no coroutine.
	/// </summary>
	private void showTimer(int time)
	{
		DateTime dateTime = new DateTime(1970, 1, 1);
		dateTime = dateTime.AddSeconds(time);
		DateTime curServerTime = ServerTime.CurServerTime;
		TimeSpan timeSpan = dateTime - curServerTime;
		int time2 = (int)timeSpan.TotalSeconds;
		if (time2 > 0)
		{
			StartCoroutine(timer(time2));
		}
	}

	/// <summary>
	/// The coroutine lowers time by one per WaitForSeconds tick, so the count follows scaled game
	/// time rather than fresh server readings.
	/// </summary>
	private IEnumerator timer(int time)
	{
		m_timer.text = getTimeStringBySecond(time);
		while (time > 0)
		{
			m_timer.text = getTimeStringBySecond(time);
			yield return new WaitForSeconds(1f);
			time--;
		}
		StopAllCoroutines();
	}

	private bool isGameFriend(int id)
	{
		if (FriendSystem.Instance.FriendList.Find((FriendData x) => x.CharID == id) != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Leftover seconds are dropped. For example, 90061 gives 90061/86400 = 1 day, 3661/3600 = 1
	/// hour and 61/60 = 1 minute, and each number is followed by its UI string.
	/// </summary>
	private string getTimeStringBySecond(int second)
	{
		int days = second / 86400;
		int hours = second % 86400 / 3600;
		int minutes = second % 3600 / 60;
		return days + UIStringHelper.GetUIStringInfo(282) + hours + UIStringHelper.GetUIStringInfo(283) + minutes + UIStringHelper.GetUIStringInfo(284);
	}

	private void Update()
	{
	}
}
