namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// One attribute of a unit as the combat server lists it: the attribute id and its value.
    /// </summary>
    public class ActorAttributeInfo
    {
        public int id;
        public int attributteNum;

        public ActorAttributeInfo(int attrID, int value)
        {
            id = attrID;
            attributteNum = value;
        }
    }
}
