/*
 * Shows a battle-teaching welcome message with a title and body, then after a delay reveals either
 * a button or a catch-all click target. A click on either runs the stored callback, hides the
 * panel and marks the Welcome step finished on the tips manager that matches the current
 * battle-teach type. Awake wires both click targets once, and Show sets the callback and starts
 * the delay.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.GameLogic.BattleTeachSystem;

public class BattleTeachWelcomePanel : NGUIBasePanel {

	private GameObject objButton;
	private GameObject objAnyClickButton;
	private UILabel lbTitle;
	private UILabel lbContent;

	private UnityEngine.Events.UnityAction _callBack;

	//startWindow
	void Awake()
	{
		// References come from the XData component; without it every field stays null and each
		// later use is skipped by its null check.
		XDataBattleTeachWelcomePanel xData = GetComponent<XDataBattleTeachWelcomePanel>();
		if (xData != null)
		{
			objButton = xData.objButton;
			objAnyClickButton = xData.objAnyClickButton;
			lbTitle = xData.lbTitle;
			lbContent = xData.lbContent;
		}
		Init();
	}

	//initialize
	void Init()
	{
		if (objButton)
		{
			UIEventListener.Get(objButton).onClick = AnyClick;
		}

		if (objAnyClickButton)
		{
			UIEventListener.Get(objAnyClickButton).onClick = AnyClick;
		}
	}

	void AnyClick(GameObject go)
	{
		// The callback runs before Hide, and the step is finished after it; teach types other than
		// the three listed finish nothing.
		if(_callBack != null)
		{
			_callBack();
		}

		Hide();
		switch(TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value)
		{			
			case BattleTeachSys.BattleTeachType.OldPlayer:
				BattleTeachBaseTipsManager.Instance.FinishStep(BattleTeachBaseOp.TeachStep.Welcome);
				break;
			case BattleTeachSys.BattleTeachType.Normal:
				if(BattleTeachNormalTipsManager.Instance != null)
				{
					BattleTeachNormalTipsManager.Instance.FinishStep(BattleTeachNormalOp.TeachStep.Welcome);
				}
				break;
			case BattleTeachSys.BattleTeachType.Advance:
				if(BattleTeachAdvanceTipsManager.Instance != null)
				{
					BattleTeachAdvanceTipsManager.Instance.FinishStep(BattleTeachAdvanceOp.TeachStep.Welcome);
				}
				break;
		}
	}

	public void Show(string titleStr,string contentStr, float hideTime, bool bShowButton = false, UnityEngine.Events.UnityAction mCallBack = null)
	{
		base.Show();
		if (objButton)
		{
			objButton.SetActive(false);
		}

		if (objAnyClickButton)
		{
			objAnyClickButton.SetActive(false);
		}

		StartCoroutine(DelayShowButton(hideTime, bShowButton));

		// An empty string leaves the label's previous text in place.
		if (lbContent && contentStr != string.Empty)
		{
			lbContent.text = contentStr;
		}

		if (lbTitle && titleStr != string.Empty)
		{
			lbTitle.text = titleStr;
		}
				
		// Each Show replaces the callback, so passing none clears one left by an earlier Show.
		_callBack = mCallBack;
		Debug.Log("WelcomeTips..Show..." + Time.time );
	}

	public override bool Hide()
	{
		return base.Hide();
	}

	IEnumerator DelayShowButton(float delayTime, bool bShowButton)
	{
		yield return new WaitForSeconds(delayTime);
		// After the wait, exactly one target is active, where present: objButton when bShowButton
		// is true, otherwise objAnyClickButton.
		if (objButton)
		{
			objButton.SetActive(bShowButton);
		}

		if (objAnyClickButton)
		{
			objAnyClickButton.SetActive(!bShowButton);
		}
	}
}
