/*
 * Holds the UI widgets of one friend-request row; Awake hands the runtime class name and this
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataApplyFriendItem : MonoBehaviour
{

    public UITexture _texIcon;
    public UILabel Label_Name;
    public UILabel Label_Honor;

    public GameObject AcceptButton;

    public GameObject RefuseButton;

    public UITexture _texHeadFrame;

    public UISprite _CountryIcon;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
}
