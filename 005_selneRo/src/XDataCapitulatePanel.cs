/*
 * Surrender panel with single objects for two, three and five vote layouts.
 */
using UnityEngine;



public class XDataCapitulatePanel : XDataNGUIBasePanel {
	public GameObject twoVote;
	public GameObject threeVote;
	public GameObject fiveVote;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
