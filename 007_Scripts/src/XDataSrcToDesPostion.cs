/*
 * Stores a source point, a destination point, a head trim length, three scale values and a list of
 * child particle objects that starts empty rather than null. Awake binds this component to
 * CodeUpdateManager.
 */
using UnityEngine;
using System.Collections.Generic;


public class XDataSrcToDesPostion : MonoBehaviour {

    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }

    public Vector3 src;     //源点
	public Vector3 des;		//目的点
    public float delheadlength=0f;
    public  List<GameObject> SonObjList=new List<GameObject>(); //粒子子对象的x比例缩放
	public float Scalexy=1;	//比例大小，赋值给网格
	public float parentScale = 1;
	public float SonLength = 1; //粒子长度
	// Use this for initialization
	void Start () {
	}
}
