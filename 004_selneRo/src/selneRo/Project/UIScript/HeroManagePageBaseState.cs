/*
 * Base class for the hero manage page states. Each state reports its own type and may override the
 * empty enter, exit and per-frame hooks that HeroManagePageStateMgr calls.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public abstract class HeroManagePageBaseState
	{
		public abstract HeroManagePageState StateType
		{
			get;
		}
		
		public virtual void OnEnter(HeroManagePageState lastState)
		{
			
		}
		
		public virtual void OnExit(HeroManagePageState nextState)
		{
			
		}
		
		public virtual void Update()
		{
			
		}
	}
}
