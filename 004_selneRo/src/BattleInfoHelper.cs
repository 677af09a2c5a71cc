using System;
using UnityEngine;
using selneRo;
using evvaRa;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using galvaTra;
using galvaTra.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.UIDataManager;

/// <summary>
/// 通过实例ID获得头像.
/// </summary>
public class BattleInfoHelper
{
	/// <summary>
	/// Gets the name of the icon by instance I.
	/// </summary>
	/// <returns>The icon by instance I.</returns>
	/// <param name="instanceId">Instance identifier.</param>
	public static string GetIconByInstanceID(int instanceId)
	{
		// An empty string means no portrait: unknown instance, no combat info, or no dynamic data.
		string iConName = string.Empty;
		DynamicCharactor dy = DynamicCharactorMgr.GetInstance().FindCharactor(instanceId);

		if (dy != null)
		{
			// Heroes use their skin's head picture; every other unit uses the icon from its
			// dynamic data.
			if (dy.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.CHARACTOR_ROLE_HERO)
			{
				CombatCharInfo charInfo = CombatDataRemoteManager.GetInstance().GetCombatCharByHeroInstanceID(instanceId);
				iConName = GetHeroIconByCombatCharInfo(charInfo);	
			}
			else 
			{
				DynamicCharactorData dynamicData = DynamicCharactorDataMgr.GetInstance().GetData(dy.staticData.RoleID);
				if( dynamicData != null )
				{
					iConName =  dynamicData.Icon; 
				}
			}
		}
		return iConName;
	}

	/// <summary>
	/// 获得英雄头像.通过CombatCharInfo（部队信息）
	/// </summary>
	/// <returns>The hero icon by combat char info.</returns>
	/// <param name="charInfo">Char info.</param>
	public static string GetHeroIconByCombatCharInfo(CombatCharInfo charInfo)
	{
		string iConName = string.Empty;
		if (charInfo != null)
		{
			iConName =  HeroPictureManager.GetSkinHeadName(charInfo.combatHero.heroSkin_id);
		}
		return iConName;
	}
}
