using UnityEngine;
using System.Collections;
using selneRo.Project.Helper;
using cybeZo;

#if UNITY_EDITOR
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#endif
public class BattleTeachMissionPanel : NGUIBasePanel
{
    private UILabel lbTitle;
    private UILabel lbTips;
    private UITexture txtIcon;
    private Animation mAnima;
    private UIRoot battleNGUISize;
    private string animaStr = "AchievementOutAnim";
    private string animaInStr = "AchievementInAnim";
    private float scale = 1f;
    private void Awake()
    {
        XDataBattleTeachMissionPanel panel = GetComponent<XDataBattleTeachMissionPanel>();
        if (panel != null)
        {
            lbTips = panel.lbTips;
            lbTitle = panel.lbTitle;
            txtIcon = panel.txtIcon;
            mAnima = panel.mAnima;

        }

        {
            var findObj = GameObject.Find("UI Root (2D)");
            if (findObj)
            {
                battleNGUISize = findObj.GetComponent<UIRoot>();
            }
        }

        if (battleNGUISize.manualHeight == NGUISize.Instance.PadFixedHeight)
        {
            scale = NGUISize.Instance.PadFixedHeight / (NGUISize.Instance.PhoneFixedHeight * 1.0f);
        }
    }


    public void Show(string tipsContent, string titleContent, float delayTime,string txtName="")
    {
        Show();
        transform.localScale = Vector3.one * scale;
        UIHelper.PlayAnimationForward(mAnima, animaInStr);
        if (lbTips)
        {
            lbTips.text = tipsContent;
        }
        if (lbTitle)
        {
            lbTitle.text = titleContent;
        }
        Texture2D tempTexture = (Texture2D)cybeZo.FS.Load("res/Image/TeachMission/" + txtName, typeof(Texture2D));
        if (tempTexture != null && txtIcon!=null)
        {
            txtIcon.mainTexture = tempTexture;
        }

        StopCoroutine("DelayHide");
        StartCoroutine("DelayHide", delayTime);

    }
    public override bool Hide()
    {
        return base.Hide();
    }

    IEnumerator DelayHide(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        UIHelper.PlayAnimationForward(mAnima, animaStr);
         yield return new WaitForSeconds(mAnima[animaStr].length);
        Hide();
    }
}
