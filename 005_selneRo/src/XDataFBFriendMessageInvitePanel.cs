using UnityEngine;

/// <summary>
/// This derives from MonoBehaviour directly, not from a panel base class.
/// </summary>
public class XDataFBFriendMessageInvitePanel : MonoBehaviour
{
    //头像
    public UITexture FBIcon;
    //昵称
    public UILabel FBName;
    //头像框
    public UITexture FBIconFrame;
    //确认按钮
    public GameObject OkBUtton;
    //消息内容
    public UILabel Content;

    /// <summary>
    /// This field holds a legacy Animation component.
    /// </summary>
    public Animation m_animation;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
