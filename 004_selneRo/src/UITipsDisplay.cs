/*
 * Shows a long message box with a help text when the assigned button is clicked. The text is
 * chosen by the component's UITipsTypeDefine value. The button and type come from
 * XDataUITipsDisplay in Awake. Without that component the button stays null, so no click listener
 * is bound.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class UITipsDisplay : MonoBehaviour
{
    GameObject mButton;
    UITipsTypeDefine mType;

    #region UnityEvent
    void Awake()
    {
        XDataUITipsDisplay xData = this.GetComponent<XDataUITipsDisplay>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mButton = xData.button;
            this.mType = xData.type;
        }

        Init();
    }
    #endregion

    #region Init
    void Init()
    {
        InitListener();
    }

    void InitListener()
    {
        if (mButton)
        {
            UIEventListener.Get(mButton).onClick = this.OnClickTips;
        }
    }
    #endregion

    #region OnClick_Center
    /// <summary>
    /// The text is resolved at click time, so it follows the current language strings.
    /// </summary>
    void OnClickTips(GameObject go)
    {
        string content = GetTipsContent(mType);

        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(content, MessageTipType.Long);
    }

    /// <summary>
    /// Maps each listed tips type to a UI string ID. Gem_AttrAdd uses the literal ID 3456, and any
    /// type not listed leaves the ID at 0 before the string lookup.
    /// </summary>
    public static string GetTipsContent(UITipsTypeDefine type)
    {
        int id = 0;

        if (type == UITipsTypeDefine.RankRefreshTime)
        {
            id = LANGUAGE_ID.TEXT_ID3013;
        }
        else if (type == UITipsTypeDefine.TacticsDesc)
        {
            id = LANGUAGE_ID.TEXT_ID3264;
        }
        else if (type == UITipsTypeDefine.MyCorpsCDTime)
        {
            id = LANGUAGE_ID.TEXT_ID3266;
        }
        else if (type == UITipsTypeDefine.OB_WarTime)
        {
            id = LANGUAGE_ID.TEXT_ID3267;
        }
        else if (type == UITipsTypeDefine.OB_EnterTime)
        {
            id = LANGUAGE_ID.TEXT_ID3268;
        }
        else if (type == UITipsTypeDefine.OB_ForBidenWord)
        {
            id = LANGUAGE_ID.TEXT_ID3321;
        }
        else if (type == UITipsTypeDefine.Gem_AttrAdd)
        {
            id = 3456;
        }

        return UIStringHelper.GetUIStringInfo(id);
    }
    #endregion


}
