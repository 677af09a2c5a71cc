/*
 * Many-polish result panel with an array of new positions, one old position, and OK and continue
 * buttons; bound in Awake.
 */
using UnityEngine;

public class XDataManyPolishResultPanel : XDataNGUIBasePanel
{
    public GameObject[] newPos;
    public GameObject oldPos;

    public GameObject okBtn;

    public GameObject goonBtn;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
