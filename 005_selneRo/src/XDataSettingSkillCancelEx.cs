/*
 * Holds normal-cancel, advance-cancel and animation objects, and Awake passes its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;


	public class XDataSettingSkillCancelEx : MonoBehaviour
	{
		public GameObject NormalCancel;
		public GameObject AdvanceCancel;
		public GameObject AnimationGo;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}
	}
