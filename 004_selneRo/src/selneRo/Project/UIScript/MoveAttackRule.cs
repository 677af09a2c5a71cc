/*
 * Decides, for a character steered by the on-screen joystick, whether movement input may cut off
 * an attack and whether an attack may cut off movement. The checks combine whether the actor has a
 * valid current enemy, the state of its attack FSM controller, and the angle between the stick
 * direction and the direction to that enemy. The camera transform and the controller are cached in
 * static fields on first use and cleared by Reset.
 */
using galvaTra.Charactor;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController;
using DynamicCharactor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor;
namespace selneRo.Project.UIScript
{
    public class MoveAttackRule
    {
        static Transform _CameraTransform = null;
        /// <summary>
        /// Filled from the first actor that reaches a null check, then reused for every later call
        /// whatever actor is passed, until Reset clears it.
        /// </summary>
        static  TCharactorFSMController<DynamicCharactor> m_fsmcontroller = null;
        public static void Reset()
        {
            _CameraTransform = null;
             m_fsmcontroller = null;
        }
        public static bool MoveCanInterruptAttack(DynamicCharactor actor)
        {
            if (actor == null)
                return true;
            if (CharactorHelper.IsValid(actor.CurrentEnemy) == false)
            { 
            }
            if(m_fsmcontroller == null)
                m_fsmcontroller = actor.GetController<TCharactorFSMController<DynamicCharactor>>();
            // In the common attack state, movement interrupts only when the controller reports a
            // forced interrupt.
            if (m_fsmcontroller.CurrentState == (int)EAttackActState.eAAS_COMMON)
            {
                 if(m_fsmcontroller.CheckForceInterrupt())
                     return true;
                 return false;
            }
            if (CharactorHelper.ActorCanAttack(actor) && _getangle(actor) < DefaultSettingDefine.DefaultSetting_IsMoveAttackAngle && m_fsmcontroller.CurrentState == (int)EAttackActState.eAAS_COMMON)
                return false;
           
            // Any other attack state lets movement interrupt.
            return true;
        }
        public static bool AttackCanInterrupted(DynamicCharactor actor)
		{
			if(actor == null)
				return true;
            if (CharactorHelper.IsValid(actor.CurrentEnemy))		//攻击时不可打断
				return false;
			if(m_fsmcontroller == null)
				m_fsmcontroller = actor.GetController<TCharactorFSMController<DynamicCharactor>>();
			if (m_fsmcontroller.CurrentState == (int)EAttackActState.eAAS_COMMON)
			{
				if(m_fsmcontroller.CheckForceInterrupt())
					return true;
			}
			// Without an enemy, only a forced interrupt in the common state allows interruption.
			return false;
		}

        public static bool AttackCanInterruptMove(DynamicCharactor actor)
        {
            if (actor.CurrentEnemy == null)
                return false;
            if (!EasyJoystickNGUI.Instance("0").virtualJoystick)
            {
                return true;                    //EasyJoystickNGUI中，逻辑默认为固定摇杆，摇杆方向由面向方向决定。
            }
            // The attack takes over when the stick points within the configured angle of the
            // enemy.
            if (_getangle(actor) < DefaultSettingDefine.DefaultSetting_IsMoveAttackAngle) 
                return true;
            return false;
        }
        /// <summary>
        /// Returns 360 when there is no valid enemy or no virtual joystick, which is above any
        /// Quaternion.Angle result (at most 180), so every angle check against the setting fails.
        /// </summary>
        static float _getangle(DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor.CurrentEnemy))
                return 360f;
            if (!EasyJoystickNGUI.Instance("0").virtualJoystick)
            {
                return 360f;                    //EasyJoystickNGUI中，逻辑默认为固定摇杆，摇杆方向由面向方向决定。
            }
            if (_CameraTransform == null)
            {
                _CameraTransform = Camera.main.transform;
            }
            Vector3 forward = _CameraTransform.forward;
            // Flattening the camera forward and rotating the stick's (x, y) into the XZ plane
            // makes pushing the stick up mean away from the camera.
            forward.y = 0;
            Quaternion to_parent_rotation = Quaternion.FromToRotation(Vector3.forward, forward);
            Vector3 to_parent_dir = to_parent_rotation * new Vector3(EasyJoystickNGUI.Instance("0").JoystickAxis.x, 0f, EasyJoystickNGUI.Instance("0").JoystickAxis.y);
            // With the camera facing world forward, stick (1, 0) gives direction (1, 0, 0) and
            // atan2 of 90 degrees, a yaw to the right.
            var angle_camera = Mathf.Atan2(to_parent_dir.x, to_parent_dir.z);
            angle_camera *= Mathf.Rad2Deg;
            Vector3 v = (actor.CurrentEnemy.transform.position - actor.transform.position).normalized;
            var rot = Quaternion.LookRotation(v);
            // Compares the yaw toward the enemy with the stick yaw; the result is 0 to 180
            // degrees.
            return Quaternion.Angle(rot, Quaternion.Euler(new Vector3(0, angle_camera, 0)));
        }
    }
}
