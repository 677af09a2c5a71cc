/*
 * Popup for one nearby player, with their name, level, honor title, icon and action buttons. Awake
 * copies two animation names from a sibling XDataNearFriendsPrompt, finds the labels, texture and
 * buttons by fixed child paths, wires the button clicks and hides the state label. _SetInfo looks
 * the player up by character id in NearFriendData, fills the labels, and takes the icon from the
 * UIManager cache or requests a download. When the download completes, the player is looked up
 * again by the stored id and the cache is read once more. Add-friend raises a UI logic event
 * carrying the stored character and server ids.
 */
using UnityEngine;
using System;
using PlayerUIManager;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager;
using selneRo.GameLogic;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager.Friend;

// 附近的朋友，弹出来的那个...弹出界面
public class NearFriendsPrompt : MonoBehaviour
{
    /// <summary>
    /// Read when the component is created; each one is used as the prefix of the matching label
    /// text in _SetInfo.
    /// </summary>
    string strName = UIHelper.getString(306);
    string strLevel = UIHelper.getString(308);
    string strHonor = UIHelper.getString(307);

    private Animation _anim;
    private UILabel _labelName;
    private UILabel _labelLevel;
    private UILabel _labelHonor;
    private UILabel _labelState;
    private UITexture _texIcon;
    private GameObject _objBtnAddFriend;
    private GameObject _objBtnApplyGame;
    private GameObject _objBtn1V1;
    private GameObject _objBtn2V2;
    /// <summary>
    /// Stay 0 until _SetInfo finds an entry, so an add-friend click before that sends a PlayerID of
    /// 0 and 0.
    /// </summary>
    private int _CharId = 0;
    private int _ServerId = 0;

    public string Prompt_Animation;
    public string Prompt_ChangeButton_Animation;

    void Awake()
    {
        XDataNearFriendsPrompt mainData = GetComponent<XDataNearFriendsPrompt>();
        if (mainData != null)
        {
            this.enabled = mainData.enabled;
            Prompt_Animation = mainData.Prompt_Animation;
            Prompt_ChangeButton_Animation = mainData.Prompt_ChangeButton_Animation;
        }

	    // Legacy Animation component on this object, passed to every PlayerAnimation call below.
	    _anim = this.animation;
	    
        Transform t = this.transform;
        // Every one of these child paths must exist in the prefab, because each Find result is
        // used directly.
        _labelName = t.Find("Item/Label_Name").GetComponent<UILabel>();
        _labelLevel = t.Find("Item/Label_Level").GetComponent<UILabel>();
        _labelHonor = t.Find("Item/Label_Honor").GetComponent<UILabel>();
        _labelState = t.Find("Item/Label_State").GetComponent<UILabel>();
        _texIcon = t.Find("Item/Texture_Icon").GetComponent<UITexture>();

        _objBtnAddFriend = t.Find("Button_AddFriend").gameObject;
        _objBtnApplyGame = t.Find("Button_ApplyGame").gameObject;
        _objBtn1V1 = t.Find("Button_1V1").gameObject;
        _objBtn2V2 = t.Find("Button_2V2").gameObject;

        if (_objBtnAddFriend != null)
        {
            UIEventListener.Get(_objBtnAddFriend).onClick = _OnClickAddFriend;
        }
        if (_objBtnApplyGame != null)
        {
            UIEventListener.Get(_objBtnApplyGame).onClick = _OnClickApplyGame;
        }
        if (_objBtn1V1 != null)
        {
            UIEventListener.Get(_objBtn1V1).onClick = _OnClick1V1;
        }
        if (_objBtn2V2 != null)
        {
            UIEventListener.Get(_objBtn2V2).onClick = _OnClick2V2;
        }

        // The state label starts hidden and nothing shown here turns it on again.
        GameObject objState = t.Find("Item/Label_State").gameObject;
        objState.SetActive(false);

	    UnityEngine.Debug.Log("NearFriendsPrompt Start");
    }

