/*
 * A component with no fields. Awake binds its GameObject under its type name.
 */
using UnityEngine;

public class XDataRecruitInfoItem : MonoBehaviour
{

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
	
}
