/*
 * Component with no fields whose Awake only registers its runtime class name with
 * CodeUpdateManager.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataTestSkillControll : MonoBehaviour
    {
	
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
        }
	
	
    }
}
