/*
 * Holds relive CD labels and sprite, a diamond icon, count and description, and a clock label;
 * Awake registers the class name with CodeUpdateManager.
 */
using UnityEngine;

public class XDataReliveCDTimeDisplay : MonoBehaviour {
	public UILabel Label_CDTime;
	public UILabel Label_Millisecond;
	public UISprite ReliveCD;
	public UISprite DiamondIcon;
	public UILabel DiamondNum;
	public UILabel DiamondDesc;
	public UILabel lbReliveCDClock;

    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	// Use this for initialization
	void Start () {
	
	}
}
