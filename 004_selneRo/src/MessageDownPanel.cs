/*
 * Offers to download another version of the game. Awake copies references from
 * XDataMessageDownPanel and registers the cancel, download and checkbox buttons. ShowText sets the
 * text, shows the panel, restores the checkbox from the saved setting and records the current
 * server time for the current map mode. Because of that time stamp, ShouldShowDownHDPanel returns
 * false for that mode until a full day has passed. Download opens NormalVersionUrl and quits the
 * app. The checkbox state is saved as a setting string.
 */
using System;
using UnityEngine;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

public class MessageDownPanel : NGUIBasePanel{
    /// <summary>
    /// 取消按钮
    /// </summary>
    private GameObject ButtonCancel;
    /// <summary>
    /// 下载按钮
    /// </summary>
    public GameObject ButtonDown;

    /// <summary>
    /// 勾选按钮
    /// </summary>
    private GameObject mCheckBtn;

    /// <summary>
    /// 选中提示小对号
    /// </summary>
    private GameObject mCheckMarkObj;

    /// <summary>
    /// 描述
    /// </summary>
    private UILabel mDescLb;

    private UILabel lbCancel;

    /// <summary>
    /// 选中标志
    /// </summary>
    private bool mIsSelected = false;

    protected override void Awake(){
        base.Awake();
        XDataMessageDownPanel xdata = GetComponent<XDataMessageDownPanel>();
        if (xdata != null){
            enabled = xdata.enabled;
            ButtonCancel = xdata.ButtonCancel;
            ButtonDown = xdata.ButtonDown;
            mCheckBtn = xdata.checkBox;
            mCheckMarkObj = xdata.checkMark;
            mDescLb = xdata.desc;
        }
        _Init();
    }

    public void ShowText(string str){
        if (mDescLb){
            mDescLb.text = str;
        }
        // Show runs before InitShow, so the checkbox and time stamp are refreshed after the panel
        // is up.
        Show();
        InitShow();
    }

    private void _Init(){
        UIHelper.Register(ButtonCancel).onClick = OnClickCancel;
        UIHelper.Register(ButtonDown).onClick = OnClickDown;
        UIHelper.Register(mCheckBtn).onClick = OnClickCheck;
    }

    void InitShow(){
        
        mIsSelected = IsCheckBox();
        if (mCheckMarkObj){
            mCheckMarkObj.SetActive(mIsSelected);
        }
        // The time stamp is written every time the panel is shown, whatever the player chooses
        // next.
        SaveDownHDSetting(CombatDataRemoteManager.GetInstance().MapMode,CombatDataRemoteManager.GetInstance().TeamMode);
    }

    private void OnClickCancel(GameObject go){
        Hide();
    }

    void OnClickDown(GameObject go){
        Application.OpenURL(ServerInfoManager.GetInstance().NormalVersionUrl);
        // The app quits right after the URL is handed off.
        Application.Quit();
    }

    void OnClickCheck(GameObject go){
        mIsSelected = !mIsSelected;
        if (mCheckMarkObj){
            mCheckMarkObj.SetActive(mIsSelected);
        }
        // Saved as the text of a bool, which IsCheckBox reads back through ToBool.
        SystemSettingManager.GetInstance().SaveSetting(SettingDefine.DownHDCheckBox, mIsSelected.ToString());
    }

    /// <summary>
    /// 今日不再提示
    /// </summary>
    public static void SaveDownHDSetting(CombatMapMode mapMode,CombatTeamMode teamMode){
        // Only these three map modes get a time stamp. Other modes store nothing.
        if (mapMode == CombatMapMode.M_3V3Map)
        {//标准
            SystemSettingManager.GetInstance().SaveSetting(SettingDefine.DownloadWarn_3v3, ServerTime.CurServerTime.ToString(),SystemSettingManager.SettingValueType.SvtStr);
        }
        else if (mapMode == CombatMapMode.E_3v3GuaJiMap)
        {//3v3pro 
            SystemSettingManager.GetInstance().SaveSetting(SettingDefine.DownloadWarn_3v3Pro, ServerTime.CurServerTime.ToString(), SystemSettingManager.SettingValueType.SvtStr);
        }
        else if (mapMode == CombatMapMode.M_5V5Map)
        {//最强王者
            SystemSettingManager.GetInstance().SaveSetting(SettingDefine.DownloadWarn_5v5, ServerTime.CurServerTime.ToString(), SystemSettingManager.SettingValueType.SvtStr);
        }
    }

    /// <summary>
    /// 超过一天才能显示，显示下载提示框的界面
    /// </summary>
    /// <returns></returns>
    public static bool ShouldShowDownHDPanel(CombatMapMode mapMode, CombatTeamMode teamMode){
        DateTime preShowTime = new DateTime();
        // For a map mode not listed below, param stays default, and the check that follows returns
        // true.
        SystemSettingParam param = new SystemSettingParam();
        if (mapMode == CombatMapMode.M_3V3Map)
        {//标准
            param = SystemSettingManager.GetInstance().GetSystemSettingParam(SettingDefine.DownloadWarn_3v3);
        }
        else if (mapMode == CombatMapMode.E_3v3GuaJiMap)
        {//3v3pro
            param = SystemSettingManager.GetInstance().GetSystemSettingParam(SettingDefine.DownloadWarn_3v3Pro);
        }
        else if (mapMode == CombatMapMode.M_5V5Map)
        {//最强王者
            param = SystemSettingManager.GetInstance().GetSystemSettingParam(SettingDefine.DownloadWarn_5v5);
        }
        // A default param means nothing was stored yet, so the prompt counts as shown for the
        // first time.
        if (param.Equals(new SystemSettingParam()))
        {//第一次显示
            return true;
        }
        // If the stored value does not parse as a date, the method falls through and returns
        // false.
        if (param.ToDateTime(ref preShowTime))
        {//判断是否超过一天
            // For example, a stamp at 10:00 read at 09:59 the next day gives about 0.999 days, so
            // false. At 10:00 it gives 1.0, so true.
            if ((ServerTime.CurServerTime - preShowTime).TotalDays >= 1)
            {
                return true;
            }
        }
        return false;
    }
    public static bool IsCheckBox(){
        SystemSettingParam param = SystemSettingManager.GetInstance().GetSystemSettingParam(SettingDefine.DownHDCheckBox);
        bool temp =false;
        // A setting that is unset or does not parse counts as unchecked.
        if (!param.Equals(new SystemSettingParam()) && param.ToBool(ref temp)){
            return temp;
        }
        return false;
    }
}
