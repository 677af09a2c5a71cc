/*
 * Shows a single friend's Facebook name, avatar and head frame in a pop-up and hides it after the
 * OK button's closing animation. Show activates the object, fills the name and frame, then starts
 * a coroutine that downloads the avatar from the friend's FaceBookIcon URL. OK plays the back
 * animation and deactivates the object once the clip's length has passed.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class FBFriendMessageInvitePanel : BaseMessage {

    public UITexture FBIcon;
    public UILabel FBName;
    public UITexture FBIconFrame;
    public GameObject OkBUtton;
    public UILabel Content;
    private MixGraphicText mMix;
	void Start () {
	
	}
	
	void Update () {
	
	}

    public Animation m_animation;

    private void Awake() {
        XDataFBFriendMessageInvitePanel xData = GetComponent<XDataFBFriendMessageInvitePanel>();

        if (xData != null)
        {
            FBIcon = xData.FBIcon;
            FBName = xData.FBName;
			FBIconFrame = xData.FBIconFrame;
            OkBUtton = xData.OkBUtton;
            Content = xData.Content;
            m_animation = xData.m_animation;
        }
        // 注册事件回调
        UIEventListener.Get(OkBUtton).onClick = callBackOk;
    }

    IEnumerator HttpDownJpg(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // The texture is assigned once the request finishes, whatever its result; deactivating the
        // panel first stops the coroutine.
        FBIcon.mainTexture = www.texture;        
    }


    public void Show(FriendData friendData)
    {              
        gameObject.SetActive(true);
        FBName.text = friendData.FaceBookName;
        initUI(friendData);
        StartCoroutine(this.HttpDownJpg(friendData.FaceBookIcon));
    }
    private void initUI(FriendData friendData) {
        FBName.text = friendData.FaceBookName;
		Texture2D tex = TextureResMgr.Instance.GetShapeFrameTex(friendData.HeadFrame);
		// A missing frame texture hides the frame widget rather than leaving the old one visible.
		if(tex != null)
		{
			FBIconFrame.gameObject.SetActive(true);
			FBIconFrame.mainTexture = tex;
		}
		else
		{
			FBIconFrame.gameObject.SetActive(false);
		}
    }

    private void callBackOk(GameObject obj) {
        m_animation.Play("PromptBackAnimation");
        // The hide delay equals the clip length, so deactivation comes as the animation ends.
        StartCoroutine(WaitTimeHide(m_animation.GetClip("PromptBackAnimation").length));
    }

    IEnumerator WaitTimeHide(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }


}
