/*
 * Honor icon with a medal texture and a star root; Awake binds the GameObject to CodeUpdateManager
 * and Start has no body.
 */
using UnityEngine;

public class XDataHonorIcon : MonoBehaviour
{
    ///    
    ///勋章底图
    ///    
    public UITexture HonorMedalTexture;

    ///    
    ///勋章上的星级根节点
    ///    
    public Transform HonorStarRoot;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

    void Start()
    {
    }

}
