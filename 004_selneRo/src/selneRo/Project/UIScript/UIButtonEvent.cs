/*
 * Clicking this object raises its configured UI button event, ClickBattleShopButton by default,
 * with no payload.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class UIButtonEvent : MonoBehaviour
    {
        public UIEventDefine.ButtonEvent buttonEvent = UIEventDefine.ButtonEvent.ClickBattleShopButton;

        void OnClick()
        {
            UIEventManager.Instance.RaiseEvent(buttonEvent, null);
        }
    }
}
