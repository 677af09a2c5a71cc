/*
 * Loading panel that gets its two labels from an XDataCleanLoadingPanel companion before the base
 * setup. Show resets the percent to 0%, and SetPercent shows progress capped at 100.
 */
using UnityEngine;

public class CleanLoadingPanel : NGUIBasePanel
{
    //实际项目变量＋＋
    UILabel labelPercent;
    UILabel labelInfo;

    protected override void Awake()
    {
        XDataCleanLoadingPanel xData = GetComponent<XDataCleanLoadingPanel>();
        if (xData != null)
        {
            labelPercent = xData.labelPercent;
            labelInfo = xData.labelInfo;
        }
        base.Awake();
    }
    public override void Show()
    {
        base.Show();
        labelPercent.text = "0%";
        labelInfo.text = UIHelper.getString(3353);
    }
    public void SetPercent(int dwPercent)
    {
        // For example, 130 is shown as "100%", while negative values pass through unchanged.
        labelPercent.text = string.Format("{0}%", Mathf.Min(dwPercent,100));
    }
}
