/*
 * One chip exchange entry: hero texture, name, exchange button or cannot-exchange label, chip icon
 * and count; Awake binds it to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

public class XDataChipExchangeItem : MonoBehaviour
{
    // itemRoot itemHero itemName canExchangeBtn cannotExchange chipIcon chipCount
    public GameObject itemRoot;
    public UITexture itemHero;
    public UILabel itemName;
    public GameObject canExchangeBtn;
    public UILabel cannotExchange;
    public UISprite chipIcon;
    public UILabel chipCount;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
