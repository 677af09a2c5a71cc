/*
 * Drives a Unity NGUI form that either creates a new corps or edits and leaves the player's
 * existing one, depending on whether CorpsSystem reports a current corps each time the panel is
 * shown. Awake copies widget references from a sibling XDataCreateCorpsPanel, Initialize wires
 * click handlers and game events once, and Show calls InitShow to reload the fields from
 * CorpsSystem. Clicks edit the private fields (name, description, type, minimum honor, icon
 * bytes), and the create, gold-create, save, exit and upload handlers pass those fields to
 * CorpsSystem requests. Server replies come back as UILogicManager events that show messages or
 * switch the owning CorpsPanel's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using selneRo;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

public class CreateCorpsPanel : NGUIBasePanel
{
    /// <summary>
    /// Starting width and height of the Texture2D built for a picked photo; LoadImage then resizes
    /// it to the image's own dimensions.
    /// </summary>
    public const int iconSize = 132;
    UITexture mIconTex;
    UILabel mNameLabel;
    UILabel mDescLabel;
    UILabel mTypeLabel;
    UILabel mMinHonorLabel;

    GameObject mCreateTag;
    GameObject mModifyTag;
    GameObject mExitBtn;
    GameObject mSaveBtn;

    Collider mSaveBtnCollider;
    UIWidget mSaveBtnWgt;
    UILabel mExitBtnLabel;

    /// <summary>
    /// Placeholder description shown for a new corps; the create handlers compare against it and
    /// send an empty description in its place.
    /// </summary>
    string mDefaultDesc = UIStringHelper.GetUIStringInfo(4116);
    string mImgPathEditor = string.Empty;
    /// <summary>
    /// Only assigned in modify mode, where it decides the exit button's text, whether saving is
    /// allowed, and whether exit disbands or leaves.
    /// </summary>
    CorpsDefine.MemberStatus mMyCorpsStatus;
    CorpsInfo mMyCorps;

    /// <summary>
    /// Cycle length for the minimum-honor buttons; mMinHonorArray needs at least this many entries
    /// for the wrapped index to stay in range.
    /// </summary>
    int mMaxHonorLevel;

    int mIconId;
    string mName;
    string mDesc;
    /// <summary>
    /// Index into mMinHonorArray of the current choice, kept beside mMinHonor, which holds the
    /// value at that index.
    /// </summary>
    int mMinHonorLevel;
    int mMinHonor;

    /// <summary>
    /// Raw bytes of the last picked photo, kept until the user confirms the upload.
    /// </summary>
    byte[] mIconData;
    int[] mMinHonorArray;

    UILabel mCreateCostLabel;
    UILabel mCreateCostLabelGold;

    /// <summary>
    /// True when the player has no corps, meaning the panel is in create mode; false means it is
    /// editing the player's own corps.
    /// </summary>
    public bool isCreateOrModify { get; private set; }

    CorpsDefine.CorpsType mType;

    protected override void Awake()
    {
        // References come from the data component and must be copied before base.Awake, which may
        // lead on to Initialize and InitComponent using them.
        var panel = GetComponent<XDataCreateCorpsPanel>();
        if (panel != null)
        {
            enabled = panel.enabled;
            mIconTex = panel.icon;
            mNameLabel = panel.nameInput;
            mDescLabel = panel.descInput;
            mTypeLabel = panel.type;
            mMinHonorLabel = panel.minHonor;

            mCreateTag = panel.create;
            mModifyTag = panel.modify;
            mExitBtn = panel.exitBtn;
            mSaveBtn = panel.saveBtn;
        }

        base.Awake();
    }

    public override void Show()
    {
        base.Show();
        // Registers this instance for back-key handling, which Update checks; Hide undoes it.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), name);
        // Runs on every Show, so the fields always reflect CorpsSystem's current corps instead of
        // earlier edits.
        InitShow();
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), name);
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void Update()
    {
        // On platforms that support the back key, Escape acts exactly like the return button.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickReturn(null);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        InitComponent();
        // Listeners added here are removed only in OnDestroy, so they stay active while the panel
        // is hidden; the leave and disband handlers check IsShow for that reason.
        InitListener();

        mMaxHonorLevel = TSingleton<CorpsSystem>.GetInstance().MaxHonorLevel;
        // Both values are read once; InitShow and SetInfo depend on mMinHonorArray having been
        // filled here.
        mMinHonorArray = TSingleton<CorpsSystem>.GetInstance().GetMinHonorLevel();

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Hands SysServer this type's name and the name of SelectPhotoResult, the public
            // method below that reads the chosen photo path.
            SysServer.SetRetMsg(GetType().ToString(), "SelectPhotoResult");
        }
    }

    void InitComponent()
    {
        var root = transform;
        // Each child is looked up by a fixed hierarchy path, and a missing child just leaves that
        // button without a handler.
        Transform child = root.Find("Left/TeamFlag");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickUploadCorpsIcon;
        }

        child = root.Find("Center/Team_Type/Button_Left");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickPriorType;
        }

        child = root.Find("Center/Team_Type/Button_Right");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickNextType;
        }

        child = root.Find("Center/Team_Honor/Button_Left");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickPriorMinHonorLimit;
        }

        child = root.Find("Center/Team_Honor/Button_Right");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickNextMinHonorLimit;
        }

        child = root.Find("TopRight/Button_Return");
        if (child)
        {
            UIEventListener.Get(child.gameObject).onClick = OnClickReturn;
        }

        child = root.Find("Center/Create/Button_Create");
        if (child)
        {
            // The cost label is assumed to be a child named Num; the same holds for the gold
            // button below.
            this.mCreateCostLabel = child.Find("Num").GetComponent<UILabel>();
            UIEventListener.Get(child.gameObject).onClick = OnClickCreate;
        }

        child = root.Find("Center/Create/Button_Money");
        if (child)
        {
            this.mCreateCostLabelGold = child.Find("Num").GetComponent<UILabel>();
            UIEventListener.Get(child.gameObject).onClick = OnClickCreateGold;
        }

        if (mNameLabel)
        {
            UIEventListener.Get(mNameLabel.cachedGameObject).onClick = OnClickName;
        }

        if (mDescLabel)
        {
            UIEventListener.Get(mDescLabel.cachedGameObject).onClick = OnClickDesc;
        }

        if (mExitBtn)
        {
            mExitBtnLabel = UITools.GetUIComponent<UILabel>(mExitBtn.transform, "Label_Change");
            UIEventListener.Get(mExitBtn).onClick = OnClickExit;
        }

        if (mSaveBtn)
        {
            mSaveBtnWgt = mSaveBtn.GetComponent<UIWidget>();
            // The save button's collider and widget are kept so InitShow can disable and dim it
            // for non-presidents.
            mSaveBtnCollider = mSaveBtn.collider;
            UIEventListener.Get(mSaveBtn).onClick = OnClickModify;
        }
    }

    void InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyCorpsDisbandSelf, OnNotifyDisbandCorps);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyCreateCorps, OnNotifyCreateResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyModifyCorpsInfo, OnNotifyModifyResult);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyKickOutSelf, OnNotifyLeaveCorps);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyCorpsDisbandSelf, OnNotifyDisbandCorps);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyCreateCorps, OnNotifyCreateResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyModifyCorpsInfo, OnNotifyModifyResult);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EULE_NotifyKickOutSelf, OnNotifyLeaveCorps);
    }

    void InitShow()
    {
        mMyCorps = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        // A null corps info selects create mode; otherwise the panel edits the player's own corps.
        isCreateOrModify = mMyCorps == null;
        NGUITools.SetActive(mCreateTag, isCreateOrModify);
        NGUITools.SetActive(mModifyTag, !isCreateOrModify);

        if (isCreateOrModify)
        {
            if (mNameLabel)
            {
                mNameLabel.text = string.Empty;
                // The name is editable only when creating; modify mode disables this collider, and
                // OnClickModify never sends a name.
                mNameLabel.collider.enabled = true;
            }
            if (mDescLabel)
            {
                mDescLabel.text = string.Empty;
            }

            // Create mode starts from icon id -1 (no picture), the placeholder description, the
            // normal type and the first honor step, so mMinHonorArray must not be empty.
            SetInfo(0, string.Empty, mDefaultDesc, CorpsDefine.CorpsType.CT_NORMAL, mMinHonorArray[0], -1);

            if (mCreateCostLabel)
            {
                // Cost index 0 feeds the crystal-paid button and index 1 the gold button, matching
                // GetCreateCorpsCost(0) in OnClickCreate.
                mCreateCostLabel.text = string.Format("{0}", TSingleton<CorpsSystem>.GetInstance().GetCreateCorpsCost(0));
            }

            if (mCreateCostLabelGold)
            {
                mCreateCostLabelGold.text = string.Format("{0}", TSingleton<CorpsSystem>.GetInstance().GetCreateCorpsCost(1));
            }
        }
        else
        {
            mMyCorpsStatus = TSingleton<CorpsSystem>.GetInstance().myStatus;

            if (mNameLabel)
            {
                mNameLabel.collider.enabled = false;
            }

            // Only the president gets the disband-style exit text and an enabled, fully opaque
            // save button; other members see it dimmed to alpha 0.3 with no collider.
            if (mMyCorpsStatus == CorpsDefine.MemberStatus.CMS_President)
            {
                if (mExitBtnLabel)
                {
                    mExitBtnLabel.text = UIStringHelper.GetUIStringInfo(4128);
                }
                if (mSaveBtnCollider)
                {
                    mSaveBtnCollider.enabled = true;
                }
                if (mSaveBtnWgt)
                {
                    mSaveBtnWgt.alpha = 1.0f;
                }
            }
            else
            {
                if (mExitBtnLabel)
                {
                    mExitBtnLabel.text = UIStringHelper.GetUIStringInfo(4126);
                }
                if (mSaveBtnCollider)
                {
                    mSaveBtnCollider.enabled = false;
                }
                if (mSaveBtnWgt)
                {
                    mSaveBtnWgt.alpha = 0.3f;
                }
            }

            SetInfo(mMyCorps.serverID, mMyCorps.name, mMyCorps.description, mMyCorps.type, mMyCorps.minHonor, mMyCorps.iconID);
        }
    }

    void SetInfo(int serverId, string name, string desc, CorpsDefine.CorpsType type,  int minHonor, int iconId)
    {
        mName = name;
        mDesc = desc;
        mType = type;
        // Array.IndexOf gives -1 when minHonor is not among the configured steps; a later
        // next-click then wraps to (-1 + 1) % max = 0, the first step.
        mMinHonorLevel = System.Array.IndexOf(mMinHonorArray, minHonor);
        mMinHonor = minHonor;
        mIconId = iconId;

        if (mNameLabel)
        {
            mNameLabel.text = name;
        }
        if (mDescLabel)
        {
            mDescLabel.text = desc;
        }
        if (mTypeLabel)
        {
            mTypeLabel.text = EnumHelper.CorpsTypeToString(type);
        }
        if (mMinHonorLabel)
        {
            mMinHonorLabel.text = minHonor.ToString();
        }
        if (mIconTex)
        {
            // A positive icon id triggers an asynchronous download named "<id>.jpg"; the callback
            // sets the texture later, fetched at 100 by 100, while the current texture stays until
            // then.
            if (iconId > 0)
            {
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.EHDT_HeadIcon, serverId, iconId + ".jpg", delegate (object obj)
                {
                    mIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.EHDT_HeadIcon, serverId, iconId + ".jpg", 100, 100);
                }, string.Empty);
            }
            else
            {
                mIconTex.mainTexture = null;
            }
        }
    }

    CorpsPanel mCorpsPanel;
    public void SetCorpsPanel(CorpsPanel panel)
    {
        // Only the first panel passed in is kept; later calls are ignored.
        if (mCorpsPanel == null)
        {
            mCorpsPanel = panel;
        }
    }

    void OnClickUploadCorpsIcon(GameObject go)
    {
        // Android is passed 1 and iOS 0; on any other platform ret stays -1, so only the log line
        // runs.
        int ret = -1;
        if (Application.platform == RuntimePlatform.Android)
        {
            ret = SysServer.OpenSelPhotoView(1);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ret = SysServer.OpenSelPhotoView(0);
        }

        if (ret != 0)
        {
            Debug.Log("photo error");
        }
    }

    IEnumerator WaitLoad(string fileName)
    {
        WWW wwwTexture = new WWW("file://" + fileName);
        Debug.Log(wwwTexture.url);
        yield return wwwTexture;
        byte[] imageBytes = wwwTexture.texture.EncodeToPNG();
        mIconData = imageBytes;
        PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4158), OnClickUpCorpsIcon, OnClickCancelUpIcon);

        Texture2D texture = new Texture2D(iconSize, iconSize);
        texture.LoadImage(imageBytes);
        if (texture != null)
        {
            SetCorpsIcon(texture);
        }
    }

    /// <summary>
    /// strData is ignored; the path always comes from SysServer.GetPhotoImgPath, and an empty path
    /// does nothing.
    /// </summary>
    public void SelectPhotoResult(string strData)
    {
        string fileName = SysServer.GetPhotoImgPath();

        if (fileName != string.Empty)
        {
            if (!File.Exists(fileName))
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(383), MessageTipType.Default);
                return;
            }

            // Bytes are stored before the confirm dialog opens, because OnClickUpCorpsIcon reads
            // mIconData when the user agrees.
            byte[] imageBytes = File.ReadAllBytes(fileName);
            mIconData = imageBytes;
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4158), OnClickUpCorpsIcon, OnClickCancelUpIcon);

            // The preview appears at once, before the user answers the dialog; cancelling in
            // create mode clears it again.
            Texture2D texture = new Texture2D(iconSize, iconSize);
            texture.LoadImage(imageBytes);
            if (texture != null)
            {
                SetCorpsIcon(texture);
            }
        }
    }

    void OnClickUpCorpsIcon()
    {
        if (mIconData != null)
        {
            // The upload goes out on its own, separate from the create request; OnClickCreate
            // later checks CorpsSystem's myCorpsIconID.
            TSingleton<CorpsSystem>.GetInstance().RequestUploadIcon(mIconData);
        }
    }

    void OnClickCancelUpIcon()
    {
        // In modify mode a cancelled upload leaves the preview in place.
        if (isCreateOrModify && mIconTex)
        {
            mIconTex.mainTexture = null;
        }
    }

    void SetCorpsIcon(Texture2D tex)
    {
        if (mIconTex)
        {
            mIconTex.mainTexture = tex;
        }
    }

    InputPanel mInputPanel;

    void OnClickName(GameObject go)
    {
        if (mInputPanel == null)
        {
            // The input panel is fetched lazily and cached, then shared by the name and
            // description editors.
            mInputPanel = PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true);
        }
        if (mInputPanel != null)
        {
            // The current mName is passed as the last argument; the description call passes 30
            // where this passes 7 and adds no starting text.
            mInputPanel.Show(UIStringHelper.GetUIStringInfo(4110), UIStringHelper.GetUIStringInfo(4111), 7, OnSubmitCorpsName, 1.0f, this.mName);
        }
    }

    void OnSubmitCorpsName()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Hide();
        // The typed text is read from InputPanel's static InputContent after that panel is hidden.
        string str = InputPanel.InputContent[0];
        mName = str;
        if (mNameLabel)
        {
            mNameLabel.text = mName;
        }
    }

    void OnClickDesc(GameObject go)
    {
        if (mInputPanel == null)
        {
            mInputPanel = PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true);
        }
        if (mInputPanel != null)
        {
            mInputPanel.Show(UIStringHelper.GetUIStringInfo(4144), UIStringHelper.GetUIStringInfo(4145), 30, OnSubmitDesc, 1.0f);
        }
    }

    void OnSubmitDesc()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true).Hide();
        string str = InputPanel.InputContent[0];
        mDesc = str;
        if (mDescLabel)
        {
            mDescLabel.text = mDesc;
        }
    }

    void OnClickPriorType(GameObject go)
    {
        // Steps backward through all enum values with wrap-around, then updates label and field
        // together.
        CorpsDefine.CorpsType newType = GetValueByTurn<CorpsDefine.CorpsType>(false, mType, GetEnumArray<CorpsDefine.CorpsType>());
        if (mTypeLabel)
        {
            mTypeLabel.text = EnumHelper.CorpsTypeToString(newType);
        }

        mType = newType;
    }

    void OnClickNextType(GameObject go)
    {
        CorpsDefine.CorpsType newType = GetValueByTurn<CorpsDefine.CorpsType>(true, mType, GetEnumArray<CorpsDefine.CorpsType>());
        if (mTypeLabel)
        {
            mTypeLabel.text = EnumHelper.CorpsTypeToString(newType);
        }

        mType = newType;
    }

    void OnClickPriorMinHonorLimit(GameObject go)
    {
        // Backward wrap: with mMaxHonorLevel 5 and index 0, (0 - 1 + 5) % 5 = 4, the last step.
        int newSpeed = (mMinHonorLevel - 1 + mMaxHonorLevel) % mMaxHonorLevel;
        mMinHonor = mMinHonorArray[newSpeed];
        if (mMinHonorLabel)
        {
            mMinHonorLabel.text = mMinHonor.ToString();
        }

        mMinHonorLevel = newSpeed;
    }

    void OnClickNextMinHonorLimit(GameObject go)
    {
        // Forward wrap: with mMaxHonorLevel 5 and index 4, (4 + 1) % 5 = 0, back to the first
        // step.
        int newSpeed = (mMinHonorLevel + 1) % mMaxHonorLevel;
        mMinHonor = mMinHonorArray[newSpeed];
        if (mMinHonorLabel)
        {
            mMinHonorLabel.text = mMinHonor.ToString();
        }

        mMinHonorLevel = newSpeed;
    }

    void OnClickCreate(GameObject go)
    {
        // The placeholder text is swapped for an empty description before the checks, so it is
        // never sent.
        if (mDesc ==  mDefaultDesc)
        {
            mDesc = string.Empty;
        }
        if (mName ==  string.Empty)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4121), MessageTipType.Default);
            return;
        }
        // Names for which StringFormatRule.HasSeriateSameChar returns true with count 3 are
        // refused with string 4500.
        if (StringFormatRule.HasSeriateSameChar(mName, 3, false, false))
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4500), MessageTipType.Default);
            return;
        }
        // Creation needs both a positive icon id in CorpsSystem and a preview texture; the first
        // failing check shows its message and stops.
        if (TSingleton<CorpsSystem>.GetInstance().myCorpsIconID <= 0 || mIconTex.mainTexture == null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4122), MessageTipType.Default);
            return;
        }

        // This path first runs UITools.CheckCrystal against cost index 0 and sends the request
        // only from its callback, passing 1011 as the final argument.
        UITools.CheckCrystal(TSingleton<CorpsSystem>.GetInstance().GetCreateCorpsCost(0), () => { TSingleton<CorpsSystem>.GetInstance().RequestCreateCorps(mName, mDesc, mType, mMinHonor, 1011); });
    }

    void OnClickCreateGold(GameObject go)
    {
        if (mDesc == mDefaultDesc)
        {
            mDesc = string.Empty;
        }
        if (mName == string.Empty)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4121), MessageTipType.Default);
            return;
        }
        if (StringFormatRule.HasSeriateSameChar(mName, 3, false, false))
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4500), MessageTipType.Default);
            return;
        }
        if (TSingleton<CorpsSystem>.GetInstance().myCorpsIconID <= 0 || mIconTex.mainTexture == null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4122), MessageTipType.Default);
            return;
        }

        // Unlike OnClickCreate, no currency check runs here, and 1004 is passed as the final
        // argument.
        TSingleton<CorpsSystem>.GetInstance().RequestCreateCorps(mName, mDesc, mType, mMinHonor, 1004);
    }

    void OnClickModify(GameObject go)
    {
        // mName holds the existing corps name in modify mode, so this check only fails when the
        // stored name is empty.
        if (mName == string.Empty)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4121), MessageTipType.Default);
            return;
        }
        TSingleton<CorpsSystem>.GetInstance().RequestModifyCorpsInfo(mDesc, mType, mMinHonor);
    }

    void OnClickReturn(GameObject go)
    {
        Hide();
        // Returns to the corps list when creating and to the player's corps view when editing.
        if (isCreateOrModify)
        {
            if (mCorpsPanel != null)
            {
                mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
            }
        }
        else
        {
            if (mCorpsPanel != null)
            {
                mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
            }
        }
    }

    void OnClickExit(GameObject go)
    {
        // The same button disbands the corps for the president and leaves it for anyone else, each
        // after a confirmation dialog.
        if (mMyCorpsStatus == CorpsDefine.MemberStatus.CMS_President)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4140), () => { TSingleton<CorpsSystem>.GetInstance().RequestDisbandCorps(); });
        }
        else
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4139), () => { TSingleton<CorpsSystem>.GetInstance().RequestLeaveCorps(); });
        }
    }

    void OnNotifyLeaveCorps(object param)
    {
        // The event carries the kicked character's id; only the player's own id, while this panel
        // is visible, sends the view back to the list.
        int charId = (int)param;
        if (charId == TSingleton<UserData>.GetInstance().charId)
        {
            if (mCorpsPanel != null && IsShow)
            {
                mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
            }
        }
    }

    void OnNotifyCreateResult(object param)
    {
        int result = (int)param;

        // Zero is success: the message's OK callback, GoToMyCorps, opens the new corps view. Other
        // codes are looked up in ErrorManager, and an unknown code shows nothing.
        if (result == 0)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4167), GoToMyCorps);
        }
        else
        {
            ErrorData data;
            TSingleton<ErrorManager>.GetInstance().GetData(result, out data);
            if (data != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(data.ErrorDesc, MessageTipType.Default);
            }
        }
    }

    void OnNotifyDisbandCorps(object param)
    {
        if (mCorpsPanel != null && IsShow)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.ListPanel);
        }
    }

    void GoToMyCorps()
    {
        if (mCorpsPanel)
        {
            mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
        }
    }

    void OnNotifyModifyResult(object param)
    {
        // Only a zero result moves to the corps view; failures leave the form open with no message
        // from this handler.
        int result = (int)param;
        if (result == 0)
        {
            if (mCorpsPanel)
            {
                mCorpsPanel.ChangeState(CorpsPanelState.MyCorps);
            }
        }
    }

    /// <summary>
    /// Finds currentValue in arr and returns the neighbour with wrap-around, or currentValue itself
    /// when arr is null or empty. With [A, B, C], next from C gives (2 + 1) % 3 = 0, A, and
    /// previous from A gives (0 - 1 + 3) % 3 = 2, C. A value missing from arr has index -1, so next
    /// gives arr[0] and previous gives arr[1].
    /// </summary>
    public static T GetValueByTurn<T>(bool next, T currentValue, T[] arr)
    {
        if (arr != null && arr.Length > 0)
        {
            int nCount = arr.Length;
            int index = Array.IndexOf(arr, currentValue);
            int newIndex = index;

            if (next)
            {
                newIndex = (index + 1) % nCount;
            }
            else
            {
                newIndex = (index - 1 + nCount) % nCount;
            }
            return arr[newIndex];
        }
        return currentValue;
    }

    /// <summary>
    /// Builds the value list in the order Enum.GetValues returns them, which sets the order the
    /// type buttons cycle through.
    /// </summary>
    public static T[] GetEnumArray<T>()
    {
        List<T> arr = new List<T>();
        foreach (T item in Enum.GetValues(typeof(T)))
        {
            arr.Add(item);
        }

        return arr.ToArray();
    }
}
