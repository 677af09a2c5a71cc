/*
 * Displays one teaching tip in either a top or a bottom container, and can hide itself after a
 * delay. References come from a XDataBattleTeachTipsPanel component in Awake.
 */
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.BattleTeachSystem;

public class BattleTeachTipsPanel : NGUIBasePanel
{
    public GameObject objTips;
    public UILabel lbTips;

    public GameObject objBottomTips;
    public UILabel lbBottomTips;

    void Awake()
    {
        XDataBattleTeachTipsPanel mDataComp = GetComponent<XDataBattleTeachTipsPanel>();
        if (mDataComp != null)
        {
            objTips = mDataComp.objTips;
            lbTips = mDataComp.lbTips;

            objBottomTips = mDataComp.objBottomTips;
            lbBottomTips = mDataComp.lbBottomTips;
        }
    }

    public void Show(string content, float hideTime = 0.0f, bool bBottom = false)
    {
        base.Show();
        // Cancels a hide scheduled by an earlier Show. After Show("a", 2) followed one second
        // later by Show("b"), the first timer no longer hides "b". Both calls use the string form,
        // which stopping by name requires.
        StopCoroutine("DelayHide");
        if (bBottom)
        {
            if (objTips)
            {
                objTips.SetActive(false);
            }

            if (objBottomTips)
            {
                objBottomTips.SetActive(true);
            }

            if (lbBottomTips)
            {
                lbBottomTips.text = content;
            }
        }
        else
        {
            if (objTips)
            {
                objTips.SetActive(true);
            }

            if (objBottomTips)
            {
                objBottomTips.SetActive(false);
            }

            if (lbTips)
            {
                lbTips.text = content;
            }
        }

        // A hideTime of zero or less keeps the tip up until Hide is called.
        if( hideTime > 0.0f )
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayHide", hideTime);
            }
        }
    }

    public override bool Hide()
    {
        // Only the top label is cleared; the bottom label keeps its text.
        if (lbTips)
        {
            lbTips.text = string.Empty;
        }

        return base.Hide();
    }

    IEnumerator DelayHide(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Hide();
    }
}
