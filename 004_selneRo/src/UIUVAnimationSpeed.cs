/*
 * Sets the _ScrollXSpeed and _ScrollYSpeed shader floats on the UITexture's dynamic material.
 * Start tries first, and Update retries until the material exists. Update then reapplies the
 * speeds whenever DynamicMat becomes a different instance. Awake runs before Start, so an
 * XDataUIUVAnimationSpeed replaces the inspector speeds before the first push.
 */
using UnityEngine;

public class UIUVAnimationSpeed : MonoBehaviour
{
	public float SpeedX = 0f;
	public float SpeedY = 0f;
	
	UITexture _uiTex ;
	Material _lastMat;
	bool _inited = false;
	void Start()
	{
		_uiTex = this.GetComponent<UITexture>();
		if(_uiTex != null && _uiTex.DynamicMat != null)
		{
			_uiTex.DynamicMat.SetFloat("_ScrollXSpeed",SpeedX);
			_uiTex.DynamicMat.SetFloat("_ScrollYSpeed",SpeedY);
			_inited = true;
			_lastMat = _uiTex.DynamicMat;
		}
	}
	
	void Update()
    {
		if(_inited==false)
		{
			if(_uiTex != null && _uiTex.DynamicMat != null)
			{
				_uiTex.DynamicMat.SetFloat("_ScrollXSpeed",SpeedX);
				_uiTex.DynamicMat.SetFloat("_ScrollYSpeed",SpeedY);
				_inited = true;
				_lastMat = _uiTex.DynamicMat;
			}
		}
		else
		{
			if(_uiTex != null && _uiTex.DynamicMat != null)
			{
				// Only a change of material triggers a push; editing SpeedX or SpeedY alone does
				// not.
				if(_lastMat != _uiTex.DynamicMat)
				{
					_lastMat = _uiTex.DynamicMat;
	                _uiTex.DynamicMat.SetFloat("_ScrollXSpeed",SpeedX);
	                _uiTex.DynamicMat.SetFloat("_ScrollYSpeed",SpeedY);
				}
			}
		}
	}
    void Awake()
    {
        XDataUIUVAnimationSpeed mXData = GetComponent<XDataUIUVAnimationSpeed>();
        if (mXData != null)
        {
            this.enabled = mXData.enabled;
            this.SpeedX = mXData.SpeedX;
            this.SpeedY = mXData.SpeedY;
        }
    }
}
