/*
 * Asks the player to accept an agreement, chosen by PanelType, before an action continues. The
 * static OnCheck is the entry point: if the player's flag for that agreement is already set it
 * runs the callback at once, otherwise it fetches this panel through UIManager and calls Show.
 * Show registers back-key handling, unticks the toggle, stores the type and callback, plays the
 * in-animation and fills the text. OK acts only when the toggle is ticked: it sends the updated
 * sign bits, runs the callback and hides. Cancel and Escape only hide. Hide plays the
 * out-animation and calls the base Hide when it ends.
 */
using UnityEngine;
using System.Collections;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.UILogic;

public class MessageDisclaimerPanel : NGUIBasePanel
{
    /// <summary>
    /// 显示的数据
    /// </summary>
    public struct DataStruct
    {
        public string content;

        public string toggleDesc;
    }

    // 关联了玩家的哪类协议，就把协议号加到里面去用| 。
    public enum PanelType
    {
        /// <summary>
        /// These values are distinct bits that OnClickOK ORs into RelierSign.
        /// </summary>
        Presell = 1,
        Cloud = 2,
    }

    public GameObject OkButton;
    public GameObject OkButton2;
    public GameObject CancelButton;
    private UILabel mContentLb;
    private UIToggle mToggle;
    private PanelType currentType;
    private UnityEngine.Events.UnityAction mOkCallback;
    private Animation manimation;
    // 页面进出动画动画
    private string showAnimation = "StatementInAnim";
    private string hideAnimation = "StatementOutAnim";

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataMessageDisclaimerPanel xData = GetComponent<XDataMessageDisclaimerPanel>();
        if (xData != null)
        {
            mContentLb = xData.content;
            mToggle = xData.toggle;
            OkButton = xData.OkButton;
            OkButton2 = xData.OkButton2;
            CancelButton = xData.CancelButton;
            // The validator runs whenever the toggle changes and swaps which OK button is visible.
            // Returning true lets the change go through.
            mToggle.validator = changeToggle;
            // The Animation is fetched only when XData exists, while Show and Hide both use it.
            manimation = transform.GetComponent<Animation>();
        }
    }
    // 判断toggle变化,控制button显示名
    private bool changeToggle(bool statue)
    {
        // When unticked, OkButton2 shows instead. Only OkButton is wired to OnClickOK in
        // InitComponent.
        OkButton2.SetActive(!statue);
        OkButton.SetActive(statue);
        return true;
    }

    private void InitComponent()
    {
        Transform Tr_ContentPanel = transform;

        if (OkButton)
        {
            UIEventListener.Get(OkButton).onClick = OnClickOK;
        }

        
        if (CancelButton)
        {
            UIEventListener.Get(CancelButton).onClick = OnClickReturn;
        }
    }
    /// <summary>
    /// 检测是否需要显示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="okCallback"></param>
    public static void OnCheck(PanelType type, UnityEngine.Events.UnityAction okCallback)
    {
        //1.判定是否需要协议并已经勾选
        if (!NeedShow(type))
        {
            if (okCallback != null)
            {
                // When no dialog is needed, the callback runs at once, inside OnCheck.
                okCallback();
            }
            return;
        }


        //显示界面
        UIManager.Instance.GetPanel<MessageDisclaimerPanel>(UIPrefabManager.UIDefine["MessageDisclaimerPanel"], true).Show(type, okCallback);
    }
    /// <summary>
    /// 判断是否已经勾选此协议
    /// </summary>
    /// <param name="type">Presell 准备购买 Cloud 云端获取</param>
    public static bool NeedShow(PanelType type)
    {
        //判断是否勾选了准备购买
        if (type == PanelType.Presell)
        {
            return !UserData.GetInstance().IsPrepareBuy;
        }//判断是否勾选了云端获取
        else
        {
            // Any type other than Presell is checked against the cloud-store flag.
            return !UserData.GetInstance().IsSignCouldStore;
        }
    }
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="okCallback"></param>
    public void Show(PanelType type, UnityEngine.Events.UnityAction okCallback)
    {
        base.Show();

        // Registers this panel for back-key handling. Hide removes it again with
        // ResetKeyCheckOnly.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        currentType = type;
        if (mToggle)
        {
            mToggle.value = false;
        }
        // The callback is kept until OK is pressed. Cancel never runs it.
        mOkCallback = okCallback;

        manimation.Play(showAnimation);
        ShowInfo(GetDataStruct(type));
    }

    void Update()
    {
        // Escape counts as cancel only while this panel is registered for the back key.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }

    public void Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        StartCoroutine(delayHide(hideAnimation));

    }

    IEnumerator delayHide(string animation)
    {
        // The clip length is read first so the panel waits exactly that long before the base Hide
        // removes it.
        float time = manimation[animation].length;
        manimation.Play(animation);
        yield return new WaitForSeconds(time);
        base.Hide();
    }



    private DataStruct GetDataStruct(PanelType type)
    {
        // Starts from default values, so an unmatched type leaves content null. toggleDesc is
        // never filled.
        DataStruct result = default(DataStruct);
        if (type == PanelType.Cloud)
        {
            result.content = UIStringHelper.GetUIStringInfo(3519);
        }
        else if (type == PanelType.Presell)
        {
            result.content = UIStringHelper.GetUIStringInfo(3518);
        }
        return result;
    }
    /// <summary>
    /// 显示信息
    /// </summary>
    /// <param name="ds"></param>
    private void ShowInfo(DataStruct ds)
    {
        if (mContentLb)
        {
            mContentLb.text = ds.content;
        }
    }

    private void OnClickOK(GameObject go)
    {
        // A click while the toggle is unticked does nothing.
        if (mToggle != null && mToggle.value)
        {
            // The new bit is ORed onto the existing signs. For example, a RelierSign of 1
            // (Presell) with currentType Cloud (2) sends 3.
            int data = UserData.GetInstance().RelierSign | (int)currentType;
            UserData.GetInstance().SendAgreeRelief(data);
            if (mOkCallback != null)
            {
                mOkCallback();
            }
            Hide();
        }
    }

    private void OnClickReturn(GameObject go)
    {
        Hide();
    }
}
