/*
 * Pushes the fill field into the sprite's fill amount every frame, even in edit mode, so animating
 * fill drives the sprite.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedFillAmount : MonoBehaviour
{
	UIWidget mWidget;
	
	[Range(0f, 1f)]
	public float fill = 1f;
	
	void OnEnable () 
	{ 
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}
	
	void LateUpdate ()
	{
		if (mWidget != null)
		{
			UIBasicSprite sprite = mWidget as UIBasicSprite;

			if (sprite.fillAmount != fill)
				sprite.fillAmount = fill;
		}
	}
}
