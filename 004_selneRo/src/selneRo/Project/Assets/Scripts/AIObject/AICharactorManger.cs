using galvaTra.Charactor;

namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>
    /// The objects units put in the battle, by instance id.
    /// </summary>
    public class AICharactorManger : CharactorManager<AICharactor>
    {
        private static AICharactorManger s_Instance = null;

        public static AICharactorManger GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new AICharactorManger();
            return s_Instance;
        }
    }
}
