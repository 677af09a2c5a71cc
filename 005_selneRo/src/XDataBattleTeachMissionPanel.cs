/*
 * Holds the labels, icon texture and Animation of a mission panel, and binds to CodeUpdateManager
 * by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachMissionPanel : XDataNGUIBasePanel
{
	public UILabel lbTips;
	public UILabel lbTitle;
	public UITexture txtIcon;
	public Animation mAnima;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 			
}
