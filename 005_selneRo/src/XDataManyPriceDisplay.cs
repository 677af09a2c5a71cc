/*
 * A root object plus one GameObject per price type. Awake binds them under the type name.
 */
using UnityEngine;

public class XDataManyPriceDisplay : MonoBehaviour
{
	public GameObject root;

	public GameObject[] priceType;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
