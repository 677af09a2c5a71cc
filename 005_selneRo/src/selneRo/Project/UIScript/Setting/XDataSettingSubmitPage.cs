/*
 * Settings submit page with parallel arrays of menu buttons and their select flags, plus a page
 * root. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Setting
{
	public class XDataSettingSubmitPage : MonoBehaviour
	{
		public GameObject[] MenuButton;
		public GameObject[] MenuSelectFalg;

		public GameObject pageRoot;
		
		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
	}
}
