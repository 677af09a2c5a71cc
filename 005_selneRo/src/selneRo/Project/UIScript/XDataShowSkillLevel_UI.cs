/*
 * Holds arrays of foreground and background level objects and a start position vector, and
 * registers its class name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataShowSkillLevel_UI : MonoBehaviour
    {
        public GameObject[] levelForground;
        public GameObject[] levelBg;
        public Vector3 startPostion;

        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start()
        {
        }
    }
}
