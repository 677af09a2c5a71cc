using UnityEngine;

/// <summary>
/// Holds a picture texture, back and buy buttons, and a button label. Of its lifecycle methods,
/// only Awake has a body, which binds the GameObject to CodeUpdateManager by type name.
/// </summary>
public class XDataTicketsADPanel : MonoBehaviour
{
    //展示奖品图的UTexture
    public UITexture PictureTexture;
    //返回的按钮
    public GameObject objBackButton;
    //转到赢门票界面的按钮
    public GameObject objBuyButton;
    //对应按钮上的文字描述，貌似不需要改变
    public UILabel labBuyButtonDes;
    void Start()
    {

    }
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Update()
    {

    }

}
