/*
 * Extends XDataBaseMessage with a cancel button, its label and an icon root; bound in Awake.
 */
using UnityEngine;

public class XDataFBMessageCheckPanel : XDataBaseMessage
{
    public GameObject ButtonCancel;

    public UILabel CancelLabel;

    public GameObject objIconRoot;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
