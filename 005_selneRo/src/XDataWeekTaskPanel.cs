/*
 * Weekly task panel, a plain MonoBehaviour, holding an AnimationCurve, a score tag and labels, a
 * UIPanel and a task item list; bound in Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class XDataWeekTaskPanel : MonoBehaviour {

    public AnimationCurve curve;

    public GameObject scoreTag;
    public UILabel score;
    public UILabel totalScore;
    public UIPanel panel;
	public List<GameObject> taskItems; 
		void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
