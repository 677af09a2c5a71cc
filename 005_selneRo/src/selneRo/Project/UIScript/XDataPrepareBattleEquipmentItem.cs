/*
 * One equipment row: no1, no2 and no3 objects, an other label, equipment sprites, a use object and
 * a win count. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPrepareBattleEquipmentItem : MonoBehaviour
	{
		public GameObject no1;
		public GameObject no2;
		public GameObject no3;
		public UILabel other;
		public UISprite[] equips;
		public GameObject use;
		public UILabel winCount;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
	}
}
