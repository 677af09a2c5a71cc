/*
 * Voice settings panel with three preferences: the wifi/3G switch, mute or normal voice, and
 * friends-only or all partner voice. Awake loads the three values from SystemSettingManager and
 * takes button references from an XDataVoicePanel if one is present. Init then binds click
 * handlers, caches the check marks and the switch knob, and paints the loaded state. Clicks change
 * only the properties and the UI. OnDisable saves all three values as 1 or 0, then calls
 * DefaultSettingDefine.SystemDefaultSetting.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class VoicePanel : MonoBehaviour
{
	#region 视图组件

	/// <summary>
	/// 3G接收开关按钮
	/// </summary>
	public GameObject objSwitchButton;

	/// <summary>
	/// 正常选择按钮
	/// </summary>
	public GameObject objNorCheckButton;

	/// <summary>
	/// 信息屏蔽选择按钮
	/// </summary>
	public GameObject objMuteCheckButton;

	/// <summary>
	/// 好友语音按钮
	/// </summary>
	public GameObject objFriendsCheckButton;
	
	/// <summary>
	/// 全部语音按钮
	/// </summary>
	public GameObject objAllCheckButton;

	#endregion


    #region 变量

    /// <summary>
    /// Child named SwitchButton; its authored localPosition is kept in wifiSwitichPos and mirrored
    /// through the origin for the off state.
    /// </summary>
    private Transform wifiSwitchButton;
    /// <summary>
    /// Child named Green, active only while the switch is on.
    /// </summary>
    private GameObject wifiSwitchButton_Bg;

    private Vector3 wifiSwitichPos;
    /// <summary>
    /// Tween on the knob, played forward or in reverse when the switch is clicked.
    /// </summary>
    private UITweener wifiButtonTween;
    /// <summary>
    /// Each check mark is the CheckMark child of its button. Alpha 1 marks the chosen option, and
    /// the click handlers test for alpha 0 to ignore clicks on the already-chosen option.
    /// </summary>
    private UISprite norCheckMark;
    private UISprite muteCheckMark;
    private UISprite friendsCheckMark;
    private UISprite allCheckMark;

    #endregion

    #region 属性
    
    /// <summary>
    /// 是否屏蔽全部接收
    /// </summary>
    public bool isMuteVoice { get; private set; }

    /// <summary>
    /// 是否接受同伴语音
    /// </summary>
    public bool isReceivePartner { get; private set; }
    
    /// <summary>
    /// wifi是否打开
    /// </summary>
    public bool wifiIsOpen { get; private set; }

    #endregion

	#region mono methods
	
	private void Awake()
	{
		// 读取设置
		_ReadSetting();

		// 绑定组件
		XDataVoicePanel _panel = base.GetComponent<XDataVoicePanel>();
		if (_panel != null)
		{
			objSwitchButton = _panel.objSwitchButton;
			objNorCheckButton = _panel.objNorCheckButton;
			objMuteCheckButton = _panel.objMuteCheckButton;
			objFriendsCheckButton = _panel.objFriendsCheckButton;
			objAllCheckButton = _panel.objAllCheckButton;
		}

		Init();
	}

    void OnDisable()
    {
		// 保存设置
		_SaveSetting();
    }

	#endregion

	#region private methods

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
        if (objSwitchButton != null)
		{
            UIEventListener.Get(objSwitchButton).onClick = SwitchButtonClick;
            
            // Find returns null when the child is missing, which the next two guards handle.
            wifiSwitchButton = objSwitchButton.transform.Find("SwitchButton");
            
            if (wifiSwitchButton)
            {
                wifiSwitichPos = wifiSwitchButton.localPosition;
            }

            if (wifiSwitchButton)
            {
                wifiButtonTween = wifiSwitchButton.GetComponent<UITweener>();
            }
            wifiSwitchButton_Bg = objSwitchButton.transform.Find("Green").gameObject;
            
		}

		if (objNorCheckButton != null)
		{
			UIEventListener.Get(objNorCheckButton).onClick = NorCheckButtonClick;

			Transform _markTransform = objNorCheckButton.transform.FindChild("CheckMark");
			if (_markTransform != null)
			{
				norCheckMark = _markTransform.GetComponent<UISprite>();
			}
		}

		if (objMuteCheckButton != null)
		{
			UIEventListener.Get(objMuteCheckButton).onClick = MuteCheckButtonClick;
			
			Transform _markTransform = objMuteCheckButton.transform.FindChild("CheckMark");
			if (_markTransform != null)
			{
				muteCheckMark = _markTransform.GetComponent<UISprite>();
			}
		}

		if (objFriendsCheckButton != null)
		{
			UIEventListener.Get(objFriendsCheckButton).onClick = FriendsCheckButtonClick;
			
			Transform _markTransform = objFriendsCheckButton.transform.FindChild("CheckMark");
			if (_markTransform != null)
			{
				friendsCheckMark = _markTransform.GetComponent<UISprite>();
			}
		}

		if (objAllCheckButton != null)
		{
			UIEventListener.Get(objAllCheckButton).onClick = AllCheckButtonClick;
			
			Transform _markTransform = objAllCheckButton.transform.FindChild("CheckMark");
			if (_markTransform != null)
			{
				allCheckMark = _markTransform.GetComponent<UISprite>();
			}
		}

        // The first paint sets the knob position directly instead of playing the tween, so the
        // panel opens in its final state.
        _SetWifiSwitchUI(wifiIsOpen);
        _SetVoiceSwitchUI(isMuteVoice);
        _SetPartnerSwitchUI(isReceivePartner);
	}
    
    #endregion
    

	#region NGUI 点击事件

	/// <summary>
    /// 是否接受队友语音全部按钮
    /// </summary>
    /// <param name="go"></param>
    private void AllCheckButtonClick(GameObject go)
    {
        // Radio pair with FriendsCheckButtonClick: choosing All shows its mark, hides Friends, and
        // sets isReceivePartner true.
        if(allCheckMark.alpha == 0)
        {
            if (friendsCheckMark != null)
            {
                friendsCheckMark.alpha = 0;
            }
            if (allCheckMark != null)
            {
                allCheckMark.alpha = 1;
            }
            isReceivePartner = true;
        }
    }

    /// <summary>
    /// 是否接受队友语音好友按钮
    /// </summary>
    /// <param name="go"></param>
    private void FriendsCheckButtonClick(GameObject go)
    {
        // Choosing Friends shows its mark, hides All, and sets isReceivePartner false.
        if(friendsCheckMark.alpha == 0)
        {
            if (friendsCheckMark != null)
            {
                friendsCheckMark.alpha = 1;
            }
            if (allCheckMark != null)
            {
                allCheckMark.alpha = 0;
            }
            isReceivePartner = false;
        }
    }

    /// <summary>
    /// 是否声音按钮
    /// </summary>
    /// <param name="go"></param>
	private void NorCheckButtonClick(GameObject go)
	{
		// Radio pair with MuteCheckButtonClick: choosing Normal sets isMuteVoice false.
		if (norCheckMark.alpha == 0)
		{
			if (norCheckMark != null)
			{
				norCheckMark.alpha = 1;
			}
			if (muteCheckMark != null)
			{
				muteCheckMark.alpha = 0;
			}
            isMuteVoice = false;
		}
	}

    /// <summary>
    /// 是否声音按钮
    /// </summary>
    /// <param name="go"></param>
    private void MuteCheckButtonClick(GameObject go)
    {
        // Choosing Mute sets isMuteVoice true and swaps the marks.
        if (muteCheckMark.alpha == 0)
        {
            if (muteCheckMark != null)
            {
                muteCheckMark.alpha = 1;
            }
            if (norCheckMark != null)
            {
                norCheckMark.alpha = 0;
            }
            isMuteVoice = true;
        }
    }

	/// <summary>
	/// wifi开关按钮
	/// </summary>
	/// <param name="go"></param>
	private void SwitchButtonClick(GameObject go)
	{
        // Only the flag, the tween and the green background change here; the value is saved in
        // OnDisable.
        wifiIsOpen = !wifiIsOpen;

        Debug.Log("3G...." +  !this.wifiIsOpen);
        _SetWifiSwitchButtonInfo(wifiIsOpen);
	}

    #endregion

    #region 数据逻辑

    private void _ReadSetting()
    {
        float download = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.OnlyWifiDownload);
        // Settings are floats, and any value above zero reads as true; for example, 1 gives true
        // and 0 gives false.
        wifiIsOpen = download > 0 ? true : false;
        float mute = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.MuteVoiceMode);
        isMuteVoice = mute > 0 ? true : false;

        float partner = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ReceivePartner);
        isReceivePartner = partner > 0 ? true : false;
    }

    private void _SaveSetting()
    {
        // Each value is written as 1 or 0, which matches the > 0 test in _ReadSetting.
        float download = wifiIsOpen ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.OnlyWifiDownload, download);
        float mute = isMuteVoice ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.MuteVoiceMode, mute);

        float partner = isReceivePartner ? 1 : 0;
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.ReceivePartner, partner);

        DefaultSettingDefine.SystemDefaultSetting();
    }

    /// <summary>
    /// 设置wifi开关按钮状态
    /// </summary>
    /// <param name="bOpen"></param>
    private void _SetWifiSwitchButtonInfo(bool bOpen)
    {
        if (wifiButtonTween != null)
        {
            // Play(true) runs the tween forward and Play(false) runs it in reverse, moving the
            // knob between its two ends.
            wifiButtonTween.Play(bOpen);
        }
      
        if (wifiSwitchButton_Bg != null)
        {
            NGUITools.SetActive(wifiSwitchButton_Bg, bOpen);
        }    
    }

    private void _SetWifiSwitchUI(bool bOpen)
    {
        if (wifiSwitchButton != null)
        {
            // For example, a knob authored at (40,0,0) stays there when on and moves to (-40,0,0)
            // when off.
            wifiSwitchButton.localPosition = wifiSwitichPos * (bOpen ? 1 : -1);
        }

        if (wifiSwitchButton_Bg != null)
        {
            NGUITools.SetActive(wifiSwitchButton_Bg, bOpen);
        }
    }

    private void _SetVoiceSwitchUI(bool bOpen)
    {
        // true means Mute is chosen: the Mute mark shows and the Normal mark hides.
        if (bOpen)
        {
            if (norCheckMark != null)
            {
                norCheckMark.alpha = 0;
            }
            if (muteCheckMark != null)
            {
                muteCheckMark.alpha = 1;
            }
        }
        else
        {
            if (norCheckMark != null)
            {
                norCheckMark.alpha = 1;
            }
            if (muteCheckMark != null)
            {
                muteCheckMark.alpha = 0;
            }

        }
    }

    private void _SetPartnerSwitchUI(bool bOpen)
    {
        // true means receive all partners: the All mark shows and the Friends mark hides.
        if (bOpen)
        {
            if (friendsCheckMark != null)
            {
                friendsCheckMark.alpha = 0;
            }
            if (allCheckMark != null)
            {
                allCheckMark.alpha = 1;
            }
        }
        else
        {
            if (friendsCheckMark != null)
            {
                friendsCheckMark.alpha = 1;
            }
            if (allCheckMark != null)
            {
                allCheckMark.alpha = 0;
            }
        }
    }

    #endregion
}
