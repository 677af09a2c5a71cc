/*
 * Test harness for animation key events. Start fetches a BasicAnimationController on the same
 * object, registers _OnEvent for the attack1_1 and attack1_2 keys, and enables the FX and audio
 * singletons. The two OnGUI buttons call Play for those names, and _OnEvent logs the key type of
 * each event it receives. Update advances the FX controller and the local controller manager by
 * the frame time, and OnDestroy disposes the manager.
 */
using UnityEngine;
using galvaTra.FX;
using galvaTra.Audio;
using galvaTra.GameObjectController.AnimationController;
using cybeZo.Helper;
using evvaRa.Animation;
using cybeZo;

namespace selneRo.Tester.Assets.Scripts.Test
{
    // ------------------------------------------------------
    // KeyEvent 测试；
    // ------------------------------------------------------
    public class KeyEventTester : MonoBehaviour
    {
        #region class members

        private BasicAnimationController m_animController = null;
        private TControllerManager< GameObject > m_controllerMgr = new TControllerManager< GameObject >( );

        #endregion

        #region overrides

        private void Start()
        {
            m_animController = base.gameObject.GetComponent< BasicAnimationController >( );
            if ( null == m_animController )
            {
                // Without the controller the component disables itself. That stops Update and
                // OnGUI, so their calls on m_animController are never reached with null.
                base.enabled = false;
                return ;
            }

            m_animController.RegisterKeyEvent( "attack1_1", _OnEvent );
            m_animController.RegisterKeyEvent( "attack1_2", _OnEvent );

            _AddDummy( );

            TSingleton<FXController>.GetInstance().Enable = true;
            TSingleton<AudioController>.GetInstance().enabled = true;
        }

        private void _AddDummy( )
        {
        }

        private void OnDestroy()
        {
            m_controllerMgr.Dispose( true );
        }

        private void Update()
        {
            TSingleton< FXController >.GetInstance( ).Update( Time.deltaTime );

            m_controllerMgr.Update( Time.deltaTime );
        }

        private void OnGUI()
        {
            if ( GUILayout.Button( @"attack_1_1", new GUILayoutOption[ 0 ] ) )
            {
                m_animController.Play( @"attack1_1", false );
            }

            if ( GUILayout.Button( @"attack1_2", new GUILayoutOption[ 0 ] ) )
            {
                m_animController.Play( @"attack1_2", false );
            }
        }

        private void _OnEvent(AnimationKeyInfo keyInfo)
        {
            Debug.Log( keyInfo.KeyType );
        }
        #endregion
    }
}
