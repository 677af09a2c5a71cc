/*
 * Holds a player tag and labels for hero kills, soldier kills, deaths and assists, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataHeroScoreDisplay : MonoBehaviour {
		public	XDataPlayerTag playerTag;
		public	UILabel lbKillHeroNum;
		public	UILabel lbKillSoldierNum;
		public	UILabel	lbDeadTimes;
		public	UILabel	lbAssistsTimes;
		// Use this for initialization
		void Start () {
		}
		
		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}
}
