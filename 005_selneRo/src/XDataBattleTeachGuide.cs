/*
 * Holds an Animation and two labels, and binds itself to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachGuide : MonoBehaviour 
{
	public Animation mAnim;
	public UILabel lbTips;
	public UILabel lbTitle;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
