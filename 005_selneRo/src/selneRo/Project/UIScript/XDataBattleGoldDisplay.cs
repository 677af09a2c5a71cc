/*
 * Holds the battle gold label and animations plus two count labels, binding by runtime type name
 * in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataBattleGoldDisplay : MonoBehaviour {
		public UILabel lbBattleGold;
		public Animation mainAnim;

        public UILabel currentLooKCount;
        public UILabel changeLooKCount;

        public Animation m_animation;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
