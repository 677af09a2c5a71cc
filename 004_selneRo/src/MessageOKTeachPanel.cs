/*
 * Shows a confirm message with an OK button and a tick box whose choice is saved through
 * SystemSettingManager. Initialize wires the button and tick box, takes the show and hide clips
 * and hides the panel. ShowMessage resets the tick, stores the callback and shows the panel. OK
 * runs the callback, saves the setting if the box is ticked, flushes PlayerPrefs and hides with
 * the hide clip.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;
using cybeZo;
using selneRo.GameLogic.Others;

/// <summary>
/// message confirm panel
/// </summary>
public class MessageOKTeachPanel : NGUIBasePanel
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
	}

	protected override void Initialize ()
	{
		Transform T = transform.FindChild ("Animation/Content/Anchor");
		
		if (T != null)
			ObjCheckButton = T.gameObject;
		
		UIHelper.Register (GetObj ("Animation/Content/Button")).onClick = OnClickOK;
		
		UIHelper.Register (GetObj ("Animation/Content/Anchor/2")).onClick = OnCheckClick;

		ObjCheckMark = GetObj ("Animation/Content/Anchor/2/CheckButton/CheckMark");
		
		if(ObjCheckMark)
			ObjCheckMark.SetActive (false);
		
		m_animation = GetComponentInChildren<UnityEngine.Animation> ();
		
		if (m_animation != null) 
		{
			int iAnimationCount = 0;
			
			// The first state gives the show clip, and each later one overwrites the hide clip, so
			// the last state wins.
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

		base.Hide ();
	}
	
	public void ShowMessage (string msg, string prefsString, int setTimes, MessageTipType type = MessageTipType.Default)
	{
		mPrefsString = prefsString;
		
		mSetTimes = setTimes;
		
		// The inner call clears mCheck; after it, the check controls are turned on and shown
		// unticked.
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
	
	public void ShowMessage (string msg, MessageTipType type = MessageTipType.Default)
	{
		ShowMessage (msg, null, type);
	}
	
	/// <summary>
	/// Label content is not changed here. Only the tick is reset and the callback stored before
	/// showing.
	/// </summary>
	public void ShowMessage (string msg, UnityAction callBack, MessageTipType type = MessageTipType.Default)
	{
		mCheck = false;
		
		_callBack = callBack;
		Show ();
	}
	
	void OnClickOK (GameObject go)
	{
		if (_callBack != null)
			_callBack ();
		
		if (mCheck) 
		{
			// Saves under mPrefsString only when the box is ticked, going through
			// SystemSettingManager rather than writing PlayerPrefs directly.
			TSingleton<SystemSettingManager>.GetInstance().SaveSetting(mPrefsString,mSetTimes);
		}

        // PlayerPrefs are flushed on every OK click, whether or not the box is ticked.
        PlayerPrefs.Save();
		
		Hide ();
		
	}
	
	void OnCheckClick (GameObject go)
	{
		mCheck = !mCheck;
		
		if(ObjCheckMark)
			ObjCheckMark.SetActive (mCheck);
	}
	
	public override void Show ()
	{
		// Cancels a pending WaitTimeHide, so a quick re-show is not hidden when the old delay
		// ends.
		StopAllCoroutines ();
		
		if (m_showAnim != null) {
			
			m_animation.Play(m_showAnim.name);
		}
		base.Show ();
	}
	
	public override bool Hide ()
	{
		if (m_hideAnim != null)
		{
			m_animation.Play(m_hideAnim.name);
			// base.Hide runs after the clip's length, while this method returns true at once.
			StartCoroutine (WaitTimeHide (m_hideAnim.length));
			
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
