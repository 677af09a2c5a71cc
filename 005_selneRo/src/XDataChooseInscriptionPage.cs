/*
 * Keeps a popup menu panel reference and, in Awake, binds its GameObject to CodeUpdateManager
 * under its runtime class name.
 */
using UnityEngine;
using selneRo;

public class XDataChooseInscriptionPage : MonoBehaviour
{
    
	public XDataPopupMenuPanel InscriptionPagePopupList;
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
	
}
