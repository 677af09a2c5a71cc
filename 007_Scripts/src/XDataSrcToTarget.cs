/*
 * Holds source and destination Transforms and two scale factors that default to 1. Awake passes
 * the runtime type name and GameObject to CodeUpdateManager's bind.
 */
using UnityEngine;

public class XDataSrcToTarget : MonoBehaviour
{
    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }

    public Transform src;		//源点   
    public Transform des;       //目的点
	public float Scalexy=1;		//比例大小，赋值给网格
	public float parentScale = 1;
    // Use this for initialization
    void Start()
    {

    }
}
