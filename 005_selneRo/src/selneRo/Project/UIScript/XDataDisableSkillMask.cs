/*
 * Holds the skill icon sprite for a disabled-skill mask, bound by type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataDisableSkillMask : MonoBehaviour {
		public	UISprite skillIcon;
		// Use this for initialization
		void Start () {
		}
		
		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}
}
