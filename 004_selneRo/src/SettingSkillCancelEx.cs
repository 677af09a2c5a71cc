/*
 * Handles a two-way choice between normal and advanced skill cancel, each shown by a check mark's
 * alpha, plus a tutorial panel. Clicking either option updates BAdvanceCancel and its marks
 * through UpdateSkillCancelEx, then opens the panel on the matching Teach1 or Teach2 page.
 * Clicking the panel's Bg plays "TeachBackAnim", and a coroutine hides the panel once that clip's
 * length has passed. Awake copies the objects from the XData component and then looks up the
 * children the handlers use.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using System.Collections;

public class SettingSkillCancelEx : MonoBehaviour 
{


    private const float HideMarkAlpha = 3.921569E-03f;
	
	private 	GameObject  NormalCancel;
	private 	GameObject 	AdvanceCancel;
    private GameObject AnimationGo;
    private GameObject TeachGo1;
    private GameObject TeachGo2;
    private UIWidget wgtNormalCancel;
    private UIWidget wgtAdvanceCancel;
    /// <summary>
    /// True means advanced cancel. It starts false, so UpdateSkillCancelEx(false) before any true
    /// call leaves the marks untouched.
    /// </summary>
    public bool BAdvanceCancel;


#region 初始化以及销毁

		void Awake()
		{
            XDataSettingSkillCancelEx data = GetComponent<XDataSettingSkillCancelEx>();
            if (data != null)
            {
                enabled = data.enabled;
                NormalCancel = data.NormalCancel;
                AdvanceCancel = data.AdvanceCancel;
                AnimationGo = data.AnimationGo;
            }
			_Init();
		}

	private void _Init()
	{
		_InitComponent();
	}


	/// <summary>初始化UI控件.</summary>

	private void _InitComponent()
	{
		if (NormalCancel != null)
		{
			UIEventListener.Get(NormalCancel).onClick = _OnClickNormalCancel;
            wgtNormalCancel = NormalCancel.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
			
		}

		if (AdvanceCancel != null)
		{
			UIEventListener.Get(AdvanceCancel).onClick = _OnClickAdvanceCancel;
            wgtAdvanceCancel = AdvanceCancel.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
		}

        if (AnimationGo != null)
        {
            TeachGo1 = AnimationGo.transform.Find("Content/Teach1").gameObject;
            TeachGo2 = AnimationGo.transform.Find("Content/Teach2").gameObject;
            UIEventListener.Get(AnimationGo.transform.Find("Bg").gameObject).onClick = _OnClickCloseAnim;
        }
	}

#endregion 初始化以及销毁

    

#region 事件回调

	private void _OnClickNormalCancel(GameObject go)
	{
        UpdateSkillCancelEx(false);
        // Stops any DelayHide started by an earlier close, which would otherwise deactivate the
        // panel that was just opened. The handler uses AnimationGo, TeachGo1 and TeachGo2 without
        // checks, so AnimationGo must be set for clicks to work.
        this.StopAllCoroutines();
        AnimationGo.SetActive(true);
        TeachGo1.SetActive(true);
        TeachGo2.SetActive(false);
	}

	private void _OnClickAdvanceCancel(GameObject go)
	{
		UpdateSkillCancelEx(true);
        this.StopAllCoroutines();
        AnimationGo.SetActive(true);
        TeachGo1.SetActive(false);
        TeachGo2.SetActive(true);
	}

    private void _OnClickCloseAnim(GameObject go)
    {
        // The hide delay equals the clip's length, so a 0.5 s clip keeps the panel active for 0.5
        // s while the back animation plays.
        AnimationGo.animation.Play("TeachBackAnim");
        float t = AnimationGo.animation["TeachBackAnim"].length;
        StartCoroutine(DelayHide(t));
    }

    IEnumerator  DelayHide(float t)
    {
        yield return new WaitForSeconds(t);
        AnimationGo.SetActive(false);
    }


#endregion 事件回调

    public void UpdateSkillCancelEx(bool b)
    {
        if (BAdvanceCancel != b)
        {
            BAdvanceCancel = b;
            _SetNormalCancel(b);
        }
    }

    /// <summary>
    /// 点击按钮进行状态更新
    /// </summary>
    private void _SetNormalCancel(bool b)
    {
        // False shows the normal mark and hides the advanced one; true does the reverse. Each
        // alpha is written only when it is on the wrong side of HideMarkAlpha.
        if (b == false)
        {
            if (wgtNormalCancel.alpha <= HideMarkAlpha)
            {
                wgtNormalCancel.alpha = 1f;
            }
            if (wgtAdvanceCancel.alpha > HideMarkAlpha)
            {
                wgtAdvanceCancel.alpha = HideMarkAlpha;
            }

        }
        else
        {
            if (wgtNormalCancel.alpha > HideMarkAlpha)
            {
                wgtNormalCancel.alpha = HideMarkAlpha;
            }
            if (wgtAdvanceCancel.alpha <= HideMarkAlpha)
            {
                wgtAdvanceCancel.alpha = 1f;
            }
        }
    }

}
