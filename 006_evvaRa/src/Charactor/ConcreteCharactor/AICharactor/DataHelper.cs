/*
 * Fills an AICharactorData from one XML record, in one method from a streaming XmlReader and in
 * the other from an XmlNode, reading attributes by name through XMLDataHelper.Parse with a default
 * for each. Both methods first let CharactorDataHelper fill the shared character fields, then set
 * the AI-object fields in the same order: model path, scale, timings, collision, targeting, effect
 * ID lists and halo settings. LifeTime, LoopTime and ChangeStateTime are divided by 1000, and
 * ModelZoom by 100. Any exception inside the parsing block is logged and swallowed, so both
 * methods return true whenever their arguments are non-null.
 */
using UnityEngine;
using cybeZo.Helper;
using System;
using System.Xml;

namespace evvaRa.Charactor.ConcreteCharactor.AICharactor
{
    /// <summary>
    /// Stateless; the two entry points differ in source type and in LuaPath, which only the reader
    /// version trims to its last path segment.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// Returns false only for a null reader or null data; otherwise true, even when a bad
        /// attribute stops parsing partway.
        /// </summary>
        public static bool InitFromXMLReader(AICharactorData data, XmlReader xmlr)
        {
            if (xmlr == null || data == null)
                return false;

            // Shared character fields are filled before the AI-specific ones, and an exception
            // thrown here is not caught by the try below.
            CharactorDataHelper.InitFromXMLReader(data, xmlr);

            // FlyingDistance defaults to the MaxDistance just read from Distance, so those two
            // assignments must keep their order; fields are set one by one, so if a parse throws,
            // earlier fields keep their new values and later ones keep whatever the object held
            // before.
            try
            {
                // 类型
                data.ObjectClass = (AICharactorData.AiobjectType)XMLDataHelper.Parse(xmlr, "Class", 0);
                // 模型
                string model = (string)XMLDataHelper.Parse(xmlr, "Model", "ai_object");
                // The Model attribute is prefixed with Effect/: Common/fire becomes
                // Effect/Common/fire and sets IsCommon, while the default ai_object gives
                // Effect/ai_object and IsCommon false.
                data.Model = string.Format("{0}/{1}", "Effect", model);
                // Only models under the Common folder count as common; a Model of Common alone
                // yields Effect/Common without the trailing slash and so is not common.
                if(data.Model.StartsWith("Effect/Common/"))
                {
                    data.IsCommon = true;
                }
                else
                {
                    data.IsCommon = false;
                }
                // 缩放系数
                data.Scale = (float)XMLDataHelper.Parse(xmlr, "ModelZoom", 100f) / 100f;
                // 最大距离
                data.MaxDistance = (float)XMLDataHelper.Parse(xmlr, "Distance", 0f);
                // 出生FX
                data.StartFX = (int)XMLDataHelper.Parse(xmlr, "BirthFX", 0);
                // 循环FX
                data.LoopFX = (int)XMLDataHelper.Parse(xmlr, "LoopFX", 0);
                // 结束FX
                data.EndFX = (int)XMLDataHelper.Parse(xmlr, "EndFX", 0);
                // 是否重力
                data.UseGravity = (int)XMLDataHelper.Parse(xmlr, "IsGravity", 1) == 1 ? true : false;
                // 对象挂载dummy
                data.ObjectDummy = (string)XMLDataHelper.Parse(xmlr, "ObjectDummy", "Dummy_root");
                // 自己挂载的dummy
                data.SelfCollisionDummy = (string)XMLDataHelper.Parse(xmlr, "SelfCollisionDummy", "Dummy_SelfCollision");
                // 出生点类型
                data.BrithModel = (AICharactorData.WhereBrithModel)XMLDataHelper.Parse(xmlr, "ObjectBirthMode", 0);
                // 旋转角度
                data.Angle = (float)XMLDataHelper.Parse(xmlr, "Angle", 0f);
                // 碰撞大小
                data.Collsion = (float)XMLDataHelper.Parse(xmlr, "Radius", 1f);
                // 生存时间
                data.LifeTime = (float)XMLDataHelper.Parse(xmlr, "LifeTime", 5000f) / 1000f;
                // 子弹速度
                data.Speed = (float)XMLDataHelper.Parse(xmlr, "Speed", 0f);
                // 是否使用正常的攻击碰撞球
                data.UseNormalAttack = (int)XMLDataHelper.Parse(xmlr, "UseNormal", 1) == 1 ? true : false;
                // 飞行距离
                data.FlyingDistance = (float)XMLDataHelper.Parse(xmlr, "FlyingDistance", data.MaxDistance);
                // 移动类型
                data.MoveType = (int)XMLDataHelper.Parse(xmlr, "MoveType", 0);

                // 最大碰撞次数
                data.MaxCollisionCount = (int)XMLDataHelper.Parse(xmlr, "CollisionMaxCount", 1);
                // 碰撞遮罩
                data.CollisionMask = (int)XMLDataHelper.Parse(xmlr, "CollisionMask", 262);
                // 碰撞目标
                data.CollidTeam = (AICharactorData.CollidTeamType)XMLDataHelper.Parse(xmlr, "CollisionTeam", 0);
                // 碰撞结束触发范围
                data.DestroyEffectRange = (float)XMLDataHelper.Parse(xmlr, "DestroyEffectDistance", 5f);
                // 碰撞范围相对与碰撞球的扩展
                data.CollidExtraRange = (float)XMLDataHelper.Parse(xmlr, "CollidExtraRange", 0.5f);
                // 碰撞范围类型
                data.CollidType = (AICharactorData.CollidRangeType)XMLDataHelper.Parse(xmlr, "CollidRangeType", 0);
                // 碰撞是否同阵营
                data.CollidSamePlayer = (int)XMLDataHelper.Parse(xmlr, "CollidSamePlayer", 0) == 1 ? true : false;
                // Only the last slash-separated segment of LuaPath is kept: scripts/ai/trap gives
                // trap, and an empty value gives an empty string, since Split on an empty string
                // returns one empty element.
                string tempLuaPath = (string)XMLDataHelper.Parse(xmlr, "LuaPath", string.Empty);
                string[] luaSplit = tempLuaPath.Split('/');
                data.LuaPath = luaSplit[luaSplit.Length - 1];
                // 显示的范围
                data.ShowEffectType = (AICharactorData.ShowEffectTeamType)XMLDataHelper.Parse(xmlr, "ShowEffectTeamType", 0);
                // 显示Mask
                data.FeltedMaskType = (int)XMLDataHelper.Parse(xmlr, "FeltedMaskType",0);
                // 碰撞失效类型
                data.DestroyRangeType = (AICharactorData.DestroyEffectRangeType)XMLDataHelper.Parse(xmlr, "DestroyEffectRange", 0);
                // 目标碰撞次数
                data.TargetMaxCounter = (int)XMLDataHelper.Parse(xmlr, "TargetMaxCounter", 1);
                // 目标碰撞遮罩
                data.TargetMasker = (int)XMLDataHelper.Parse(xmlr, "TargetMasker", 0);
                // 目标碰撞范围
                data.TargetTeamType = (AICharactorData.CollidTeamType)XMLDataHelper.Parse(xmlr, "TargetTeamType", 0);
                // 目标索敌优先规则
                data.FristTargetRule = (AICharactorData.FristFindTargetRule)XMLDataHelper.Parse(xmlr, "FristTargetRule", 0);
                // 索敌范围
                data.FindTargetRadius = (int)XMLDataHelper.Parse(xmlr, "FindTargetRadius", 0);
                // 技能机关的类型
                data.MutuAItype = (AICharactorData.MutuallyAIType)XMLDataHelper.Parse(xmlr, "MutuAItype", 0);
                // 同场次机关放置个数
                data.SameSceneMaxCounter = (int)XMLDataHelper.Parse(xmlr, "SameSceneMaxCounter", 0);
                // 同类机关放置个数
                data.UniqueAIObjClass = (int)XMLDataHelper.Parse(xmlr, "UniqueAIObjClass", 0);
                // 产生的疏细时间
                data.LoopEffectTime = (float)XMLDataHelper.Parse(xmlr, "LoopTime", 1000f) / 1000f;
                // 是否显示在小地图上
                data.IsOnShowMiniMap = ((int)XMLDataHelper.Parse(xmlr, "IsShowOnMiniMap", 0) == 0) ? false : true;
                // 产生的疏细
                string tempDamageEffect = (string)XMLDataHelper.Parse(xmlr, "LoopEffect", string.Empty);
                // An empty LoopEffect leaves LoopSkillEffects untouched, keeping any earlier
                // contents; a non-empty one replaces them.
                if (tempDamageEffect != string.Empty)
                {
                    data.LoopSkillEffects.Clear();
                    string[] split = tempDamageEffect.Split('|');
                    for (int i = 0; i < split.Length; i++)
                    {
                        // Zero IDs are dropped, so 101|0|102 yields [101, 102]; a non-numeric
                        // piece throws and ends parsing for every later field.
                        if(int.Parse(split[i]) != 0 )
                            data.LoopSkillEffects.Add(int.Parse(split[i]));
                    }
                }
                // 销毁的疏细
                tempDamageEffect = (string)XMLDataHelper.Parse(xmlr, "DestroyEffects", string.Empty);
                // Same replace-only-when-non-empty rule as LoopEffect, but zero IDs are kept here,
                // so 5|0 yields [5, 0].
                if (tempDamageEffect != string.Empty)
                {
                    data.DestroySkillEffects.Clear();
                    string[] split = tempDamageEffect.Split('|');
                    for (int i = 0; i < split.Length; i++)
                    {
                        data.DestroySkillEffects.Add(int.Parse(split[i]));
                    }
                }
                // Extra data is cleared once, then filled first from Effect1 to Effect4 and
                // afterwards from HeroSkill IDs, so both sources end up in one collection.
                data.ClearExtraData();
                string strEffectFieldDetail = "Effect";
                // j runs from 1 to 4, so an Effect5 attribute is never read.
                for (int j = 1; j < 5; j++)
                {
                    int detailID = (int)XMLDataHelper.Parse(xmlr, string.Format("{0}{1}", strEffectFieldDetail, j), 0);
                    if (detailID != 0) 
                    {
                        data.AddExtraData(detailID);
                    }
                    else
                    {
                        // Stops at the first zero or missing EffectN: Effect1=5, Effect2=0,
                        // Effect3=7 adds only 5.
                        break;
                    }
                }

                // HeroSkill is read straight from the reader with no default; when absent, nothing
                // is added beyond the Effect IDs.
                if (xmlr["HeroSkill"] != null)
                {
                    //特殊机关的效果ID
                    string tempExtraSkillEffect = xmlr["HeroSkill"];
                    string[] splitSkill = tempExtraSkillEffect.Split('|');

                    if (splitSkill.Length > 0)
                    {
                        //效果加入ExtraEffect字典
                        for (int j = 0; j < splitSkill.Length; j++)
                        {
                            // Each piece goes through Convert.ToInt32, so an empty piece such as
                            // the one left by a trailing | throws FormatException and skips all
                            // remaining fields; zero pieces are not added.
                            int tempExtraEffect = Convert.ToInt32(splitSkill[j]);
                            if (tempExtraEffect != 0)
                            {
                                data.AddExtraData(tempExtraEffect);
                            }

                        }
                    }

                }

                // 光环衰减时间
                data.HaloLoopTime = (float)XMLDataHelper.Parse(xmlr, "HaloLoop", 1f);
                // 是否是光环效果
                data.IsHalo = (AICharactorData.AIEffectType)XMLDataHelper.Parse(xmlr, "IsHalo", 0);
                // 是否使用阵营技能
                data.DifferTeamRenderType = (AICharactorData.TeamRenderType)XMLDataHelper.Parse(xmlr, "UseTeamRender", 0);
                // 光环是否支持同一个阵营
                data.HaloSamePlayer = (int)XMLDataHelper.Parse(xmlr, "HaloSamePlayer", 0) == 1 ? true : false;
                // 视野的范围
                data.FogRange = (int)XMLDataHelper.Parse(xmlr, "FogRange", 0);
                // 机关状态之间切换时间
                data.ChangeStateTime = (float)XMLDataHelper.Parse(xmlr, "ChangeStateTime", 1000f) / 1000f;
            }
            catch (Exception e)
            {
                // The error is logged and execution continues to return true, so callers cannot
                // tell a partial load from a full one by the result.
                Debug.LogError(e);
            }

            return true;
        }


