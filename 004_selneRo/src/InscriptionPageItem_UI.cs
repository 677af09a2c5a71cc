/*
 * One row in a list of inscription pages: it shows a page's name, marks itself as selected when
 * clicked and lets the player rename the page. A click broadcasts CheckIsChoosed to its siblings
 * so only this row stays highlighted. It then opens the shared InputPanel with _OnSubmit as the
 * callback and tells the parent GemCheckPanel to show this page's inscriptions. _OnSubmit reads
 * the entered text and either sends a rename request or shows an error message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp.Equipment;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

public class InscriptionPageItem_UI : MonoBehaviour
{
    public int CurrentPageID { get; set; }
    public UILabel Name;
    public GameObject IsChoosed;

    GemCheckPanel mCheckPanel;

    void UpdateItemInfo(InscriptionPage pageInfo)
    {
        if (pageInfo == null)
        {
            return;
        }

        CurrentPageID = pageInfo.PageID;
        
        if (Name != null)
        {
            Name.text = string.Format("{0}", pageInfo.Name);
        }

        // The parent GemCheckPanel is looked up once and then reused.
        if (mCheckPanel == null)
        {
            mCheckPanel = NGUITools.FindInParents<GemCheckPanel>(transform);
        }
    }

    /// <summary>
    /// Receives the broadcast from _OnClickModify; go is the clicked row, so every other row hides
    /// its marker.
    /// </summary>
    void CheckIsChoosed(GameObject go)
    {
        if(go == gameObject)
        {
            if (IsChoosed != null)
            {
                IsChoosed.SetActive(true);
            }
        }
        else if(IsChoosed != null)
        {
            IsChoosed.SetActive(false);
        }
    }

    #region 发送点击
    void _OnClickModify(GameObject go)
    {
        // BroadcastMessage reaches the parent and all its descendants, this row included;
        // DontRequireReceiver lets children without the method pass silently.
        transform.parent.BroadcastMessage("CheckIsChoosed", gameObject, SendMessageOptions.DontRequireReceiver);

        // 重命名
		PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"]).Show(UIHelper.getString(319), UIHelper.getString(320), 7, _OnSubmit);

        if(mCheckPanel != null)
        {
            mCheckPanel.ShowPageEquipInscription(CurrentPageID);
        }
    }

    void _OnSubmit()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"]).Hide();

        // The first entry of InputPanel's static InputContent holds the typed name.
        string strNewName = InputPanel.InputContent[0];

        if (_IsVaildName(CurrentPageID, strNewName))
        {
            TSingleton<InscriptionSystem>.GetInstance().ReqModifyInscriptionPageName(CurrentPageID, strNewName);
        }
        else
        {
            string strContent = UIStringHelper.GetErrorInfo((int)eErrorType.eNameFilter);

            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(strContent, MessageTipType.Default);
        }
    }

    // 修改名称合法性
    bool _IsVaildName(int pageID, string name)
    {
        // Fails only when another page already uses the name: with pages 1 "A" and 2 "B", renaming
        // page 1 to "B" fails while "A" passes. A pageID of zero or below, or an empty page list,
        // always passes.
        bool bResult = false;
        List<InscriptionPage> list = TSingleton<InscriptionSystem>.GetInstance().InscriptionPageList;
        int i = 0;
        for (; i < list.Count; i++)
        {
            if (pageID > 0 && list[i].PageID != pageID && list[i].Name == name)
            {
                bResult = false;
                break;
            }
        }
        if (i >= list.Count)
        {
            bResult = true;
        }

        return bResult;
    }
    #endregion

    void Awake()
    {
        XDataInscriptionPageItem_UI XData = GetComponent<XDataInscriptionPageItem_UI>();

        if (XData != null)
        {
            this.enabled    = XData.enabled;
            Name            = XData.Name;
            IsChoosed       = XData.IsChoosed;
        }

        _Init();
    }

    private void _Init()
    {
        _InitComponent();
    }

    private void _InitComponent()
    {
        var t               = transform;
        var btn_modify      = t.Find("Button_Modify").gameObject;
        
        if (btn_modify != null)
        {
            UIEventListener.Get(btn_modify).onClick = _OnClickModify;
        }
    }
}
