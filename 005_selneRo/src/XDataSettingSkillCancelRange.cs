/*
 * Has no fields; Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

	public class XDataSettingSkillCancelRange : MonoBehaviour
	{
		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}
	}
