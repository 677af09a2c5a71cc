/*
 * Holds on and off state objects and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;


public class XDataNetAcceleratorSetting : MonoBehaviour
{
	public GameObject on;
	public GameObject off;
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
