/*
 * Keeps a speed, a maximum distance and an IsAccoss flag that defaults to true. In Awake,
 * registers its class name and GameObject through the CodeUpdateManager singleton.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameEngine.Generic.Skill.Mono.ConcreteHeroController
{
    public class XDataSkillChangePostionController : MonoBehaviour
    {
        public float Speed;
        public float MaxDistance;
        public bool IsAccoss=true;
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
