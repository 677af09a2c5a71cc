/*
 * Holds label, panel and animation references for attack and defense stats, binding by runtime
 * type name when Awake runs.
 */
using UnityEngine;

public class XDataBattleAttackInfo : MonoBehaviour {
	public UILabel attack_NumLabel;
	public UILabel spell_NumLabel;
	public UILabel def_NumLabel;
	public UILabel magicDef_NumLabel;
	
	public GameObject heroInfoPanel;

    public UILabel currentLooKCount;
    public UILabel changeLooKCount;

    public Animation m_animation;

    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
