/*
 * Has no fields and only binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;


public class XDataTreasureViewCamera : MonoBehaviour
{
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
