using UnityEngine;
/// <summary>
/// 转到赢门票界面，前提是已经按下了按钮
/// </summary>
public class XDataTicketsConfirmPanel : MonoBehaviour
{
    //道具图的UTexture
    public UITexture ItemIcon;
    //道具描述文字的Ulabel
    public UILabel labItemDesc;
    //道具名字的Ulabal
    public UILabel labItemName;
    //返回的按钮
    public GameObject objBackButton;
    //显示广告进行的按钮
    public GameObject objBuyButton;
    public GameObject objBuyButton_0;       //截图的按钮
    public GameObject objBuyButton_1;       //录像开启的按钮
    public GameObject objBuyButton_2;       //录像关闭的按钮
    /// <summary>
    /// Unity calls Awake before Start, so the bind in Awake comes first even though Awake is
    /// declared last.
    /// </summary>
    void Start()
    {

    }
    void Update()
    {

    }
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
