/*
 * Holds language option objects and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLanguagePanel : MonoBehaviour
{
	const int maxLanguageType = 5;
	/// <summary>
	/// Starts with five empty slots; an array serialized on the prefab or scene replaces it.
	/// </summary>
	public GameObject[] objLanguageType = new GameObject[maxLanguageType];
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
