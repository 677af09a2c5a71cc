using UnityEngine;

/// <summary>
/// Holds one content label and binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataTipsDisplay : MonoBehaviour {
	public UILabel lbContent;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
