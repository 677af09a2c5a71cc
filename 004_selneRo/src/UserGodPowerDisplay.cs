/*
 * Wires an optional child named "TabBtn" so that clicking it opens the shared MessageOKPanel with
 * a help string. Awake runs Init, and Init runs InitComponent.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class UserGodPowerDisplay : MonoBehaviour
{
    
	// Use this for initialization
	void Awake () {
        Init();
	}

   
    #region|初始化|

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        Transform tabTrans = transform.Find("TabBtn");
        // If the child is missing, nothing is wired and the component does nothing.
        if (tabTrans)
        {
            UIEventListener.Get(tabTrans.gameObject).onClick = OnClickTips;
        }
    }
    #endregion


    #region|帮助界面|
        void OnClickTips(GameObject go)
        {
            // The help text is looked up by numeric id and shown in the long message style.
            string strHelp = UIStringHelper.GetUIStringInfo(3107);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strHelp, MessageTipType.Long);
        }
    #endregion
}
