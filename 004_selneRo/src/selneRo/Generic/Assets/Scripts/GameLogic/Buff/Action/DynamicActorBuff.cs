namespace selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action
{
    /// <summary>
    /// A buff on a unit in battle: the unit and the buff's data (its effect id).
    /// </summary>
    public class DynamicActorBuff
    {
        public class BuffData
        {
            public int ID;
        }

        public int ActorID;
        public BuffData Data;

        public DynamicActorBuff(int actorID, int buffID)
        {
            ActorID = actorID;
            Data = new BuffData();
            Data.ID = buffID;
        }
    }
}
