/*
 * Holds a sign notice and a parallel clone set with the same icon, head frame, country icon and
 * label, both bound by type name.
 */
using UnityEngine;

public class XDataBattleSignNotice : MonoBehaviour {
	public GameObject mSignObj;
	public UISprite mIcon;
	public UITexture mHeadFrame;
	public UISprite mCountryIcon;
	public UILabel mSignContent;
	public GameObject mSignCloneObj;
	public UISprite mIconClone;
	public UITexture mHeadFrameClone;
	public UISprite mCountryIconClone;
	public UILabel mSignContentClone;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
