/*
 * One package message row. It has name, price and own objects, a price number, a root, talent and
 * gem tags with count labels, and a money icon sprite. Bound on Awake.
 */
using UnityEngine;

public class XDataStorePackageMsgItem : MonoBehaviour
{
    public UILabel name;
    public GameObject price;
    public UILabel priceNum;
    public GameObject own;
    public GameObject root;
    public GameObject talentTag;
    public UILabel talentNum;
    public GameObject gemTag;
    public UILabel gemNum;
	public UISprite moneyIcon;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
