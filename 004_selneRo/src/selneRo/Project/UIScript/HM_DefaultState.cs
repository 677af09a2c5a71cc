/*
 * Default hero manage page state: it reports Default and keeps the empty enter, exit and update
 * hooks.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class HM_DefaultState : HeroManagePageBaseState
	{
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Default; }
		}
	}
}
