using UnityEngine;

public class XDataTimePanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Time panel with a sprite and a description label.
    /// </summary>
    public UISprite unitOne;
    public UILabel m_Des;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // Binds under the runtime type name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	// Use this for initialization
	void Start () {
	}
}
