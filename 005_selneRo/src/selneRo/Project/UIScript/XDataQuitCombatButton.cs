/*
 * Holds the quit button GameObject and registers its runtime class name with CodeUpdateManager on
 * Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 战斗面板右上角的退出按钮
    /// </summary>
    public class XDataQuitCombatButton : MonoBehaviour {
        public GameObject quitButton;

        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
        }
    }
}
