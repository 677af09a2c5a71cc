/*
 * Base component for hero React behaviours. Awake passes GetType().Name and the GameObject to the
 * CodeUpdateManager singleton's bind, and because GetType() reports the runtime type, a subclass
 * instance binds under its own name.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
//英雄基础类型的行为控制
namespace selneRo.Project.Assets.Scripts.GameEngine.ReactBehaviour
{
    public class XDataReactHeroBaseBehaviour : MonoBehaviour
    {

        void Awake()
        {
            string CodeClassName = this.GetType().Name;

            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
        }

        // Use this for initialization
        void Start()
        {


        }


    }
}
