/*
 * Friend list row with icon, name, country sprite, head frame, honor object and further status
 * objects; bound in Awake.
 */
using UnityEngine;

public class XDataMyFriendItem : MonoBehaviour
{
    public UITexture _texIcon;
    public UILabel Label_Name;
    public UISprite countryIcon;
    ///<Summary>
    ///玩家头像框
    ///</Summary>
    public UITexture texHeadFrame;

    public GameObject goHonor; 

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
    /// <summary>
    /// Though declared after Start, these are still serialized fields; declaration order only sets
    /// their order in the Inspector.
    /// </summary>
    public GameObject goGod;
    public GameObject objGodOnline;
    public GameObject objFBButton;
    public UISprite FBButtonFlag;
    public UITexture corpsIcon;

}