    void _OnClickAddFriend(GameObject go) // 添加朋友
    {
        // The friend system receives the request through the UI logic manager rather than through
        // a direct call.
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Friend_RequestAddFriend, new selneRo.Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.PlayerID(_CharId, _ServerId));
    }

    void _OnClickApplyGame(GameObject go) // 发起约战
    {
        // Only shows a fixed message from UIHelper string table; no request is sent.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(106), MessageTipType.Default);
    }

    void _OnClick1V1(GameObject go) 
    {
    }

    void _OnClick2V2(GameObject go)
    {
    }

    // 对话框的后续部分
    public void _SetInfo(int charId)
    {
        NearFriendData.NearFriendInfo info = TSingleton<NearFriendData>.GetInstance().GetNearFriendInfoFromCharId(charId);
        // An Id of -1 means no entry for this character; then nothing is changed and the popup
        // keeps whatever it showed before.
        if (info.Id != -1)
        {
            _CharId = charId;
            _ServerId = info.serverId;

            _labelName.text = strName + info.name;
            _labelLevel.text = strLevel + info.Level.ToString();

            selneRo.DataManager.HonorData.PlayerHonorData honorLevelData = TSingleton<selneRo.DataManager.HonorData.PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(info.Honor);
            // With no honor level for this value, the honor label keeps its previous text.
            if (honorLevelData != null)
            {
                string strTitle = honorLevelData.Title;
                _labelHonor.text = strHonor + strTitle;
            }

            selneRo.Project.Assets.Scripts.DataManager.Char.CharData iconData; 
            TSingleton<selneRo.Project.Assets.Scripts.DataManager.Char.CharManager>.GetInstance().ChatIconDic.TryGetValue(info.IconId, out iconData);

            // get icon info here.
            int serverIndex = info.serverId; // 任何一个服务器皆可获取召唤师图标
            // The cache is keyed by server index and icon id string. On a miss, a file named after
            // the icon id is requested, for example IconId 12 becomes "12.jpg", and the texture is
            // set later in _OnHttpDownloadComplete.
            Texture2D iconTexture = UIManager.Instance.GetSummonerIcon(serverIndex, info.IconId.ToString());
            if (null != iconTexture) {
                _texIcon.mainTexture = iconTexture;
            }
            else 
            {
                // 开始下载
                UnityEngine.Events.UnityAction<object> OnComplete = _OnHttpDownloadComplete;

                TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverIndex, info.IconId.ToString() + ".jpg", OnComplete); 
            }
        }
    }

    /// <summary>
    /// The callback parameter is not read. The player is looked up again through _CharId, so if
    /// _SetInfo was called for another player in the meantime, the icon of that later player is the
    /// one tried.
    /// </summary>
    void _OnHttpDownloadComplete(object param)
    {
        UnityEngine.Debug.Log("_OnHttpDownloadComplete");

        if (_texIcon != null)
        {
            NearFriendData.NearFriendInfo info = TSingleton<NearFriendData>.GetInstance().GetNearFriendInfoFromCharId(_CharId);
            if (info.Id != -1)
            {
                int serverIndex = info.serverId; // 任何一个服务器皆可获取召唤师图标
                Texture2D iconTexture = UIManager.Instance.GetSummonerIcon(serverIndex, info.IconId.ToString());
                // The download is expected to fill the UIManager cache; if the lookup still
                // misses, only a log line is written.
                if (null != iconTexture)
                {
                    _texIcon.mainTexture = iconTexture;
                }
                else
                {
                    UnityEngine.Debug.Log("http download summonerIcon error!");
                }
            }
        }
    }

    // 展示和隐藏那个界面
    public void _ShowPrompt() // 显示提示
    {
        // Show and hide play the same clip and differ only in the third argument, true here and
        // false in _HidePrompt.
        UIAnimationHelper.Instance.PlayAnimation(_anim,
                                                 Prompt_Animation,
                                                 true,
                                                 1.0F);
    }

    public void _HidePrompt()
    {
        UIAnimationHelper.Instance.PlayAnimation(_anim,
                                                 Prompt_Animation,
                                                 false,
                                                 1.0F);
    }

    void _ShowApplyGameBtn() // 显示发起约战按钮
    {
        // Uses the separate button-change clip, with the same true argument and speed 1.0 as
        // _ShowPrompt.
        UIAnimationHelper.Instance.PlayAnimation(_anim,
                                                 Prompt_ChangeButton_Animation,
                                                 true,
                                                 1.0F);
    }
}
