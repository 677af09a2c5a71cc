/*
 * Weekly task row with a texture and labels for own and needed score; bound in Awake.
 */
using UnityEngine;

public class XDataWeekTaskItem : MonoBehaviour {

    public UITexture tex;
    public UILabel lbMyScoreNum;
    public UILabel lbNeedScoreNum;

	void Awake () {
	    SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
