/*
 * Extends XDataBaseBattleMap with two dragon colors and a flag for AI objects.
 */
using UnityEngine;

public class XDataMiniMap_3v3 : XDataBaseBattleMap {
    /// <summary>
    /// Each channel is divided by 255f to give a float from 0 to 1; for example, 244/255f is about
    /// 0.957.
    /// </summary>
    public Color BigDragonColor = new Color(244/ 255f, 1 / 255f, 253 / 255f);
	public Color LittleDragonColor = new Color(255 / 255f, 144 / 255f, 0/ 255f);

    public bool IsShowAIObj = true;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
