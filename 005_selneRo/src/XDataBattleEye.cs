/*
 * Holds an alignment value, a class type pair, a label and a background sprite, bound by type
 * name.
 */
using UnityEngine;

public class XDataBattleEye : MonoBehaviour {
	public int joyAlign;
	public UILabel numLabel;
	public int classType;
	public int subClassType;
	public UISprite Bg;

    void Awake()
    {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }

}
