// Stand-in for Amplify Color: a colour-grading camera effect. Nothing is rendered; it keeps its
// settings and the blend towards the target grading table.
using UnityEngine;

/// <summary>Colour grading of a camera by a lookup texture, blended in over time.</summary>
public partial class AmplifyColorBase : MonoBehaviour
{
	public float Exposure = 1f;
	public float BlendAmount = 0f;
	public Texture LutTexture;
	public Texture LutBlendTexture;
	public Texture MaskTexture;
	float mBlendingTime;
	float mBlendingTimeCountdown;

	public bool IsBlending { get { return mBlendingTimeCountdown > 0f; } }

	/// <summary>Blends from the current table to blendTargetLUT over blendTimeInSec seconds.</summary>
	public void BlendTo(Texture blendTargetLUT, float blendTimeInSec)
	{
		LutBlendTexture = blendTargetLUT;
		BlendAmount = 0f;
		mBlendingTime = mBlendingTimeCountdown = blendTimeInSec;
	}

	protected virtual void Update()
	{
		if (!IsBlending) return;
		mBlendingTimeCountdown -= Time.deltaTime;
		BlendAmount = mBlendingTime > 0f ? 1f - Mathf.Clamp01(mBlendingTimeCountdown / mBlendingTime) : 1f;
		if (BlendAmount >= 1f) { LutTexture = LutBlendTexture; BlendAmount = 0f; LutBlendTexture = null; mBlendingTimeCountdown = 0f; }
	}
}
