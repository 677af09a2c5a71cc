/*
 * One recruit shop entry: root, hero texture, name, an exchange button, a cannot-exchange label
 * and a cost count. Bound on Awake.
 */
using UnityEngine;

public class XDataRecruitShopItem : MonoBehaviour
{

	public GameObject itemRoot;
	public UITexture itemHero;
	public UILabel itemName;
	public GameObject canExchangeBtn;
	public UILabel cannotExchange;
	public UILabel costCount;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
	
}
