using System.Collections.Generic;

namespace selneRo.GameLogic.Others
{
    /// <summary>A mail: text, when it came (seconds since 1970) and its attachments.</summary>
    public class MailInfo
    {
        public int InstanceID;
        public MailType Type;
        public string Title = string.Empty;
        public string Message = string.Empty;
        public long ReceiveTime;
        public bool IsRead;
        /// <summary>Attachments not yet taken; empty once the server gave them.</summary>
        public List<MailItem> Accessories = new List<MailItem>();
    }
}
