/*
 * Hero behaviour subclass whose own private Awake passes GetType().Name, here
 * "XDataReactAiXiBehaviour", and the GameObject to CodeUpdateManager's bind; its Start is empty.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


namespace selneRo.Project.Assets.Scripts.GameEngine.ReactBehaviour
{
    //英雄基础类型的行为控制
    public class XDataReactAiXiBehaviour : XDataReactHeroBaseBehaviour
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
