/*
 * Binds its runtime type name and GameObject to CodeUpdateManager on Awake; Start is empty.
 */
using UnityEngine;
using System.Reflection.Emit;

public class XDataThirdPtfCallBack_Android : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
	// Use this for initialization
	void Start () {
	
	}	
}
