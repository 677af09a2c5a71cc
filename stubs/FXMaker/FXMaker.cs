// Stand-in for FX Maker (IGSoft): the base of its effect scripts (speed changes) and the curve
// animation that moves an effect's position, scale and colour along curves.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of FX Maker effect scripts: each takes effect-speed changes.</summary>
public partial class NcEffectBehaviour : MonoBehaviour
{
	/// <summary>Called when the effect's playback speed changes; bRuntime while it plays.</summary>
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) { }

	/// <summary>Passes a speed change to every effect script and particle system under target.</summary>
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		if (target == null) return;
		NcEffectBehaviour[] coms = target.GetComponentsInChildren<NcEffectBehaviour>(true);
		for (int i = 0; i < coms.Length; ++i) coms[i].OnUpdateEffectSpeed(fSpeedRate, true);
		ParticleSystem[] systems = target.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < systems.Length; ++i) systems[i].playbackSpeed = fSpeedRate;
	}
}

/// <summary>One curve of an NcCurveAnimation: what it drives and towards which value.</summary>
[System.Serializable]
public partial class NcInfoCurve
{
	public enum APPLY_TYPE { NONE, POSITION, ROTATION, SCALE, COLOR }

	public bool m_bEnabled = true;
	public APPLY_TYPE m_ApplyType = APPLY_TYPE.POSITION;
	public AnimationCurve m_AniCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public float m_fValueScale = 1f;
	public Vector4 m_FromColor = Vector4.one;
	public Vector4 m_ToColor = Vector4.one;
	public Vector3 m_ToVector = Vector3.zero;
}

/// <summary>Drives position, rotation, scale or colour by curves over m_fDurationTime seconds.</summary>
public partial class NcCurveAnimation : NcEffectBehaviour
{
	public float m_fDelayTime = 0f;
	public float m_fDurationTime = 1f;
	public List<NcInfoCurve> m_CurveInfoList = new List<NcInfoCurve>();
	float mSpeedRate = 1f;
	float mElapsed;
	Vector3 mStartPos, mStartScale, mStartRot;
	bool mStarted;

	public NcInfoCurve GetCurveInfo(int nIndex)
	{
		if (nIndex < 0 || nIndex >= m_CurveInfoList.Count) return null;
		return m_CurveInfoList[nIndex];
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) { mSpeedRate = fSpeedRate; }

	void OnEnable() { mStarted = false; mElapsed = -m_fDelayTime; }

	void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartPos = transform.localPosition; mStartScale = transform.localScale; mStartRot = transform.localEulerAngles;
		}
		mElapsed += Time.deltaTime * mSpeedRate;
		if (mElapsed < 0f || m_fDurationTime <= 0f) return;
		float t = Mathf.Clamp01(mElapsed / m_fDurationTime);
		for (int i = 0; i < m_CurveInfoList.Count; ++i)
		{
			NcInfoCurve info = m_CurveInfoList[i];
			if (info == null || !info.m_bEnabled) continue;
			float v = info.m_AniCurve.Evaluate(t) * info.m_fValueScale;
			if (info.m_ApplyType == NcInfoCurve.APPLY_TYPE.POSITION) transform.localPosition = mStartPos + info.m_ToVector * v;
			else if (info.m_ApplyType == NcInfoCurve.APPLY_TYPE.ROTATION) transform.localEulerAngles = mStartRot + info.m_ToVector * v;
			else if (info.m_ApplyType == NcInfoCurve.APPLY_TYPE.SCALE) transform.localScale = mStartScale + info.m_ToVector * v;
			else if (info.m_ApplyType == NcInfoCurve.APPLY_TYPE.COLOR)
			{
				Renderer r = GetComponent<Renderer>();
				if (r != null && r.material != null)
				{
					Vector4 c = Vector4.Lerp(info.m_FromColor, info.m_ToColor, v);
					r.material.color = new Color(c.x, c.y, c.z, c.w);
				}
			}
		}
	}
}
