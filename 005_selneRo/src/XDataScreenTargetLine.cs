/*
 * Holds arrow tail and head objects; Awake passes its type name and object to CodeUpdateManager's
 * bind.
 */
using UnityEngine;

public class XDataScreenTargetLine : MonoBehaviour 
{
    public GameObject LineArrowTail;
    public GameObject LineArrowHead;

	void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
