using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataChipExchangeConfirmPanel : XDataNGUIBasePanel
{
    //name root icon employMoneyIcon btn num
    public UILabel name;                        //名字
    /// <summary>
    /// Field meanings follow the trailing comments, not the names; root holds the portrait.
    /// </summary>
    public GameObject root;                     //头像
    public UISprite icon;                       //代币
    public UITexture employMoneyIcon;           //消耗货币
    /// <summary>
    /// Button that confirms the exchange.
    /// </summary>
    public GameObject btn;                      //兑换按钮
    public UILabel num;                         //数量
    public GameObject returnBtn;                //返回

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
