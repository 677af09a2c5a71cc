namespace selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action
{
    /// <summary>
    /// A buff on a unit in battle: the unit, the buff's data (its effect id) and the seconds it
    /// has left (0 when it lasts until removed).
    /// </summary>
    public class DynamicActorBuff
    {
        public class BuffData
        {
            public int ID;
        }

        public int ActorID;
        public BuffData Data;
        public float LeftTime = 0f;

        public DynamicActorBuff(int actorID, int buffID)
        {
            ActorID = actorID;
            Data = new BuffData();
            Data.ID = buffID;
        }
    }
}
