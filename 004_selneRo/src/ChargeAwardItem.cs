/*
 * Drives one reward entry on the charge award page: it reads its widgets from an exported data
 * component, fills its amount and talent stone labels from a ChargeAwardData, and switches between
 * an open and a closed look by state. A page sets the ID and text through UpdateItemInfo and later
 * sets the state through UpdateItemState. The click handler depends on both, since it sends
 * ChargeAwardID or, in the CannotGet state, opens the charge panel instead.
 */
using UnityEngine;
using selneRo.DataManager.RewardData;
using System.Collections.Generic;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.DataManager;
using selneRo.Project.UIScript;
using cybeZo;

public class ChargeAwardItem : MonoBehaviour
{
    public int ChargeAwardID { get; private set; }

    private bool bInit = false;
    // Charge num value
    private UILabel ChargeNum = null;
    // talent stone num
    private UILabel TalentStoneNum = null;
    // Award icon
    private UITexture TexIcon = null;

    private UILabel lbOpen = null;

    //关闭打开显示
    private GameObject objOpen = null;
    private GameObject objClose = null;

    // Charge item state: CanGet, CannotGet, Got
    public ChargeAwardItemState CurrentItemState { get; private set; }

    void Awake()
    {
        // 读取导出的数据
        XDataChargeAwardItem datapage = this.GetComponent<XDataChargeAwardItem>();
        // Widget references come only from the exported component; without it ChargeNum,
        // TalentStoneNum and TexIcon stay null, and the label updates below are skipped.
        if (datapage != null)
        {
            this.enabled = datapage.enabled;
            this.ChargeNum = datapage.ChargeNum;
            this.TalentStoneNum = datapage.TalentStoneNum;
            this.TexIcon = datapage.TexIcon;
        }

        _Init();
    }

    private void _Init()
    {
        _InitComponent();
        bInit = true;
    }


    private void _InitComponent()
    {
        Transform tfrmCur = transform;

        objOpen = tfrmCur.Find("Open").gameObject;

        // Only the Open object gets the click handler, so once Got hides it and shows Close,
        // clicks no longer reach _OnClickGet.
        if (objOpen)
            UIEventListener.Get(objOpen).onClick = _OnClickGet;

        objClose = tfrmCur.Find("Close").gameObject;

        lbOpen = tfrmCur.Find("Open/Label").GetComponent<UILabel>();
    }

    // Update charge item info
    public void UpdateItemInfo(ChargeAwardData data)
    {
        if (data == null)
            return;

        // The ID is stored even when the labels are missing, because the page matches items by it
        // when it sets their state.
        ChargeAwardID = data.ID;

        if (ChargeNum)
            ChargeNum.text = data.Amount.ToString();

        if (TalentStoneNum)
            TalentStoneNum.text = string.Format("{0}", _GetTalentStoneCount(data.AwardItem));
    }

    // Update charge item state
    public void UpdateItemState(ChargeAwardItemState state)
    {
        CurrentItemState = state;
        // CanGet and CannotGet show the same Open object and differ only in its label text; any
        // other state value only records CurrentItemState.
        if (state == ChargeAwardItemState.CanGet)
        {
            NGUITools.SetActive(objOpen, true);
            NGUITools.SetActive(objClose, false);

            if (lbOpen)
            {
                lbOpen.text = UIHelper.getString(65);
            }
        }
        else if (state == ChargeAwardItemState.CannotGet)
        {
            NGUITools.SetActive(objOpen, true);
            NGUITools.SetActive(objClose, false);

            if (lbOpen)
            {
                lbOpen.text = UIHelper.getString(69);
            }
        }
        else if (state == ChargeAwardItemState.Got)
        {
            NGUITools.SetActive(objOpen, false);
            NGUITools.SetActive(objClose, true);
        }
    }

    // Get talent stone count
    private int _GetTalentStoneCount(Dictionary<int, int> awardDic)
    {
        // Returns the count of the first award key whose prop data is a talent stone, in
        // dictionary enumeration order; e.g. {5:10, 9:3} with only 9 a talent stone gives 3. Null
        // input or no match gives 0.
        if (awardDic != null)
        {
            foreach (var key in awardDic.Keys)
            {
                // Get item info
                var data = TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(key);
                if (data != null && data.ClassType == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.TalentStone)
                {
                    return awardDic[key];
                }
            }
        }

        return 0;
    }

    private void _OnClickGet(GameObject go)
    {
        Debug.Log("Get Charge Award");

        // Below the charge requirement the button opens the charge panel rather than requesting
        // the award.
        if (CurrentItemState == ChargeAwardItemState.CannotGet)
        {
            // 弹出充值窗口
            PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["ChargePanel"], true).Show();
            return;
        }
        // Send get charge award msg
        TSingleton<PackageSystem>.GetInstance().chargeMgr.RequestGetChargeAward(ChargeAwardID);
    }

}
