/*
 * Declares no fields; its only behavior is binding its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo;


public class XDataStoreSpecialHeroItem : MonoBehaviour
{

	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}


	// Use this for initialization
	void Start () {
	}
	
}
