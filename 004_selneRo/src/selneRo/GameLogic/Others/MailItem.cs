namespace selneRo.GameLogic.Others
{
    /// <summary>One attachment of a mail.</summary>
    public class MailItem
    {
        public MailItemType type;
        public int id;
        public int count;
    }
}
