/*
 * Same fields and Awake as XDataScreenTargetLine: arrow tail and head objects, bound through
 * CodeUpdateManager.
 */
using UnityEngine;

public class XDataTargetLine : MonoBehaviour 
{
    public GameObject LineArrowTail;
    public GameObject LineArrowHead;

	void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
