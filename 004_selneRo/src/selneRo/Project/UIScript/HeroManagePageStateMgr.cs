/*
 * Singleton state machine for the hero manage page. It builds one state object per type on demand,
 * runs the exit and enter hooks on each switch, forwards Update to the active state, and publishes
 * the active type through a notifier. Before the first switch there is no state object, yet both
 * CurrentState and the notifier report Default. For that reason ChangeState(Default) at the start
 * returns false.
 */
using System;
using System.Collections.Generic;



namespace selneRo.Project.UIScript
{
	public class HeroManagePageStateMgr : cybeZo.TSingleton<HeroManagePageStateMgr>, IDisposable
	{
		private HeroManagePageBaseState mCurrentState = null;

		private cybeZo.TSimpleNotifier<HeroManagePageState> mCurrentStateNotifier = new cybeZo.TSimpleNotifier<HeroManagePageState>(HeroManagePageState.Default);
		
		private Dictionary<HeroManagePageState, HeroManagePageBaseState> mAllStates = new Dictionary<HeroManagePageState, HeroManagePageBaseState>();
		
		public HeroManagePageState CurrentState
		{
			get 
			{
				if(mCurrentState != null)
				{
					return mCurrentState.StateType;
				}
				return HeroManagePageState.Default;
			}
		}
		
		public cybeZo.TSimpleNotifier<HeroManagePageState> CurrentStateNotifier
		{
			get{ return mCurrentStateNotifier; }
		}
		
		public void Dispose()
		{
			
		}
		
		
		/// <summary>
		/// Returns false and changes nothing when the target is already current or has no state
		/// class. Otherwise it exits the old state, enters the new one, and then stores and
		/// publishes it.
		/// </summary>
		public bool ChangeState(HeroManagePageState nextStateType)
		{
			if(CurrentState == nextStateType)
			{
				return false;
			}
			HeroManagePageBaseState nextState = _GetState(nextStateType);
			if(nextState == null)
			{	
				return false;
			}
			if(mCurrentState != null)
			{
				mCurrentState.OnExit(nextState.StateType);
			}
			// CurrentState still reports the old state here, because mCurrentState is assigned
			// only afterwards. For example, the first switch to Rune calls OnEnter(Default) and no
			// OnExit.
			nextState.OnEnter(CurrentState);
			mCurrentState = nextState;
			// Listeners are told about the change only after the new state has run OnEnter.
			CurrentStateNotifier.Value = nextState.StateType;
			return true;
		}
		
		public void Update()
		{
			if(mCurrentState != null)
			{
				mCurrentState.Update();
			}
		}
		
		
		#region 内部方法
		/// <summary>
		/// States are cached, so each type is built once and reused. An enum value without a case
		/// returns null and is not cached.
		/// </summary>
		private HeroManagePageBaseState _GetState(HeroManagePageState state)
		{
			if(mAllStates.ContainsKey(state) == true)
			{
				return mAllStates[state];
			}
			HeroManagePageBaseState result = null;
			
			switch(state)
			{
			case HeroManagePageState.Default:
				result = new HM_DefaultState();
				break;
			case HeroManagePageState.Rune:
				result = new HM_RuneState();
				break;
			case HeroManagePageState.Talent:
				result = new HM_TalentState();
				break;
			case HeroManagePageState.Weapon:
				result = new HM_WeaponState();
				break;
			case HeroManagePageState.Skill:
				result = new HM_SkillState();
				break;
			case HeroManagePageState.Skin:
			result = new HM_SkinState();
			break;
			}
			
			if(result != null)
			{
				mAllStates.Add(state, result);
			}
			return result;
		}
		
		#endregion
	}
}
