/*
 * Carries two resource names, a level behaviour name and a battle view prefab path. Binds to
 * CodeUpdateManager from Awake when the component is enabled.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// 游戏逻辑
    /// </summary>
    public class XDataGameLogicMain : MonoBehaviour
    {
        public string LevelReact = "levelBehaviour";
        public string LevelViewUI = "UIPrefab/BattleView0613/BattleViewRoot";


        void Awake()
        {
            // Unity calls Awake even on a disabled component, so this check keeps a component left
            // disabled from binding.
            if (this.enabled)
            {
                string CodeClassName = this.GetType().Name;
                SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
            }
        }

        // Use this for initialization
        void Start()
        {
        }

    }
}
