/*
 * Tip panel storing an animation clip name, bound on Awake.
 */
using UnityEngine;

public class XDataDetailInfoTipPanel : XDataNGUIBasePanel {

	public	string str_AnimationClipName;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
