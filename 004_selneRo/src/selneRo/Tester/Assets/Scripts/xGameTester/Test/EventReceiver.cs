/*
 * Logs any string sent as OnSendTestMessage. Start disables the component, but that does not stop
 * message delivery.
 */
using UnityEngine;

namespace selneRo.Tester.Assets.Scripts.xGameTester.Test
{
    public class EventReceiver : MonoBehaviour
    {
        private void Start()
        {
            this.enabled = false;
        }

        private void OnSendTestMessage( string msg )
        {
            Debug.Log( string.Format( "收到消息 [{0}] ", msg ) );
        }
    }
}
