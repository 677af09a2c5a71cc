using UnityEngine;

/// <summary>
/// Holds a label and binds its GameObject to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataGameHallScene : MonoBehaviour {

    public UILabel lbmem;
    /// <summary>
    /// A private float starting at 0; Unity does not serialize it.
    /// </summary>
    float ftimepass = 0.0f;
    void Awake()
	{
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}
	void Start () {

	}

    void Update()
    {
    }
}
