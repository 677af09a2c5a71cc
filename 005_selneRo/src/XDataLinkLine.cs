/*
 * Awake passes its type name and object to CodeUpdateManager's bind.
 */
using UnityEngine;

//线段数据链接
public class XDataLinkLine : MonoBehaviour {
   
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
	
}
