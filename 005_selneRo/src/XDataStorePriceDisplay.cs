using UnityEngine;

/// <summary>
/// Holds a root, diamond and coin tags with their number labels, and an "or" tag, and binds to
/// CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataStorePriceDisplay : MonoBehaviour {
	public GameObject root;
	public GameObject diamondTag;
	public UILabel diamondNum;
	public GameObject orTag;
	public GameObject coinTag; 
	public UILabel coinNum;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
