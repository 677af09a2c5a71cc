using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.Assets.Scripts.UIInterface
{
    /// <summary>
    /// An object standing in the battle scene, as the scene's near-object searches hand it out: the
    /// charactor it stands for (null for scene objects that are not charactors).
    /// </summary>
    public class ObjInSceneNode
    {
        private DynamicCharactor m_charactor;

        public ObjInSceneNode(DynamicCharactor charactor)
        {
            m_charactor = charactor;
        }

        public DynamicCharactor GetDynamicCharactor()
        {
            return m_charactor;
        }
    }
}
