/*
 * Drives the voice-chat speaker flag on one player slot of the ban/pick screen. Start reads the
 * slot's team and position from the parent object's name, snapshots the three AudioController
 * volumes, and calls InitEvent. InitEvent looks up the slot's player and, when voice is enabled
 * and a friend list exists, starts LoadFriends. If that player is a friend, LoadFriends registers
 * keyed and shared ThirdPtfMgr callbacks. Those callbacks switch the flag between blocked, voiced
 * and unavailable sprites and zero game volumes while voice plays; showVoiceSprite or
 * OnAutoStopTalk restores the snapshot. OnEnable rebinds after a disable, and OnDisable undoes the
 * registrations.
 */
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra;
using galvaTra.Audio;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class BanPickItemVoice : MonoBehaviour
{
	#region 视图

	/// <summary>
	/// Speaker flag object. Awake may replace it with the XData component's reference, and
	/// InitEvent caches its UISprite into voiceFlagSprite.
	/// </summary>
	public GameObject objVoiceFlag;

	#endregion

	#region 变量

	/// <summary>
	/// Start parses team and slot index from the parent transform's name, and InitEvent uses the
	/// pair to select the player record.
	/// </summary>
	public TeamType teamType;
    public int slotPosition;
	/// <summary>
	/// Character ID of this slot's player. Its string form keys the ThirdPtfMgr listeners, and it
	/// is compared with the IDs parsed from every callback message.
	/// </summary>
	private int playerID;
	/// <summary>
	/// MuteButtonClick toggles this to pick Block or Unblock next, and OnReqBlockList sets it when
	/// the block list contains this player; while true, OnReceiveVoice leaves game volumes alone.
	/// </summary>
	private bool isBlock;
	private UISprite voiceFlagSprite;
    private BanPlayerInfo playerInfo;
	/// <summary>
	/// Chooses BannedVoice over HaveVoice in OnReceiveVoice; OnBlocked and OnReqBlockList set it
	/// and OnUnblocked clears it.
	/// </summary>
	private bool isCanBlock = false;
	/// <summary>
	/// Handle of the running LoadFriends coroutine, null when none runs, so InitEvent starts at
	/// most one and OnDisable can stop it.
	/// </summary>
	private Coroutine loadFriendsRoutine;
    /// <summary>
    /// Captured once in Start; both restore paths write these back, so volume changes made after
    /// Start are overwritten on restore.
    /// </summary>
    float audioVolume;
    float soundVolume;
    float actorVolume;

    /// <summary>
    /// 是否初始化
    /// </summary>
    private bool mStart = false;

	#endregion

   

    #region mono方法

    /// <summary>
    /// When an XDataBanPickItemVoice sits on the same object, its enabled state and flag reference
    /// override this component's before Start runs.
    /// </summary>
    private void Awake()
    {
        XDataBanPickItemVoice _item = GetComponent<XDataBanPickItemVoice>();
        if (_item != null)
        {
            this.enabled = _item.enabled;
            objVoiceFlag = _item.objVoiceFlag;
        }
    }

	private void Start()
	{
		// Without a parent, the serialized teamType and slotPosition are kept.
		Transform _upTransform = this.transform.parent;
		if (_upTransform != null)
		{
			teamType = SelectHeroHelper.GetUIPlayerItemTeamType(_upTransform.name);
			slotPosition = SelectHeroHelper.GetUIPlayerItemPosition(_upTransform.name);
		}

        audioVolume = TSingleton<AudioController>.GetInstance().AudioVolume;
        soundVolume = TSingleton<AudioController>.GetInstance().SoundVolume;
        actorVolume = TSingleton<AudioController>.GetInstance().ActorVolume;

        InitEvent();
        InitData();
        // Set last because Unity calls OnEnable before Start on first activation; the guard keeps
        // that early call from running InitEvent with an unset slot.
        mStart = true;

	}

    void OnEnable()
    {
        // Only rebinds after a disable/enable cycle, because OnDisable removed the listeners and
        // stopped LoadFriends.
        if (mStart)
            InitEvent();
    }

    private void InitData()
    {
        // In observer mode the flag stays hidden; the Unity bool check tolerates a missing flag.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode &&objVoiceFlag)
        {
            objVoiceFlag.SetActive(false);
            return;
        }
	}

    private void InitEvent()
    {
        // playerID is refreshed on each InitEvent, so a rebind picks up the current occupant of
        // the slot.
        playerInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(teamType, slotPosition);
        playerID = playerInfo.PlayerCharID;
        if (objVoiceFlag)
        {
            objVoiceFlag.SetActive(false);
            voiceFlagSprite = objVoiceFlag.GetComponent<UISprite>();
        }

        // Listeners are registered only when a friend list exists and voice is enabled in user
        // data.
        if (TSingleton<LevelInfoManager>.GetInstance().friendList != null && UserData.GetInstance().YuYinEnable)
        {
            // Only one LoadFriends coroutine runs at a time. It waits 0.1 s, and the
            // isHaveFriendsList check runs before it finishes.
            for (int i = 0; i < 7; i++)
            {
                Debug.Log("LevelInfoManager.GetInstance().friendList");
                if (loadFriendsRoutine == null)
                    loadFriendsRoutine = StartCoroutine(LoadFriends());
                if (TSingleton<LevelInfoManager>.GetInstance().isHaveFriendsList)
                {
                    break;
                }


            }
        }
    }

    /**
     * @brief ie加载需要等一下
     */
    System.Collections.IEnumerator LoadFriends()
    {
        yield return new WaitForSeconds(0.1f);
        // Scans the friend list after the wait; only the first friend whose CharID equals playerID
        // triggers registration, and the block-list request's reply arrives in OnReqBlockList.
        for (int i = 0; i < TSingleton<LevelInfoManager>.GetInstance().friendList.Count; i++)
        {
            if (TSingleton<LevelInfoManager>.GetInstance().friendList[i].CharID == playerID && UserData.GetInstance().YuYinEnable)

            {
                Debug.Log("LevelInfoManager.GetInstance().friendList[i]");
                UIEventListener.Get(gameObject).onClick = MuteButtonClick;
                ThirdPtfMgr.Instance.addOnBlockedListener(playerID.ToString(), OnBlocked);
                ThirdPtfMgr.Instance.addOnUnblockedListener(playerID.ToString(), OnUnblocked);
                // These three are plain assignments, so the slot whose LoadFriends ran last owns
                // them; RemoveEvent clears each only if this instance still owns it.
                ThirdPtfMgr.Instance.OnBlockedBy = OnBlockedBy;
                ThirdPtfMgr.Instance.OnReqBlockList = OnReqBlockList;
                ThirdPtfMgr.Instance.addReceiveVoiceListener(playerID.ToString(), OnReceiveVoice);
				ThirdPtfMgr.Instance.OnAutoStopTalk = OnAutoStopTalk;
				ThirdPtfMgr.Instance.getVoiceHelper().ReqBlockList();
                TSingleton<LevelInfoManager>.GetInstance().isHaveFriendsList = true;
                break;
            }

        }
        // Cleared at the end so a later InitEvent can start a fresh scan.
        loadFriendsRoutine = null;
    }

    /// <summary>
    /// 注销事件
    /// </summary>
    private void RemoveEvent()
    {
        if (UserData.GetInstance().YuYinEnable)
        {
                ThirdPtfMgr.Instance.removeOnBlockedListener(playerID.ToString(), OnBlocked);
                ThirdPtfMgr.Instance.removeOnUnblockedListener(playerID.ToString(), OnUnblocked);
               
                ThirdPtfMgr.Instance.removeReceiveVoiceListener(playerID.ToString(), OnReceiveVoice);
        }
        // The Target check clears a shared slot only when it points at this instance, so disabling
        // one slot does not drop another slot's handler.
        if (ThirdPtfMgr.Instance.OnBlockedBy != null && ThirdPtfMgr.Instance.OnBlockedBy.Target == (object)this)
            ThirdPtfMgr.Instance.OnBlockedBy = null;
        if (ThirdPtfMgr.Instance.OnReqBlockList != null && ThirdPtfMgr.Instance.OnReqBlockList.Target == (object)this)
            ThirdPtfMgr.Instance.OnReqBlockList = null;
        if (ThirdPtfMgr.Instance.OnAutoStopTalk != null && ThirdPtfMgr.Instance.OnAutoStopTalk.Target == (object)this)
            ThirdPtfMgr.Instance.OnAutoStopTalk = null;
    }


    #endregion


    #region 语音逻辑

    /// <summary>
    /// The message is a player ID as a decimal string. Only the matching belligerent-team slot
    /// reacts: it shows BannedVoice, marks isCanBlock, and after 3 s showVoiceSprite hides the flag
    /// and restores volumes.
    /// </summary>
    private void OnBlocked(string msg)
    {
        //如果传过来是空的就返回
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        int checkid = 0;
        //如果类型不能转换的也返回
        if (!int.TryParse(msg, out checkid))
        {
            return;
        }

        if (checkid == playerID && teamType == TeamType.Load_Belligerent && UserData.GetInstance().YuYinEnable)
        {
            if (voiceFlagSprite != null)
            {
                voiceFlagSprite.spriteName = "BannedVoice";
            }
            
            objVoiceFlag.SetActive(true);
			isCanBlock = true;
            StartCoroutine(showVoiceSprite(3.0f));
        }
    }

    /// <summary>
    /// Same parsing as OnBlocked; shows HaveVoice for 3 s and clears isCanBlock.
    /// </summary>
    private void OnUnblocked(string msg)
    {
        //如果传过来是空的就返回
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        int checkid = 0;
        //如果类型不能转换的也返回
        if (!int.TryParse(msg, out checkid))
        {
            return;
        }

        if (checkid == playerID && teamType == TeamType.Load_Belligerent && UserData.GetInstance().YuYinEnable)
        {
            if (voiceFlagSprite != null)
            {
                voiceFlagSprite.spriteName = "HaveVoice";
            }
            objVoiceFlag.SetActive(true);
			isCanBlock = false;
            StartCoroutine(showVoiceSprite(3.0f));
        }
    }

    /// <summary>
    /// Shows NotVoice for the matching slot. No timer starts here, so the flag stays until another
    /// callback hides it.
    /// </summary>
    private void OnBlockedBy(string msg)
    {
        //如果传过来是空的就返回
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        int checkid = 0;
        //如果类型不能转换的也返回
        if (!int.TryParse(msg, out checkid))
        {
            return;
        }


        if (checkid == playerID && teamType == TeamType.Load_Belligerent && UserData.GetInstance().YuYinEnable)
        {
            if (voiceFlagSprite != null)
            {
                voiceFlagSprite.spriteName = "NotVoice";
            }
			objVoiceFlag.SetActive(true);
        }

    }

    /// <summary>
    /// The message is "id,duration" with duration in milliseconds; for example "1234,2500" gives
    /// checkid 1234 and voiceTime 2500.
    /// </summary>
    private void OnReceiveVoice(string msg)
    {
        //如果传过来是空的就返回
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        int checkid = 0;

        float voiceTime = 0;
        string[] voiceInfo = msg.Split(',');
        //如果类型不能转换的也返回
        if (!int.TryParse(voiceInfo[0], out checkid))
        {
            return;
        }
        //如果类型不能转换的也返回
        if (!float.TryParse(voiceInfo[1], out voiceTime))
        {
            return;
        }

        // Game volumes are zeroed whenever this slot is not blocked, before the player check runs.
        if (!isBlock)
        {
            TSingleton<AudioController>.GetInstance().AudioVolume = 0;
            TSingleton<AudioController>.GetInstance().SoundVolume = 0;
            TSingleton<AudioController>.GetInstance().ActorVolume = 0;
        }
        if (checkid == playerID && teamType == TeamType.Load_Belligerent && UserData.GetInstance().YuYinEnable)
        {
            if (voiceFlagSprite != null)
            {
                if (!isCanBlock)
                {
                    voiceFlagSprite.spriteName = "HaveVoice";
                }
                else
                {
                    voiceFlagSprite.spriteName = "BannedVoice";
                }

            }
            objVoiceFlag.SetActive(true);
        }

        // The timer starts for every parsed message. For example, 2500 / 1000 = 2.5 s, after which
        // the flag hides and the Start volumes return.
        StartCoroutine(showVoiceSprite(voiceTime / 1000f));
    }

    /// <summary>
    /// The message is a comma-separated list of blocked IDs, and unparsable entries are skipped. If
    /// this slot's player appears and is not the local character, both flags become true, so the
    /// next mute click sends Unblock.
    /// </summary>
    private void OnReqBlockList(string msg)
    {

        //如果传过来是空的就返回
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        string[] ids = msg.Split(',');
        int checkid = 0;
        foreach (string id in ids)
        {
            //如果类型不能转换的也返回
            if (!int.TryParse(id, out checkid))
            {
                continue;
            }
            if (checkid == playerID)
            {
				if(checkid != UserData.GetInstance().charId)
				{
					isCanBlock = true;
					isBlock = isCanBlock;
                    break;
				}
            }
        }
    }

	/// <summary>
	/// Hides the flag and restores the Start volumes at once, without waiting for a pending
	/// showVoiceSprite timer.
	/// </summary>
	private void OnAutoStopTalk(string msg)
	{
		objVoiceFlag.SetActive(false);
        TSingleton<AudioController>.GetInstance().AudioVolume = audioVolume;
        TSingleton<AudioController>.GetInstance().SoundVolume = soundVolume;
        TSingleton<AudioController>.GetInstance().ActorVolume = actorVolume;
	}
    /// <summary>
    /// 传入一个时间 关闭喇叭图表
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator showVoiceSprite(float time)
    {
        // time is in seconds. Overlapping calls each hide the flag and restore volumes when their
        // own wait ends.
        yield return new WaitForSeconds(time);
        objVoiceFlag.SetActive(false);
        TSingleton<AudioController>.GetInstance().AudioVolume = audioVolume;
        TSingleton<AudioController>.GetInstance().SoundVolume = soundVolume;
        TSingleton<AudioController>.GetInstance().ActorVolume = actorVolume;

    }

    /// <summary>
    /// 屏蔽按钮按钮
    /// </summary>
    /// <param name="go"></param>
    private void MuteButtonClick(GameObject go)
    {
        Debug.Log("LevelInfoManager.GetInstance(). MuteButtonClick");
        // Clicks on the local player's own slot and on Load_Auditorium slots do nothing.
        if (playerID == UserData.GetInstance().charId)
        {
            return;
        }
        if (teamType == TeamType.Load_Auditorium)
        {
            return;
        }
        // Sends Block or Unblock according to isBlock, then flips isBlock locally without waiting
        // for a reply.
        if (isBlock)
        {
            ThirdPtfMgr.Instance.getVoiceHelper().Unblock(playerID.ToString());
        }
        else
        {
            ThirdPtfMgr.Instance.getVoiceHelper().Block(playerID.ToString());
        }
        isBlock = !isBlock;
    }
    #endregion
    /// <summary>
    /// The keyed listeners are removed, and the shared slots are cleared if they point at this instance.
    /// </summary>
    void OnDisable()
    {
        // Stops a pending scan so it cannot register listeners after RemoveEvent has run.
        if (loadFriendsRoutine != null)
        {
            StopCoroutine(loadFriendsRoutine);
            loadFriendsRoutine = null;
        }
        RemoveEvent();
    }
}
