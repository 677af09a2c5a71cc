/*
 * Holds a scene name, "GameHallScene" by default, and binds its runtime type name and GameObject
 * to CodeUpdateManager on Awake; no shown code loads that level.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameHallScript
{
    public class XDataStartGame : MonoBehaviour
    {
        public string level = "GameHallScene";
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
        // Use this for initialization
        void Start()
        {
        }
    }
}
