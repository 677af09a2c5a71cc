/*
 * Declares the enumerations used by trigger data, nested in TriggerDefine. None of them sets
 * explicit values, so members number from 0 upward in declaration order. Integers read from
 * configuration, such as the TriggerEvent and DestroyType attributes that TriggerData casts,
 * select members by that position. Reordering members or inserting one in the middle changes what
 * existing data means; adding at the end keeps the current numbers.
 */
namespace evvaRa.TriggerEvent
{
	public class TriggerDefine
	{
		/// <summary>
		/// And is 0 and Or is 1.
		/// </summary>
		public enum TriggerConditionOprationType
		{
            TriggerCondOpType_And,													// 与
            TriggerCondOpType_Or,													// 或
		}
		/// <summary>
		/// Values run from None = 0 to EventSourceClass = 21. For example, Value is 13 and
		/// DestAndSrcDistance is 18.
		/// </summary>
		public enum TriggerConditionSourceType
		{
            CondSrcType_None,														// 无
            CondSrcType_SourceRoleType,												// 源角色类型
            CondSrcType_SourceRoleInstanceID,										// 源实例ID
            CondSrcType_SourceRoleTeamID,											// 源阵营ID
            CondSrcType_SourceRoleProperites,										// 源角色属性
            CondSrcType_DestRoleType,												// 目标角色类型
            CondSrcType_DestRoleInstanceID,											// 目标角色实例ID
            CondSrcType_DestRoleTeamID,												// 目标角色阵营ID
            CondSrcType_DestRoleProperites,											// 目标角色属性
			CondSrcType_CharactorState,												// 角色状态
            CondSrcType_EventSourceType,											// 事件源类型
            CondSrcType_EventSourceID,												// 事件源ID
            CondSrcType_EventExtraValue,											// 事件附加值
            CondSrcType_Value,														// 自定义值
            CondSrcType_DestRoleBuffOverlay,										// 目标的 被触发的Buff的叠加数据
            CondSrcType_SrcRoleBuffOverlay,											// 所属角色上的 被触发的Buff的叠加数据
            CondSrcType_SrcRoleTagCount,											// 所属角色上指定Tag的数目
            CondSrcType_DestRoleTagCount,											// 目标角色上指定Tag的数目
            CondSrcType_DestAndSrcDistance,											// 目标跟源角色之间的距离
            CondSrcType_EventExtraSecondValue,                                      // 事件第二附加值
            CondSrcType_AIObjectID,                                                 // AIObject ID
            CondSrcType_EventSourceClass,                                           // 事件源类别
		}
		/// <summary>
		/// Value is 0 and BuffOverlay is 6.
		/// </summary>
		public enum TriggerConditionTargetType
		{
            CondTargetType_Value,													// 自定义值
            CondTargetType_ContextInstanceID,										// 触发体实例ID
            CondTargetType_ContextTeamID,											// 触发体阵营ID
            CondTargetType_ContextRoleType,											// 触发体角色类型
            CondTargetType_ContextProperites,										// 触发体的属性
            CondTargetType_TagCount,												// Tag的数目
            CondTargetType_BuffOverlay, 											// Buff的叠加数目
		}
		/// <summary>
		/// TriggerData.LoadFromXMLNode casts its DestroyType attribute to this enum: 0 gives
		/// TriggerDestroy_None and 1 gives ETDT_ONCE.
		/// </summary>
		public enum TriggerDestroyType
		{
            TriggerDestroy_None,													// 不会销毁
            ETDT_ONCE,
		}

		/// <summary>
		/// None is 0 and InvokeSkillEffect is 1.
		/// </summary>
		public enum TriggerActionType
		{
            TriggerAction_None,
            TriggerAction_InvokeSkillEffect,										// 执行技能Effect
		}

		/// <summary>
		/// None is 0, Context 1, Source 2, Target 3.
		/// </summary>
		public enum TriggerActionTargetType
		{
            TriggerAcTarType_None,													// 无
            TriggerAcTarType_Context,												// 触发体
            TriggerAcTarType_Source,												// 源
            TriggerAcTarType_Target,												// 目标
		}
		/// <summary>
		/// Six comparison operators with values 0 to 5: Equal is 0, Greater is 1, and NotEqual is
		/// 5.
		/// </summary>
		public enum TriggerConditionCompareType
		{
            TriggerCondCmp_Equal,													// ==
            TriggerCondCmp_Greater,													// >
            TriggerCondCmp_GreaterEqual,											// >=
            TriggerCondCmp_Less,													// <
            TriggerCondCmp_LessEqual,												// <=
            TriggerCondCmp_NotEqual,												// !=
		}
		/// <summary>
		/// TriggerData casts its TriggerEvent attribute here. For example, 3 selects
		/// TriggerEvent_Damage (None 0, ActorDead 1, ActorRelive 2, Damage 3), and AIDestory is 15.
		/// </summary>
		public enum TriggerEvent
		{
            TriggerEvent_None,														// 忽略
            TriggerEvent_ActorDead,													// 死亡
            TriggerEvent_ActorRelive,												// 复活
            TriggerEvent_Damage,													// 伤害
            TriggerEvent_UseSkillSuccess,											// 技能释放成功
            TriggerEvent_UseSkillEnd,												// 技能释放结束
            TriggerEvent_Heal,														// 治疗
            TriggerEvent_ActorActionChange,											// 身体动作改变
            TriggerEvent_Miss,														// 未命中
            TriggerEvent_HitTarget,													// 击中敌人
            TriggerEvent_TagCount,													// Tag数目
            TriggerEvent_UseSkillKey,												// 技能按键
            TriggerEvent_AddAbnormal,                                               // 添加异常状态
            TriggerEvent_VisibleChange,                                             // 可见性改变
            TriggerEvent_ActorDeadPro,												// 死亡PROCESS，主要处理在Dead状态死亡时的属性变更
            TriggerEvent_AIDestory,                                                 // AI释放
        }

    }
}
