/*
 * Seat entry during hero selection: team type, seat position, hero icon, confirm state and
 * microphone status sprite. It binds by type name on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataPlayerSelectInfo : MonoBehaviour
    {
        public XDataTeamType teamType;
        public int seatPosition;
        public UITexture heroIcon;
        public GameObject objConfirmState;
        public UISprite micStatusIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
