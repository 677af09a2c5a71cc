/*
 * One row in the GM command list. Awake takes its two labels from XDataGM_CMDItem, and ShowInfo
 * writes a CommandParam's cmd and result into them, skipping any label that is missing.
 */
using UnityEngine;
using selneRo.GameLogic.GM;

public class GM_CMDItem : MonoBehaviour
{
    private UILabel mCmdLb;
    private UILabel mResultLb;

    private void Awake()
    {
        XDataGM_CMDItem xData = GetComponent<XDataGM_CMDItem>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mCmdLb = xData.cmd;
            this.mResultLb = xData.result;
        }
        Init();
    }

    private void Init()
    {

    }

    public void ShowInfo(GMDefine.CommandParam param)
    {
        if (mCmdLb)
        {
            mCmdLb.text = param.cmd;
        }

        if (mResultLb)
        {
            mResultLb.text = param.result;
        }
    }
}
