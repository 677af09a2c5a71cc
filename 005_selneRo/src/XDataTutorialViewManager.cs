/*
 * Holds a battle gold label and registers its class name with CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataTutorialViewManager : MonoBehaviour {
	public UILabel battleGold;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	void Start () {
	
	}
}
