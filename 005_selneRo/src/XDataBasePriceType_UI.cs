/*
 * Groups the price-item GameObjects for one price type, Coin unless set otherwise, and binds them
 * with CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataBasePriceType_UI : MonoBehaviour
{
	public GameObject[] priceItems;

	public BasePriceType priceType = BasePriceType.Coin;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
