/*
 * Copies the truncated local z position into the widget's depth every frame, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedDepth : MonoBehaviour
{
	UIWidget mWidget;
	
	void OnEnable () 
	{ 
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}
	
	void LateUpdate ()
	{
		if (mWidget != null)
		{
			int depth = (int)transform.localPosition.z;

			if (mWidget.depth != depth)
				mWidget.depth = depth;
		}
	}
}
