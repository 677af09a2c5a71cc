using System;

namespace cybeZo
{
    /// <summary>
    /// A message from the server to show in battle: its text.
    /// </summary>
    public class NotifyMsgArgs : EventArgs
    {
        public string Msg;
    }
}
