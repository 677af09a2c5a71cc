/*
 * On Awake, registers its runtime type name and GameObject with CodeUpdateManager's bind; it holds
 * no other state.
 */
using UnityEngine;

public class XDataBackSelectHero : MonoBehaviour {
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);	
	}
	
    // Use this for initialization
    void Start()
    {

    }	
}
