using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>An owned gem (inscription) as the older gem panels see it.</summary>
    public class InscriptionItem
    {
        /// <summary>The gem's item id.</summary>
        public int ID;
        public int InstanceID;

        /// <summary>The gem's item record.</summary>
        public BattleProp PropItem
        {
            get { return cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(ID); }
        }
    }
}
