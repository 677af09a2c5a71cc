/*
 * Holds the hero detail view's icon, name and label references for kill counts, resource values
 * and combat stats; Awake binds it under its runtime type name.
 */
using UnityEngine;

public class XDataHeroInfoPanel : MonoBehaviour {
	public UISprite heroIconTexture;
	public UILabel heroNameLabel;
	
	public UILabel killHeroLabel;
	public UILabel heroDeathLabel;
	public UILabel helpKillLabel;
	public UILabel killSoldierLabel;
	
	/// <summary>
	/// Each stat label is a separate Inspector reference, so adding a stat means a new field plus a
	/// new assignment in the Inspector.
	/// </summary>
	public UILabel heroHPNumLabel;
	public UILabel heroHPRegenNumLabel;
	public UILabel heroMPNameLabel;
	public UILabel heroMPNumLabel;
	public UILabel heroMPRegenNameLabel;
	public UILabel heroMPRegenNumLabel;
	public UILabel heroADNumLabel;
	public UILabel heroAPNumLabel;
	public UILabel heroArmorNumLabel;
	public UILabel heroSpellBlockNumLabel;
	public UILabel heroATKSpeedNumLabel;
	public UILabel heroMoveSpeedNumLabel;
	public UILabel heroHSNumLabel;
	public UILabel heroSVNumLabel;
	public UILabel heroCDNumLabel;
	public UILabel heroToughNumLabel;
	public UILabel heroCRINumLabel;
	
	public UILabel heroArmorPenNumLabel;
	public UILabel heroMagicPenNumLabel;
	public UILabel heroATKDisNumLabel;

	void Awake()
	{
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
