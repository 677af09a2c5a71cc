/*
 * Scrolls the _GradTex offset each frame: y grows by deltaTime and keeps only its fraction, so
 * 1.03 becomes 0.03.
 */
using UnityEngine;

public class UIUVAnimationDown: MonoBehaviour 
{
	UITexture _uiTex;
	Vector2 _offset = Vector2.zero;
	void Start()
	{
		_uiTex = this.GetComponent<UITexture>();
		
	}
	
	void Update()
	{
		if(_uiTex != null && _uiTex.DynamicMat != null)
		{
			_offset.y += Time.deltaTime;
			_offset.y = _offset.y - ((int)_offset.y);
			_uiTex.DynamicMat.SetTextureOffset("_GradTex", _offset);
		}
	}
	
	
}
