// Stand-in for HUD Text (Tasharen): floating labels that rise and fade (HUDText), and a UI object that
// follows a 3D target (UIFollowTarget).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Shows added values as labels that scale in, rise and fade, then are reused.</summary>
public partial class HUDText : MonoBehaviour
{
	class Entry
	{
		public float time;
		public float stay;
		public float offset;
		public UILabel label;
		public float movementStart { get { return time + stay; } }
	}

	public UIFont bitmapFont;
	public int fontSize = 20;
	public UILabel.Effect effect = UILabel.Effect.None;
	public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
	public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
	public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));

	List<Entry> mList = new List<Entry>();
	List<Entry> mUnused = new List<Entry>();

	public bool isVisible { get { return mList.Count != 0; } }

	/// <summary>Shows obj (a number gets its sign) in colour c, held still for stayDuration seconds.</summary>
	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled) return;
		Entry ent;
		if (mUnused.Count > 0) { ent = mUnused[mUnused.Count - 1]; mUnused.RemoveAt(mUnused.Count - 1); ent.label.enabled = true; }
		else
		{
			ent = new Entry();
			ent.label = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
			ent.label.bitmapFont = bitmapFont;
			ent.label.effectStyle = effect;
			ent.label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		ent.time = Time.realtimeSinceStartup;
		ent.stay = stayDuration;
		ent.offset = 0f;
		ent.label.fontSize = fontSize;
		ent.label.color = c;
		ent.label.alpha = 1f;
		ent.label.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		// A number always gets a new label in this stub; HUD Text instead adds a number to a
		// recent entry of the same sign that is still showing and shows the sum.
		if (obj is float || obj is int)
		{
			float val = System.Convert.ToSingle(obj);
			ent.label.text = val < 0f ? Mathf.RoundToInt(val).ToString() : "+" + Mathf.RoundToInt(val);
		}
		else ent.label.text = obj != null ? obj.ToString() : "";
		mList.Add(ent);
	}

	void Update()
	{
		float time = Time.realtimeSinceStartup;
		Keyframe[] offsets = offsetCurve.keys, alphas = alphaCurve.keys, scales = scaleCurve.keys;
		float end = Mathf.Max(scales[scales.Length - 1].time, Mathf.Max(offsets[offsets.Length - 1].time, alphas[alphas.Length - 1].time));
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry ent = mList[i];
			float t = time - ent.movementStart;
			ent.offset = offsetCurve.Evaluate(t);
			ent.label.alpha = alphaCurve.Evaluate(t);
			float s = Mathf.Max(0.001f, scaleCurve.Evaluate(time - ent.time));
			ent.label.cachedTransform.localScale = new Vector3(s, s, s);
			if (t > end) { mList.RemoveAt(i); ent.label.enabled = false; mUnused.Add(ent); }
		}
		float y = 0f;
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry ent = mList[i];
			y = Mathf.Max(y, ent.offset);
			ent.label.cachedTransform.localPosition = new Vector3(0f, y, 0f);
			y += Mathf.Round(ent.label.cachedTransform.localScale.y * ent.label.fontSize);
		}
	}
}

/// <summary>Keeps a UI object over a 3D target: game camera to viewport, viewport to UI camera.</summary>
public partial class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;

	void Start()
	{
		if (target == null) { enabled = false; return; }
		if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void LateUpdate()
	{
		if (target == null || gameCamera == null || uiCamera == null) return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool visible = pos.z > 0f && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
		if (disableIfInvisible)
			for (int i = 0; i < transform.childCount; ++i) transform.GetChild(i).gameObject.SetActive(visible);
		if (!visible) return;
		Vector3 p = uiCamera.ViewportToWorldPoint(pos);
		p.z = 0f;
		transform.position = p;
	}
}
