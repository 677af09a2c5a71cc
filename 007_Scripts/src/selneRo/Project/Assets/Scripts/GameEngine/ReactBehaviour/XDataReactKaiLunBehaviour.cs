/*
 * Subclass of the hero base behaviour that declares its own Awake, binding
 * "XDataReactKaiLunBehaviour" and its GameObject through CodeUpdateManager; Start does nothing.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


namespace selneRo.Project.Assets.Scripts.GameEngine.ReactBehaviour
{
    //英雄基础类型的行为控制
    public class XDataReactKaiLunBehaviour : XDataReactHeroBaseBehaviour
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
