using UnityEngine.Events;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// A message box's text and what its button calls, carried by the NotifyMessage*CallBack events.
    /// </summary>
    public class MessageCallBackParam
    {
        public string message;
        public UnityAction callback;
    }
}
