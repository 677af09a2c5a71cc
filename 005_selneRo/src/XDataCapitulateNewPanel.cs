/*
 * Surrender panel with object arrays for two, three and five vote layouts and give-up buttons.
 */
using UnityEngine;



public class XDataCapitulateNewPanel : XDataNGUIBasePanel {
	public GameObject[] twoVote;
	public GameObject[] threeVote;
	public GameObject[] fiveVote;
	public GameObject[] objGiveUpButton;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
