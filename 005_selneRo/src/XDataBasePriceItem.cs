/*
 * Holds the widget references for one price entry: an icon, the current price, several old-price
 * labels and a button. Awake binds the GameObject with CodeUpdateManager.
 */
using UnityEngine;

public class XDataBasePriceItem : MonoBehaviour
{
	public UISprite priceIcon;

	public UILabel[] oldPrices;

	public UILabel price;

	public GameObject btn;

	public BasePriceItemType itemType = BasePriceItemType.One;

	private void Awake()
	{
		// GetType().Name is the runtime class name, so a subclass would bind under its own name.
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
