/*
 * Shows a confirm message with an OK button and an optional tick box that records a PlayerPrefs
 * entry. Initialize finds the labels, tick controls and show and hide clips, then hides the panel;
 * each ShowMessage chooses labels by MessageTipType, stores the callback and calls Show. OK runs
 * the callback and saves the tick choice, then Hide plays the hide clip and hides the panel when
 * the clip ends. Show and Hide register and reset back-key handling with ThirdPtfMgr, and Update
 * treats Escape as OK while that handling applies.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;

/// <summary>
/// message confirm panel
/// </summary>
public class MessageOKPanel : NGUIBasePanel
{
	string mPrefsString = string.Empty;
	UnityAction _callBack = null;
	UnityEngine.Animation m_animation;
	AnimationClip m_showAnim;
	AnimationClip m_hideAnim;

	bool mCheck = false;
	int mSetTimes = 0;

	UILabel lb1;
	UILabel lb2;
	UILabel lb3;

	GameObject ObjCheckButton;
	GameObject ObjCheckMark;

	protected override void Awake ()
	{
		base.Awake ();

	}

	void Start ()
	{
		
	}

	void Update ()
	{
	    // Escape counts as OK only while ThirdPtfMgr reports back-key support for this instance
	    // id, which Show registers and Hide resets.
	    if(ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
	    {
	        OnClickOK(null);
	    }
	}

	protected override void Initialize ()
	{
		
		lb1 = GetWidget<UILabel> ("Animation/Content/Label");
		lb2 = GetWidget<UILabel> ("Animation/Content/Label2");
		lb3 = GetWidget<UILabel> ("Animation/Content/Label3");

		Transform T = transform.FindChild ("Animation/Content/Anchor");
		if (T != null)
			ObjCheckButton = T.gameObject;

		UIHelper.Register (GetObj ("Animation/Content/Button")).onClick = OnClickOK;
	
		GameObject obj = GetObj ("Animation/Content/Anchor/2");

        if (obj)
		    UIHelper.Register (obj).onClick = OnCheckClick;

		ObjCheckMark = GetObj ("Animation/Content/Anchor/2/CheckButton/CheckMark");

		if(ObjCheckMark)
			ObjCheckMark.SetActive (false);

		m_animation = GetComponentInChildren<UnityEngine.Animation> ();
		
		if (m_animation != null) 
		{
			int iAnimationCount = 0;
			
			// The first animation state becomes the show clip, and each later one overwrites the
			// hide clip. With three clips, the third hides the panel and the second is not used.
			foreach (AnimationState state in m_animation) 
			{
				if (iAnimationCount == 0) 
				{
					m_showAnim = state.clip;
				} 
				else 
				{
					m_hideAnim = state.clip;	
				}
				iAnimationCount++;
			}
		}

		// Hides through the base class directly, without playing the hide animation.
		base.Hide ();
	}

	public void ShowMessage (string msg, string prefsString, int setTimes, MessageTipType type = MessageTipType.Default)
	{
		mPrefsString = prefsString;

		mSetTimes = setTimes;

		// The inner call hides the check button and clears mCheck, so the check controls must be
		// turned on after it.
		ShowMessage (msg, null, type);

		if (ObjCheckButton)
			ObjCheckButton.SetActive (true);
		if (ObjCheckMark)
			ObjCheckMark.SetActive (false);
	}

	public void ShowMessage (string msg, string prefsString, int setTimes, UnityAction callBack, MessageTipType type = MessageTipType.Default)
	{
		mPrefsString = prefsString;

		mSetTimes = setTimes;

		ShowMessage (msg, callBack, type);

		if (ObjCheckButton)
			ObjCheckButton.SetActive (true);
		if (ObjCheckMark)
			ObjCheckMark.SetActive (false);
	}

    public void ShowMessage(string msg, MessageTipType type = MessageTipType.Default)
    {
        ShowMessage(msg, null, type);
    }

    public void ShowMessage(string msg, UnityAction callBack, MessageTipType type = MessageTipType.Default)
	{
		mCheck = false;

		if(ObjCheckButton)
			ObjCheckButton.SetActive (false);

		// Default writes the same text to Label and Label2, Long uses Label3 alone, and Nothing
		// hides all three. Any other type leaves the labels as they were.
		if (type == MessageTipType.Default) 
		{
			NGUITools.SetActive (lb1.cachedGameObject, true);
			NGUITools.SetActive (lb2.cachedGameObject, true);
			NGUITools.SetActive (lb3.cachedGameObject, false);

			UILabelContent.ParseContent (lb1, msg);
			UILabelContent.ParseContent (lb2, msg);
		} 
		else if (type == MessageTipType.Long) 
		{
			NGUITools.SetActive (lb1.cachedGameObject, false);
			NGUITools.SetActive (lb2.cachedGameObject, false);
			NGUITools.SetActive (lb3.cachedGameObject, true);

			UILabelContent.ParseContent (lb3, msg);
		}
        else if (type == MessageTipType.Nothing)
        {
            NGUITools.SetActive (lb1.cachedGameObject, false);
			NGUITools.SetActive (lb2.cachedGameObject, false);
			NGUITools.SetActive (lb3.cachedGameObject, false);
        }
		_callBack = callBack;
		Show ();
	}

    void OnClickOK(GameObject go)
	{
		// The callback runs before the panel hides and before the tick choice is saved.
		if (_callBack != null)
			_callBack ();

		if (mCheck) 
		{
			// Stores mSetTimes under mPrefsString only when the box is ticked. PlayerPrefs.Save is
			// not called here.
			PlayerPrefs.SetInt(mPrefsString,mSetTimes);
		}
		
		Hide ();

	}

	void OnCheckClick(GameObject go)
	{
		mCheck = !mCheck;

        if (ObjCheckMark)
			ObjCheckMark.SetActive (mCheck);
	}

	public override void Show ()
	{
	    // The layer changes only in the LOGIN state; in other states the panel keeps its current
	    // layer.
	    if (GameStateManager.GetInstance().CurrentState == GameState.LOGIN)
	    {
            UIHelper.SetGameObjLayer(gameObject, LayerMask.NameToLayer("TopUI"));
        }
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

		// Cancels a pending WaitTimeHide, so showing right after a hide is not undone when the old
		// delay ends.
		StopAllCoroutines ();

		if (m_showAnim != null) {
			
			m_animation.Play(m_showAnim.name);
		}
		base.Show ();
	}
	
	public override bool Hide ()
	{
		ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

        if (m_hideAnim != null)
		{
			m_animation.Play(m_hideAnim.name);
			StartCoroutine (WaitTimeHide (m_hideAnim.length));
			
			// Returns true at once, while the panel stays visible until the clip ends.
			return true;

		} 
		else 
		{
			return base.Hide();
		}
	}
	
	IEnumerator WaitTimeHide (float time)
	{
		yield return new WaitForSeconds (time);
		
		base.Hide ();
	}
}
