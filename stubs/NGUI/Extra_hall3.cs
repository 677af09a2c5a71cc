// Stand-in for NGUI: members the hall panels call that the other stand-in files lack.
using UnityEngine;

public partial class TweenPosition
{
	/// <summary>As Begin(go, duration, pos), the position taken in world or local space.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
