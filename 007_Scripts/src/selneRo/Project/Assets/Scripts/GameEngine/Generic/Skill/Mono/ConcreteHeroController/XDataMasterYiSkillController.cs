/*
 * Skill tuning values set in the inspector: speed, target count, distance and skill index. Awake
 * hands the runtime type name and GameObject to CodeUpdateManager.Instance.bind.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameEngine.Generic.Skill.Mono.ConcreteHeroController
{
    public class XDataMasterYiSkillController : MonoBehaviour
    {
        public float m_speed;
        public int m_targetnum;
        public float m_Distance;
        public int m_Skillindex;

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
