/*
 * Publishes a GameObject's transform through a static field shared by every instance. The field is
 * set on Awake and set again after delayAnimationTime plus one frame's delta, so GetObjPosition
 * returns whichever instance wrote last.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 获取对象的位置，解决角色失位的问题
/// </summary>
/// <remarks>
/// 继承以后，需要加在对象上
/// </remarks>
public class ObjectPosition : MonoBehaviour
{
	
	public static Transform objTrans=null;
	
	//尽量等怪物动作部分播放完了以后，再获取怪物的位置
	public static float delayAnimationTime;

    void Awake()
    {
        XDataObjectPosition xData = GetComponent<XDataObjectPosition>();
        if (xData != null)
        {
            enabled = xData.enabled;
        }
        StartCoroutine("InitCommponent");
    }

    IEnumerator InitCommponent()
    {
        //先获取初始的位置
        objTrans = gameObject.transform;

		//从怪物动作播放部分完了，再更新物体的位置属性
        yield return new WaitForSeconds(delayAnimationTime + Time.deltaTime);

        //更新物体位置
        objTrans = gameObject.transform;
    }
	
	public static Transform GetObjPosition()
	{
		return objTrans;
	}
}
