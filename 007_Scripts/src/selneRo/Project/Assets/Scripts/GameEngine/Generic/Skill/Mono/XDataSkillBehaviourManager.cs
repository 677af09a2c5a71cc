/*
 * Holds a list of Reactable assets filled in the inspector, each carrying JSON and a frame node
 * count. The list starts empty rather than null, and Awake binds the type name and GameObject with
 * CodeUpdateManager.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts;


namespace selneRo.Project.Assets.Scripts.GameEngine.Generic.Skill.Mono
{
    public class XDataSkillBehaviourManager : MonoBehaviour
    {
        public List<Reactable> m_listReactables=new List<Reactable>();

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
