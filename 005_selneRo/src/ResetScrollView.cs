/*
 * On an NGUI click, resets the assigned scroll view's position, and does nothing when no scroll
 * view is assigned.
 */
using UnityEngine;

/// <summary>
/// 将SV的位置重置到最上面
/// </summary>
public class ResetScrollView : MonoBehaviour 
{
    public UIScrollView targetScrollView = null;

	void OnClick() 
    {
        if (targetScrollView)
        {
            targetScrollView.ResetPosition();
        }
            
	}
}
