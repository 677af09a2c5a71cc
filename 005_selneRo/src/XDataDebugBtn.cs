/*
 * Component with no fields; Awake registers its class name with CodeUpdateManager.
 */
using UnityEngine;

public class XDataDebugBtn : MonoBehaviour
{
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	void Start ()
	{
	}
}