        /// <summary>
        /// Same field mapping as InitFromXMLReader but reads attributes from an XmlNode; it also
        /// returns false only for null arguments.
        /// </summary>
        public static bool InitFromXML(AICharactorData data, XmlNode node)
        {
            if (node == null || data == null)
                return false;

            // Runs outside the try block, so exceptions from the shared character parse reach the
            // caller.
            CharactorDataHelper.InitFromXML(data, node);

            // IsGravity, UseNormal, CollidSamePlayer and HaloSamePlayer become true only for
            // exactly 1, so a value of 2 gives false, while IsShowOnMiniMap is true for any
            // non-zero value; HaloLoop is kept as given, not divided like the other timings.
            try
            {
                // 类型
                data.ObjectClass = (AICharactorData.AiobjectType)XMLDataHelper.Parse(node, "Class", 0);
                // 模型
                string model = (string)XMLDataHelper.Parse(node, "Model", "ai_object");
                data.Model = string.Format("{0}/{1}", "Effect", model);
                // Same rule as the reader version: true only for models under Effect/Common/.
                data.IsCommon = data.Model.StartsWith("Effect/Common/");
                // 缩放系数
                data.Scale = (float)XMLDataHelper.Parse(node, "ModelZoom", 100f) / 100f;
                // 最大距离
                data.MaxDistance = (float)XMLDataHelper.Parse(node, "Distance", 0f);
                // 出生FX
                data.StartFX = (int)XMLDataHelper.Parse(node, "BirthFX", 0);
                // 循环FX
                data.LoopFX = (int)XMLDataHelper.Parse(node, "LoopFX", 0);
                // 结束FX
                data.EndFX = (int)XMLDataHelper.Parse(node, "EndFX", 0);
                // 是否重力
                data.UseGravity = (int)XMLDataHelper.Parse(node, "IsGravity", 1) == 1 ? true : false;
                // 对象挂载dummy
                data.ObjectDummy = (string)XMLDataHelper.Parse(node, "ObjectDummy", "Dummy_root");
                // 自己挂载的dummy
                data.SelfCollisionDummy = (string)XMLDataHelper.Parse(node, "SelfCollisionDummy", "Dummy_SelfCollision");
                // 出生点类型
                data.BrithModel = (AICharactorData.WhereBrithModel)XMLDataHelper.Parse(node, "ObjectBirthMode", 0);
                // 旋转角度
                data.Angle = (float)XMLDataHelper.Parse(node, "Angle", 0f);
                // 碰撞大小
                data.Collsion = (float)XMLDataHelper.Parse(node, "Radius", 1f);
                // 生存时间
                data.LifeTime = (float)XMLDataHelper.Parse(node, "LifeTime", 5000f) / 1000f;
                // 子弹速度
                data.Speed = (float)XMLDataHelper.Parse(node, "Speed", 0f);
                // 是否使用正常的攻击碰撞球
                data.UseNormalAttack = (int)XMLDataHelper.Parse(node, "UseNormal", 1) == 1 ? true : false;
                // 飞行距离
                data.FlyingDistance = (float)XMLDataHelper.Parse(node, "FlyingDistance", data.MaxDistance);
                // 移动类型
                data.MoveType = (int)XMLDataHelper.Parse(node, "MoveType", 0);

                // 最大碰撞次数
                data.MaxCollisionCount = (int)XMLDataHelper.Parse(node, "CollisionMaxCount", 1);
                // 碰撞遮罩
                data.CollisionMask = (int)XMLDataHelper.Parse(node, "CollisionMask", 262);
                // 碰撞目标
                data.CollidTeam = (AICharactorData.CollidTeamType)XMLDataHelper.Parse(node, "CollisionTeam", 0);
                // 碰撞结束触发范围
                data.DestroyEffectRange = (float)XMLDataHelper.Parse(node, "DestroyEffectDistance", 5f);
                // 碰撞范围相对与碰撞球的扩展
                data.CollidExtraRange = (float)XMLDataHelper.Parse(node, "CollidExtraRange", 0.5f);
                // 碰撞范围类型
                data.CollidType = (AICharactorData.CollidRangeType)XMLDataHelper.Parse(node, "CollidRangeType", 0);
                // 碰撞是否同阵营
                data.CollidSamePlayer = (int)XMLDataHelper.Parse(node, "CollidSamePlayer", 0) == 1 ? true : false;
                // Unlike the reader version, LuaPath keeps the full attribute value, slashes
                // included, so the same record gives scripts/ai/trap here and trap there.
                data.LuaPath = (string)XMLDataHelper.Parse(node, "LuaPath", string.Empty);
                // 显示的范围
                data.ShowEffectType = (AICharactorData.ShowEffectTeamType)XMLDataHelper.Parse(node, "ShowEffectTeamType", 0);
                // 显示Mask
                data.FeltedMaskType = (int)XMLDataHelper.Parse(node, "FeltedMaskType", 0);
                // 碰撞失效类型
                data.DestroyRangeType = (AICharactorData.DestroyEffectRangeType)XMLDataHelper.Parse(node, "DestroyEffectRange", 0);
                // 目标碰撞次数
                data.TargetMaxCounter = (int)XMLDataHelper.Parse(node, "TargetMaxCounter", 1);
                // 目标碰撞遮罩
                data.TargetMasker = (int)XMLDataHelper.Parse(node, "TargetMasker", 0);
                // 目标碰撞范围
                data.TargetTeamType = (AICharactorData.CollidTeamType)XMLDataHelper.Parse(node, "TargetTeamType", 0);
                // 目标索敌优先规则
                data.FristTargetRule = (AICharactorData.FristFindTargetRule)XMLDataHelper.Parse(node, "FristTargetRule", 0);
                // 索敌范围
                data.FindTargetRadius = (int)XMLDataHelper.Parse(node, "FindTargetRadius", 0);
                // 技能机关的类型
                data.MutuAItype = (AICharactorData.MutuallyAIType)XMLDataHelper.Parse(node, "MutuAItype", 0);
                // 同场次机关放置个数
                data.SameSceneMaxCounter = (int)XMLDataHelper.Parse(node, "SameSceneMaxCounter", 0);
                // 同类机关放置个数
                data.UniqueAIObjClass = (int)XMLDataHelper.Parse(node, "UniqueAIObjClass", 0);
                // 产生的疏细时间
                data.LoopEffectTime = (float)XMLDataHelper.Parse(node, "LoopTime", 1000f) / 1000f;
                // 是否显示在小地图上
                data.IsOnShowMiniMap = ((int)XMLDataHelper.Parse(node, "IsShowOnMiniMap", 0) == 0) ? false : true;
                // 产生的疏细
                string tempDamageEffect = (string)XMLDataHelper.Parse(node, "LoopEffect", string.Empty);
                // Replaces LoopSkillEffects only when the attribute is non-empty, dropping zero
                // IDs.
                if (tempDamageEffect != string.Empty)
                {
                    data.LoopSkillEffects.Clear();
                    string[] split = tempDamageEffect.Split('|');
                    for (int i = 0; i < split.Length; i++)
                    {
                        if (int.Parse(split[i]) != 0)
                            data.LoopSkillEffects.Add(int.Parse(split[i]));
                    }
                }
                // 销毁的疏细
                tempDamageEffect = (string)XMLDataHelper.Parse(node, "DestroyEffects", string.Empty);
                // DestroySkillEffects keeps zero IDs, matching the reader version.
                if (tempDamageEffect != string.Empty)
                {
                    data.DestroySkillEffects.Clear();
                    string[] split = tempDamageEffect.Split('|');
                    for (int i = 0; i < split.Length; i++)
                    {
                        data.DestroySkillEffects.Add(int.Parse(split[i]));
                    }
                }
                data.ClearExtraData();
                string strEffectFieldDetail = "Effect";
                // Reads Effect1 through Effect4 at most, stopping at the first zero.
                for (int j = 1; j < 5; j++)
                {
                    int detailID = (int)XMLDataHelper.Parse(node, string.Format("{0}{1}", strEffectFieldDetail, j), 0);
                    if (detailID != 0)
                    {
                        data.AddExtraData(detailID);
                    }
                    else
                    {
                        break;
                    }
                }

                // A missing HeroSkill adds nothing, and Value is read only after this null check.
                if (node.Attributes["HeroSkill"] != null)
                {
                    //特殊机关的效果ID
                    string tempExtraSkillEffect = node.Attributes["HeroSkill"].Value.ToString();
                    string[] splitSkill = tempExtraSkillEffect.Split('|');

                    if (splitSkill.Length > 0)
                    {
                        //效果加入ExtraEffect字典
                        for (int j = 0; j < splitSkill.Length; j++)
                        {
                            // Empty or non-numeric pieces throw and end parsing, as in the reader
                            // version.
                            int tempExtraEffect = Convert.ToInt32(splitSkill[j]);
                            if (tempExtraEffect != 0)
                            {
                                data.AddExtraData(tempExtraEffect);
                            }

                        }
                    }

                }

                // 光环衰减时间
                data.HaloLoopTime = (float)XMLDataHelper.Parse(node, "HaloLoop", 1f);
                // 是否是光环效果
                data.IsHalo = (AICharactorData.AIEffectType)XMLDataHelper.Parse(node, "IsHalo", 0);
                // 是否使用阵营技能
                data.DifferTeamRenderType = (AICharactorData.TeamRenderType)XMLDataHelper.Parse(node, "UseTeamRender", 0);
                // 光环是否支持同一个阵营
                data.HaloSamePlayer = (int)XMLDataHelper.Parse(node, "HaloSamePlayer", 0) == 1 ? true : false;
                // 视野的范围
                data.FogRange = (int)XMLDataHelper.Parse(node, "FogRange", 0);
                // 机关状态之间切换时间
                data.ChangeStateTime = (float)XMLDataHelper.Parse(node, "ChangeStateTime", 1000f) / 1000f;
            }
            catch (Exception e)
            {
                // Logged and swallowed; the method still returns true below.
                Debug.LogError(e);
            }

            return true;
        }
    }
}
