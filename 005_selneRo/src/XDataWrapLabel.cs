/*
 * Holds a content label and a switch button object, and binds to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class XDataWrapLabel : MonoBehaviour
{
    public UILabel content;
    public GameObject switchBtn;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
}
