/*
 * A four-page guide panel, with pages 0 to 3. The arrows and horizontal swipes step between pages
 * by playing transition clips forward, or in reverse from their end. Show resets to page 0, stores
 * the prefs key and the OK callback, and registers back-key handling, which Hide resets. OK runs
 * the callback, saves the key as 1 if the check box is ticked, and hides the panel.
 */
using selneRo.GameLogic.Others;
using cybeZo;
using UnityEngine.Events;
using UnityEngine;

public class PlayMethodPanel : NGUIBasePanel
{
	private UnityAction _callBack;

	private Animation m_animation;

	private AnimationClip m_showAnim;

	private AnimationClip m_hideAnim;

	private bool mCheck;

	/// <summary>
	/// Current guide page, kept within 0..3 by the clamps at the end of each arrow handler.
	/// </summary>
	private int page;

	/// <summary>
	/// Touch position when a drag starts, compared against the position at drag end.
	/// </summary>
	private Vector2 pos;

	private UILabel lb1;

	private UILabel lb2;

	private UILabel lb3;

    private GameObject ObjCheckButton;
    private GameObject ObjCheckMark;

	/// <summary>
	/// Settings key that OK saves with value 1 when the check box is ticked.
	/// </summary>
	private string mPrefsString = string.Empty;

	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
	}

	private void Update()
	{
        // Escape acts as return only while ThirdPtfMgr reports back-key support for this instance.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) &&  Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickReturn(null);
        }
	}

    protected override void Initialize()
	{
        Transform t = transform.FindChild("Animation/Content/Anchor");
        if (t != null)
        {
            ObjCheckButton = t.gameObject;
        }

        UIHelper.Register(GetObj("Mid/LeftButton")).onClick = OnLeftClickOK;
        UIHelper.Register(GetObj("Mid/RightButton")).onClick = OnRightClickOK;
		UIHelper.Register(GetObj("Mid/Bottom/Button")).onClick = OnClickOK;
		UIHelper.Register(GetObj("Bg")).onDragStart = onDragStart;
		UIHelper.Register(GetObj("Bg")).onDragEnd = onDragEnd;
        UIHelper.Register(GetObj("Mid/Bottom/Select")).onClick = OnCheckClick;
        ObjCheckMark = GetObj("Mid/Bottom/Select/CheckButton/CheckMark");
        if (ObjCheckMark)
        {
            ObjCheckMark.SetActive(false);
        }
		UIHelper.Register(GetObj("TopRight/Button_Return")).onClick = OnClickReturn;
		m_animation = GetComponentInChildren<Animation>();
		// Calls the base Hide directly, so the panel starts hidden without the back-key reset in
		// the override.
		base.Hide();
	}

	public void Show(string prefsString, UnityAction okCallBack)
	{
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

		// Show always restarts at page 0, so the left arrow is hidden, the right arrow shown and the
		// guide clips rewound here; the page 3 check can never match at this point.
		page = 0;
		_callBack = okCallBack;
		mPrefsString = prefsString;
		if (page == 0)
		{
			GetObj("Mid/LeftButton").SetActive(false);
			GetObj("Mid/RightButton").SetActive(true);
			m_animation.Stop();
			// Each clip is rewound, sampled at full weight and disabled; Guide_1To2 is sampled
			// last, so its start pose wins on any property the clips share.
			foreach (string clip in new string[] { "Guide_3To4", "Guide_2To3", "Guide_1To2" })
			{
				m_animation[clip].time = 0f;
				m_animation[clip].enabled = true;
				m_animation[clip].weight = 1f;
				m_animation.Sample();
				m_animation[clip].enabled = false;
			}
		}
		if (page == 3)
		{
			GetObj("Mid/RightButton").SetActive(false);
		}
		base.Show();
	}

	private void OnClickReturn(GameObject go)
	{
		Hide();
	}

	public override bool Hide()
	{
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);

		return base.Hide();
	}

	private void OnLeftClickOK(GameObject go)
	{
		// The page drops first, then the clip that led into the old page plays backward from its
		// end, e.g. going from 2 to 1 reverses Guide_2To3.
		page--;
		if (page == 0)
		{
			m_animation["Guide_1To2"].time = m_animation["Guide_1To2"].length;
			m_animation["Guide_1To2"].speed = -1f;
			m_animation.Play("Guide_1To2");
			GetObj("Mid/LeftButton").SetActive(false);
		}
		if (page == 1)
		{
			m_animation["Guide_2To3"].time = m_animation["Guide_2To3"].length;
			m_animation["Guide_2To3"].speed = -1f;
			m_animation.Play("Guide_2To3");
		}
		if (page == 2)
		{
			m_animation["Guide_3To4"].time = m_animation["Guide_3To4"].length;
			m_animation["Guide_3To4"].speed = -1f;
			m_animation.Play("Guide_3To4");
			GetObj("Mid/RightButton").SetActive(true);
		}
		// From page 0 the page becomes -1, which no branch matches, so nothing plays and the page
		// returns to 0.
		if (page < 0)
		{
			page = 0;
		}
	}

	private void OnRightClickOK(GameObject go)
	{
		// For example, going from 0 to 1 plays Guide_1To2 forward from time 0 and reveals the left
		// arrow.
		page++;
		if (page == 1)
		{
			m_animation["Guide_1To2"].time = 0f;
			m_animation["Guide_1To2"].speed = 1f;
			m_animation.Play("Guide_1To2");
			GetObj("Mid/LeftButton").SetActive(true);
		}
		if (page == 2)
		{
			m_animation["Guide_2To3"].time = 0f;
			m_animation["Guide_2To3"].speed = 1f;
			m_animation.Play("Guide_2To3");
		}
		if (page == 3)
		{
			m_animation["Guide_3To4"].time = 0f;
			m_animation["Guide_3To4"].speed = 1f;
			m_animation.Play("Guide_3To4");
			GetObj("Mid/RightButton").SetActive(false);
		}
		// From page 3 the page becomes 4, which plays no clip, and is clamped back to 3.
		if (page > 3)
		{
			page = 3;
		}
	}

	private void OnClickOK(GameObject go)
	{
		// The callback runs before the prefs are saved and the panel hides.
		if (_callBack != null)
		{
			_callBack();
		}
		if (mCheck)
		{
			// An unticked box leaves the key untouched; PlayerPrefs.Save flushes in both cases.
			SystemSettingManager.GetInstance().SaveSetting(mPrefsString, 1f);
		}
		PlayerPrefs.Save();
		Hide();
	}

	private void onDragStart(GameObject go)
	{
		pos = UICamera.currentTouch.pos;
	}

	private void onDragEnd(GameObject go)
	{
		// Needs more than 20 units of horizontal travel; a start x of 300 and an end x of 250
		// gives 50 > 0, a leftward swipe, so the next page.
		if (Mathf.Abs(pos.x - UICamera.currentTouch.pos.x) > 20f)
		{
			if (pos.x - UICamera.currentTouch.pos.x > 0f)
			{
				OnRightClickOK(null);
			}
			else
			{
				OnLeftClickOK(null);
			}
		}
	}

	private void OnCheckClick(GameObject go)
	{
		// The check mark, when present, mirrors the toggled state.
		mCheck = !mCheck;
        if (ObjCheckMark)
        {
            ObjCheckMark.SetActive(mCheck);
        }
	}
}
