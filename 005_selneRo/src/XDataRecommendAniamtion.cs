/*
 * Holds a list of animations, a buy model, and close-button and background animations, bound on
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class XDataRecommendAniamtion : MonoBehaviour {
	public List<Animation> animList;
	public GameObject ModelBuy;
	public Animation buttonClose;
	public Animation animationBG;
	// Use this for initialization
	void Awake () {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
	
	void Start () {
	
	}
}
