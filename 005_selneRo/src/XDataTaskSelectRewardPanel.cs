/*
 * Reward selection panel with an award item array, a UITable root, a return object and an
 * Animation; bound in Awake.
 */
using UnityEngine;

public class XDataTaskSelectRewardPanel : XDataNGUIBasePanel
{
    

    public GameObject[] objAwardItme;
    public UITable tableRoot;

    public GameObject objReturn;

    public UnityEngine.Animation mAnim;


    private void Awake() {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
