/*
 * Shows a speaker flag for one teammate in battle and ducks game volume while that teammate
 * speaks. Awake caches the current three AudioController volumes. InitInfo takes the teammate's
 * record and subscribes to the BATTLE_MUTEMATE level event. If that teammate is a friend and voice
 * is enabled, it also adds handlers to ThirdPtfMgr's block-list and auto-stop events plus a keyed
 * voice listener, then requests the block list. isCanBlock decides whether incoming voice zeroes
 * volumes and which sprite appears; OnReqBlockList and MuteRoom change it. OnDestroy removes these
 * subscriptions.
 */
using UnityEngine;
using System.Collections;

using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra;
using galvaTra.Audio;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


public class BattleMateVoice : MonoBehaviour {

	#region 展示
	public UISprite voiceFlagSprite;
	#endregion
    #region 变量

    /// <summary>
    /// Teammate record from InitInfo, null until then; every handler compares incoming IDs with its
    /// charId.
    /// </summary>
    private CombatCharInfo mcharInfo;
	/// <summary>
	/// True when this teammate is blocked. OnReqBlockList can only set it to true, while MuteRoom
	/// flips it.
	/// </summary>
	private bool isCanBlock = false;
    /// <summary>
    /// Captured in Awake and written back by showVoiceSprite.
    /// </summary>
    float audioVolume;
    float soundVolume;
    float actorVolume;
    #endregion

    #region mono方法
    void Awake()
    {
        XDataBattleMateVoice _item = GetComponent<XDataBattleMateVoice>();
        if (_item != null)
        {
           
            voiceFlagSprite = _item.voiceFlagSprite;
        }
        Init();
    }
    #endregion

    #region 初始化数据
    private void Init()
    {
        audioVolume = TSingleton<AudioController>.GetInstance().AudioVolume;
        soundVolume =  TSingleton<AudioController>.GetInstance().SoundVolume;
        actorVolume =  TSingleton<AudioController>.GetInstance().ActorVolume;
        
    }

    /// <summary>
    /// 初始化数据(根据数据决定是否屏蔽还是解屏)
    /// </summary>
    /// <param name="charInfo"></param>
    public void InitInfo(CombatCharInfo charInfo)
    {
        // Records without a combatHero are ignored, so no listeners are added for them.
        if (charInfo != null && charInfo.combatHero != null)
        {
            mcharInfo = charInfo;
            AddListener();
            if (TSingleton<LevelInfoManager>.GetInstance().friendList != null)
            {
                for (int i = 0; i < TSingleton<LevelInfoManager>.GetInstance().friendList.Count; i++)
                {
                    if (mcharInfo != null && TSingleton<LevelInfoManager>.GetInstance().friendList[i].CharID == mcharInfo.charId && UserData.GetInstance().YuYinEnable)
                    {
                        // += adds to ThirdPtfMgr's multicast events, so every matching teammate's
                        // handler runs on each reply; OnDestroy removes them with -=.
                        ThirdPtfMgr.Instance.OnReqBlockList += OnReqBlockList;
                        ThirdPtfMgr.Instance.addReceiveVoiceListener(mcharInfo.charId.ToString(), OnReceiveVoice);
                       
                        ThirdPtfMgr.Instance.OnAutoStopTalk += OnAutoStopTalk;
                        ThirdPtfMgr.Instance.getVoiceHelper().ReqBlockList();
                        break;
                    }

                }
            }
            if (voiceFlagSprite)
            {
                // The flag starts hidden until a voice message shows it.
                voiceFlagSprite.gameObject.SetActive(false);
                voiceFlagSprite = voiceFlagSprite.GetComponent<UISprite>();
            }
        }

    }

    #endregion


    #region 语音逻辑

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
        // Only the matching teammate reacts: volumes drop to zero unless blocked, and the sprite
        // shows HaveVoice or BannedVoice.
        if (mcharInfo != null && checkid == mcharInfo.charId && UserData.GetInstance().YuYinEnable)
        {
            if (!isCanBlock)
            {
                TSingleton<AudioController>.GetInstance().AudioVolume = 0;
                TSingleton<AudioController>.GetInstance().SoundVolume = 0;
                TSingleton<AudioController>.GetInstance().ActorVolume = 0;
            }
            if (voiceFlagSprite != null)
            {
                if (!isCanBlock)
                {
                    voiceFlagSprite.spriteName="HaveVoice";
                }
                else
                {
                    voiceFlagSprite.spriteName = "BannedVoice";
                }

            }
            voiceFlagSprite.gameObject.SetActive(true);
           
        }
        // The timer runs for every parsed message; for example, 1500 ms becomes 1.5 s, after which
        // the Awake volumes return and the flag hides.
        StartCoroutine(showVoiceSprite(voiceTime / 1000f));
    }

    /// <summary>
    /// Marks isCanBlock if the teammate's ID is in the comma-separated list and is not the local
    /// character. The flag is hidden at the end whether or not a match was found.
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
            if (mcharInfo != null && checkid == mcharInfo.charId)
            {
                if (checkid != UserData.GetInstance().charId)
                {
                    isCanBlock = true;
                    break;
                }
            }
        }
        voiceFlagSprite.gameObject.SetActive(false);
    }

    private void OnAutoStopTalk(string msg)
    {
        voiceFlagSprite.gameObject.SetActive(false);
    }
    IEnumerator showVoiceSprite(float time)
    {
        yield return new WaitForSeconds(time);
        TSingleton<AudioController>.GetInstance().AudioVolume = audioVolume;
        TSingleton<AudioController>.GetInstance().SoundVolume = soundVolume;
        TSingleton<AudioController>.GetInstance().ActorVolume = actorVolume;
        voiceFlagSprite.gameObject.SetActive(false);
        

    }
    

    /// <summary>
    /// Handler for BATTLE_MUTEMATE. It reads the sender as a CombatCharInfo and flips isCanBlock
    /// only when that record's charId equals this teammate's.
    /// </summary>
    private void MuteRoom(object sender, System.EventArgs e)
    {
        CombatCharInfo _data = sender as CombatCharInfo;
        if (_data.charId == mcharInfo.charId)
        {
			isCanBlock = !isCanBlock;
        }
    }


    #endregion

    #region 事件监听
    private void AddListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_MUTEMATE, MuteRoom);
        
    }

    private void RemovetListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_MUTEMATE, MuteRoom);
       
    }
    /// <summary>
    /// Removes the level event listener. If InitInfo stored a record, it also removes the keyed
    /// voice listener and both multicast handlers.
    /// </summary>
    void OnDestroy()
    {

        RemovetListener();
        if (mcharInfo != null)
        {
            ThirdPtfMgr.Instance.removeReceiveVoiceListener(mcharInfo.charId.ToString(), OnReceiveVoice);
            ThirdPtfMgr.Instance.OnReqBlockList -= OnReqBlockList;
            ThirdPtfMgr.Instance.OnAutoStopTalk -= OnAutoStopTalk;

        }

        mcharInfo = null;


    }


    #endregion

}
