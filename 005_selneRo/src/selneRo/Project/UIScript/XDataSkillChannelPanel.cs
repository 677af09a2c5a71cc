/*
 * Holds the skill name label and shown object for a channel panel, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataSkillChannelPanel : MonoBehaviour
	{
		public UILabel SkillNameLabel;
		public GameObject ShowObj;
		// Use this for initialization
		void Start () {

		}
		
        void Awake()
        {
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }		
	}
	
}
