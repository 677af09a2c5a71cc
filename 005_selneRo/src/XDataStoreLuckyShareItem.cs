/*
 * Holds an item-name label, a lucky-name label, an item root and a texture, and Awake passes its
 * class name and GameObject to bind.
 */
using UnityEngine;

public class XDataStoreLuckyShareItem : MonoBehaviour
{
	public UILabel itemName;
	public UILabel luckyName;
	public GameObject itemRoot;
	public UITexture tex;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
