// Stand-in for NGUI's controls (UIInput, UIProgressBar, UISlider, UIToggle, UIButton, UIButtonMessage,
// UIButtonOffset, UITextList, UISpriteAnimation): they keep their value and call their delegates;
// there is no keyboard or pointer, so input arrives through value setters and messages.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>A text field: validates and limits the value, shows it on its label, fires onChange and onSubmit.</summary>
public partial class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public static UIInput current;
	static UIInput mSelection;

	public UILabel label;
	public int characterLimit = 0;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	/// <summary>
	/// This only records the selection; in NGUI, selecting a field also shows the caret and, on
	/// mobile, the keyboard.
	/// </summary>
	public bool isSelected
	{
		get { return mSelection == this; }
		set { if (!value) { if (mSelection == this) mSelection = null; } else mSelection = this; }
	}

	string Validate(string text)
	{
		if (validation == Validation.None) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (validation == Validation.Integer) { if ((ch >= '0' && ch <= '9') || (ch == '-' && sb.Length == 0)) sb.Append(ch); }
			else if (validation == Validation.Float) { if ((ch >= '0' && ch <= '9') || (ch == '-' && sb.Length == 0) || (ch == '.' && sb.ToString().IndexOf('.') < 0)) sb.Append(ch); }
			else if (validation == Validation.Alphanumeric) { if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) sb.Append(ch); }
			else if (validation == Validation.Username) { if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') || ch == '_' || ch == '-') sb.Append(ch); else if (ch >= 'A' && ch <= 'Z') sb.Append(char.ToLowerInvariant(ch)); }
			else if (validation == Validation.Name) { if (char.IsLetter(ch) || ch == ' ' || ch == '\'') sb.Append(ch); }
		}
		return sb.ToString();
	}

	/// <summary>Sends the value: fires onSubmit with current set to this field.</summary>
	public void Submit()
	{
		UIInput before = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = before;
	}
}

/// <summary>A 0..1 bar: shows its value on the foreground widget and fires onChange.</summary>
public partial class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			float before = this.value;
			mValue = v;
			if (before != this.value) { ForceUpdate(); if (NGUITools.GetActive(this) && EventDelegate.IsValid(onChange)) { current = this; EventDelegate.Execute(onChange); current = null; } }
		}
	}

	/// <summary>Shows the value: the fill of a sprite or texture foreground.</summary>
	public virtual void ForceUpdate()
	{
		// Only a sprite foreground's fill is set here; NGUI's bar also resizes other foreground
		// widgets and moves the thumb.
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null) sp.fillAmount = value;
	}
}

/// <summary>A slider: a progress bar the player drags.</summary>
public partial class UISlider : UIProgressBar
{
	/// <summary>Older name of the foreground widget's transform.</summary>
	public Transform foreground { get { return foregroundWidget != null ? foregroundWidget.cachedTransform : null; } set { foregroundWidget = value != null ? value.GetComponent<UIWidget>() : null; } }
}

/// <summary>A check box, optionally in a radio group; the validator may refuse a change.</summary>
public partial class UIToggle : MonoBehaviour
{
	public delegate bool Validate(bool choice);

	public static UIToggle current;
	static List<UIToggle> mList = new List<UIToggle>();

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public Validate validator;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = false;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else if (group == 0 || value || mList.FindAll(t => t.group == group && t.mIsActive).Count > 1) Set(value); }
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			for (int i = 0; i < mList.Count; ++i)
			{
				UIToggle cb = mList[i];
				if (cb != this && cb.group == group && cb.mIsActive) cb.Set(false);
			}
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}

/// <summary>A button: its onClick delegates run on click while it is enabled.</summary>
public partial class UIButton : MonoBehaviour
{
	public static UIButton current;
	public bool isEnabled = true;
	/// <summary>
	/// tweenTarget is never coloured here; NGUI's UIButton tints it on hover and press.
	/// </summary>
	public GameObject tweenTarget;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!isEnabled || current != null) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

/// <summary>On click, sends functionName to the target object.</summary>
public partial class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren = false;

	void OnClick()
	{
		GameObject go = target != null ? target : gameObject;
		if (string.IsNullOrEmpty(functionName) || !enabled) return;
		if (includeChildren)
		{
			Transform[] all = go.GetComponentsInChildren<Transform>();
			for (int i = 0; i < all.Length; ++i) all[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Shifts the target while pressed.</summary>
public partial class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);
	Vector3 mPos;
	bool mStarted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mPos = tweenTarget.localPosition;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) Start();
		// The target jumps at once here; NGUI's UIButtonOffset tweens the position over a
		// duration.
		tweenTarget.localPosition = isPressed ? mPos + pressed : mPos;
	}
}

/// <summary>A scrolling list of paragraphs shown on a label.</summary>
public partial class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;
	List<string> mParagraphs = new List<string>();

	public void Clear()
	{
		mParagraphs.Clear();
		Rebuild();
	}

	public void Add(string text)
	{
		mParagraphs.Add(text);
		if (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		Rebuild();
	}

	/// <summary>
	/// All paragraphs are joined into one text here; NGUI's UITextList also wraps them and shows
	/// only the lines that fit its scroll position.
	/// </summary>
	void Rebuild()
	{
		if (textLabel == null) textLabel = GetComponent<UILabel>();
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs.ToArray());
	}
}

/// <summary>Flips the sprite through the atlas sprites whose names start with namePrefix.</summary>
public partial class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	UISprite mSprite;
	List<string> mSpriteNames = new List<string>();
	string mRebuiltFor;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		mRebuiltFor = namePrefix;
		if (mSprite == null || mSprite.atlas == null) return;
		List<UISpriteData> sprites = mSprite.atlas.spriteList;
		for (int i = 0; i < sprites.Count; ++i)
			if (string.IsNullOrEmpty(namePrefix) || sprites[i].name.StartsWith(namePrefix)) mSpriteNames.Add(sprites[i].name);
		mSpriteNames.Sort();
	}

	void Update()
	{
		if (mRebuiltFor != namePrefix) RebuildSpriteList();
		if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = loop; }
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		RebuildSpriteList();
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
	}
}
