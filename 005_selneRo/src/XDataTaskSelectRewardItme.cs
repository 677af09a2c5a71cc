/*
 * Selectable reward row: icon root, name, select button, and number and description labels; bound
 * in Awake.
 */
using UnityEngine;

public class XDataTaskSelectRewardItme : MonoBehaviour {

    public GameObject objIconRoot;
    public UILabel lbName;
    public GameObject objSelectButton;
    public UILabel lbNum;
    public UILabel lbDes;


    private void Awake() {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
