/*
 * Holds the settings of one AI-driven object or character. It has nested enums that name its
 * modes, private serialized fields that hold the values, and a property for each field. No logic
 * is added: every property reads or writes its backing field directly, and nothing checks ranges
 * or combinations of values. Ten setters are internal, so only the same assembly can change those
 * values, and the two effect lists have getters only. With [Serializable] on the class and
 * [SerializeField] on its private fields, Unity can store and restore the values, but the common
 * flag has no such attribute and is not among them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



namespace evvaRa.Charactor.ConcreteCharactor.AICharactor
{
	/// <summary>
	/// Unity stores enum fields by their numeric value. Changing an existing member's number in any
	/// nested enum therefore changes what already-saved data means, while adding new numbers does
	/// not.
	/// </summary>
	[Serializable]
	public class AICharactorData : CharactorData
	{
		/// <summary>
		/// DataType Define Begin
		/// 角色状态结构定义枚举
		/// <summary>
		public enum TeamRenderType
		{
			TeamRender_None = 0, // 默认不需要特效处理模式
			TeamRender_Color = 1, // 只处理颜色的模式
			TeamRender_Visible = 2, // 处理可见和不可见的模式
			/// <summary>
			/// Max equals the count of real modes, three, numbered 0 to 2, so it can bound a range
			/// check or loop over them.
			/// </summary>
			TeamRender_Max = 3, //添加 新的明确加到上面来
		}
		/// <summary>
		/// Team敌方、我方、自己
		/// <summary>
		public enum CollidTeamType
		{
			CollidTeam_Enmy = 0, // 敌方
			CollidTeam_Friend = 1, // 我方
			CollidTeam_All = 2, // 所有人
			CollidTeam_Self = 3, // 自己
		}

		/// <summary>
		/// Range类型 ，不同形态对应着逻辑不同
		/// <summary>
		public enum CollidRangeType
		{
			/// <summary>
			/// Collid_None is 2, after the two shapes. A collision-shape field that was never set
			/// holds 0, which reads as Collid_Circle, not None.
			/// </summary>
			Collid_Circle = 0,
			Collid_Rect = 1,
			Collid_None = 2,
		}

		/// <summary>
		/// 碰撞AITYPE
		/// <summary>
		public enum AiobjectType
		{
			/// <summary>
			/// AITYPE_None is 0, so it is the value of an unset ObjectClass. The other members run
			/// without gaps from 1 to 10.
			/// </summary>
			AITYPE_None = 0,
			AITYPE_TraceAIObject = 1,
			AITYPE_FireManAICharactor = 2,
			AITYPE_ControllerCharactor = 3,
			AITYPE_TimMushroomAICharactor = 4,
			AITYPE_DamageTransmitAIObject = 5,
			AITYPE_YunshiAIObject = 6,
			AITYPE_AbsorbAIObject = 7,
			AITYPE_HookAICharactor = 8,
			AITYPE_SkillAIObject = 9,
			AITYPE_DamageLUATransmitAICharactor = 10,
		};
		/// <summary>
		/// 发射类型服务器驱动
		public enum WhereBrithModel
		{
			// 以自己的身体为基础发射
			Brith_SelfBody = 0,
			// 随鼠标位置进行发射
			Brith_Mouse = 1,
			// 以选中目标的位置进行发射,不自动追踪
			Brith_TargetBody = 2,
			// 自己的身体位置点进行发射
			Brith_AfterSelfBody = 3,
			// 发射到某个确定的位置 --> 除了释放时间，是一个纯技能特效
			Brith_LocPostion = 4,
			// 以自己身体为中心的随机范围发射点
			Brith_RandomSelfBodyPostion = 5,
			// 随鼠标位置为中心的随机范围发射点
			Brith_RandomMousePostion = 6,
			// 以选中目标的位置为中心的随机范围发射点
			Brith_RandomTargetBodyPostion = 7,
			// 以选中地面点的随机范围发射点
			Brith_RandomLocPostion = 8,
		}
		/// <summary>
		/// 销毁效果Range类型 ，不同形态对应着逻辑不同
		/// <summary>
		public enum DestroyEffectRangeType
		{
			/// <summary>
			/// 销破以自身为鏞心的周围圆
			/// </summary>
			DestroyEffectRangeType_Circle = 0,
			/// <summary>
			/// 以碰撞位置为鏞心的周圆
			/// </summary>
			DestroyEffectRangeType_Target = 1,
			/// <summary>
			/// 以自身位置长宽的一个矩
			/// </summary>
			DestroyEffectRangeType_Rect = 2,
			/// <summary>
			/// 以自己为0°角的矩范
			/// </summary>
			DestroyEffectRangeType_NCircle = 3,
			/// <summary>
			/// 移动材终点为中心旋转矩范围
			/// 移动方向为主方向</summary>
			DestroyEffectRangeType_NRect = 4,
			/// <summary>
			/// 移动材终点为中心不旋转矩范围
			/// </summary>
			DestroyEffectRangeType_PRect = 5,
		}

		/// <summary>
		/// The numbers have a gap: Target_None is 8, so 6 and 7 name no rule. A stored 6 or 7 reads
		/// back as an unnamed value, and an unset field reads as Target_Self.
		/// </summary>
		public enum FristFindTargetRule
		{
			Target_Self = 0,
			Target_Hero = 1,
			Target_Solider = 2,
			Target_Tower = 3,
			Target_CloseDistance = 4,
			Target_CurEnemy = 5,
			Target_None = 8,
		};

		/// <summary>
		/// 招AI类型，导致不同的的留对应不同的AI上限
		/// <summary>
		public enum MutuallyAIType
		{
			MuTuAlly_None = 0,
			MuTually_SameAll = 1,
			MuTually_SameID = 2,
		}

		public enum AIEffectType
		{
			Effect_None = 0, // 无特效
			Effect_Halo = 1, // 光环类型
			Effect_Felted = 2, // 掩藏类型(判定隐藏元素未被视野)
			Effect_CleanOut = 3, // 视野类型(判定某个Unit被隐藏)
			Effect_Bump = 4, // 震动/屏幕
		}
		/// <summary>
		/// 显示阵营
		/// </summary>
		public enum ShowEffectTeamType
		{
			/// <summary>
			/// ShowEffect_All is 0, so an unset display-team field shows the effect to all.
			/// </summary>
			ShowEffect_All = 0,
			ShowEffect_OnlySelf = 1,
			ShowEffect_OnlyTeam = 2,
			ShowEffect_OnlyEnemy = 3,
		}

		/// <summary>
		/// DataType Define End
		/// 
		/// Member Define Begin
		/// </summary>
		[SerializeField]
		private float m_fCollsion;
		/// <summary>
		/// Holds an AiobjectType value, not text, and is read and written through ObjectClass.
		/// </summary>
		[SerializeField]
		private AiobjectType m_strObjeClass;
		[SerializeField]
		private float m_fSpeed;
		[SerializeField]
		private bool m_bUseGravity;
		[SerializeField]
		private float m_fAngle;
		[SerializeField]
		private string m_strObjDummy;
		[SerializeField]
		private string m_strSelfCollisionDummy;

		/// <summary>
		/// An unset value is 0, which reads as Brith_SelfBody.
		/// </summary>
		[SerializeField]
		private WhereBrithModel m_BrithModel;

		[SerializeField]
		private float m_fMaxDist;
		/// <summary>
		/// The start, loop and end effect ids are plain ints, and this class does not check them
		/// against any table.
		/// </summary>
		[SerializeField]
		private int m_iStartFX;
		[SerializeField]
		private int m_iLoopFX;
		[SerializeField]
		private int m_iEndFX;

		/* 增加循环时间（每循环XX秒 执行一次这个技能效果） */
		[SerializeField]
		private float m_LoopEffectTime;

		/* 碰撞循环特效 */
		//PVEchongfengbaotou_Circle  在范围内的待撞中（以一定的周期释放）
		//PVEchongfengbaotou_Rect :     在发射过程中的，（以一定的周期释放）
		[SerializeField]
		private List<int> m_ListLoopSkillEffects = new List<int>();

		/* 增加在消失的时候的特效－》绑定VO的销毁时间 */
		//PVEchongfengbaotou_Circle  在范围内的待撞中（以一定的周期释放）
		//PVEchongfengbaotou_Rect :     每次撞击的时候
		[SerializeField]
		private int m_iEffect;

		/// <summary>
		/// Life time and flying distance are stored exactly as given, and zero or negative values
		/// are not rejected here.
		/// </summary>
		[SerializeField]
		private float m_fLifeTime;
		[SerializeField]
		private float m_fFlyingDistance;

		/// <summary>
		/// TGT 的 NormalAttack 属性定义
		/// </summary>
		[SerializeField]
		private bool m_bUseNormalAttack;

		/// <summary>
		/// TGT 的 MoveType 属性定义
		/// </summary>
		[SerializeField]
		private int m_iMoveType;

		/// <summary>
		/// TGT 的 MaxHitNum 属性定义
		/// </summary>
		[SerializeField]
		private int m_iMaxCollCount;

		/// <summary>
		/// TGT 的 Mask
		/// </summary>
		[SerializeField]
		private int m_iCollisionMask;

		/// <summary>
		/// TGT 的 AttributeEndType 属性定义
		/// </summary>
		[SerializeField]
		private CollidTeamType m_eCollidTeamType;

		/// <summary>
		/// This list, like the loop-effect list above, starts as an empty list. A newly constructed
		/// instance therefore returns a non-null list from its getter.
		/// </summary>
		[SerializeField]
		private List<int> m_ListDestroySkillEffects = new List<int>();

		[SerializeField]
		private DestroyEffectRangeType m_eDestroyRangeType;
		[SerializeField]
		private float m_fDestroyEffectRange;

		/// <summary>
		/// 属性最大目标撞击数 ，区别于 撞的对象类型，只是一种对数量的附加处理 对应的CampTarMask 中的 effectType
		/// </summary>
		[SerializeField]
		private int m_TargetMaxCounter = 0;
		/// <summary>
		/// 添加属性效果目标所掩码 对应的CampTarMask 中的 Mask
		/// </summary>
		[SerializeField]
		private int m_TargetMasker = 0;

		/// <summary>
		/// KEY     多项自配加值
		/// <summary>
		[SerializeField]
		private float m_fCollidExtraRange;

		/// <summary>
		/// Key    碰撞类型
		/// <summary>
		[SerializeField]
		private CollidRangeType m_eCollidRangeType;

		/// <summary>
		/// Key         当前对象 队伍
		/// <summary>
		[SerializeField]
		private bool m_bCollidSamePlayer;

		/// <summary>
		/// 招实体作用目标类型------- 切换到 Target情况下所对应的 测试 类型
		/// <summary>
		[SerializeField]
		private CollidTeamType m_TargetTeamType;

		/// <summary>
		/// AI 第一目标选择规则
		/// <summary>
		[SerializeField]
		private FristFindTargetRule m_FristTargetRule;

		/// <summary>
		/// 自动寻找目标的半径
		/// <summary>
		[SerializeField]
		private int m_FindTargetRadius;

		/// <summary>
		/// 当前使用的AI行为树脚本
		/// <summary>
		[SerializeField]
		private string m_strLuaPath;

		/// <summary>
		/// AI互斥类型
		/// <summary>
		[SerializeField]
		private MutuallyAIType m_MutuAItype;

		/// <summary>
		/// 当前场景留存，同类AI 或者 同ID的AI存活的数量
		/// <summary>
		[SerializeField]
		private int m_SameSceneMaxCounter;

		/// <summary>
		/// Although it is read through IsHalo, this field holds one of the five AIEffectType modes,
		/// not a yes/no value.
		/// </summary>
		[SerializeField]
		private AIEffectType m_bHalo;
		[SerializeField]
		private float m_fHaloLoopTime;

		/// <summary>
		/// Lua 定义表
		/// <summary>
		[SerializeField]
		private int m_fUniqueAIObjClass;

		/// <summary>
		/// The display-team, felted-mask and minimap fields hold an enum, an int and a bool
		/// respectively, whatever their prefixes suggest.
		/// </summary>
		[SerializeField]
		private ShowEffectTeamType m_fShowEffectTeamType;
		[SerializeField]
		private int m_fFeltedMaskType;
		[SerializeField]
		private bool m_fIsOnShowMiniMap;
		[SerializeField]
		private TeamRenderType m_eTeamRender = TeamRenderType.TeamRender_None;

		[SerializeField]
		private bool m_bHaloSamePlayer;

        /// <summary>
        /// Starts at 0 unless set or stored otherwise.
        /// </summary>
        [SerializeField]
        private int m_FogRange = 0;        // 遮蔽范围

        /// <summary>
        /// Holds a float even though its prefix is i. Outside this assembly it can only be read,
        /// because the ChangeStateTime setter is internal.
        /// </summary>
        [SerializeField]
        private float m_iChangeStateTime = 0;  // 生命状态转换时间

        /// <summary>
		/// 当前技能是否是通用的, 如果是通用的则在外部逻辑不能够进行删除操作， 通过等级和ID的修改参数进行调整
		/// </summary>
		private bool m_Common = false;

		/// <summary>
		/// Member Define End
		/// </summary>
		protected AICharactorData() : base() { }
		/// <summary>
		/// Passes the role id straight to the base constructor and adds no setup of its own. The
		/// protected parameterless constructor above lets derived classes construct without an id.
		/// </summary>
		public AICharactorData(int iRoleID)
			: base(iRoleID)
		{
		}
		/// <summary>
		/// Property  Fun   Begin
		/// </summary>
		public float Collsion
		{
			get
			{
				return m_fCollsion;
			}
			set
			{
				m_fCollsion = value;
			}
		}
		public AiobjectType ObjectClass
		{
			get
			{
				return m_strObjeClass;
			}
			set
			{
				m_strObjeClass = value;
			}
		}
		public float Speed
		{
			get
			{
				return m_fSpeed;
			}
			set
			{
				m_fSpeed = value;
			}
		}
		public bool UseGravity
		{
			get
			{
				return m_bUseGravity;
			}
			set
			{
				m_bUseGravity = value;
			}
		}
		public float Angle
		{
			get
			{
				return m_fAngle;
			}
			set
			{
				m_fAngle = value;
			}
		}
		public string ObjectDummy
		{
			get
			{
				return m_strObjDummy;
			}
			set
			{
				m_strObjDummy = value;
			}
		}
		public string SelfCollisionDummy
		{
			get
			{
				return m_strSelfCollisionDummy;
			}
			set
			{
				m_strSelfCollisionDummy = value;
			}
		}
		public WhereBrithModel BrithModel
		{
			get
			{
				return m_BrithModel;
			}
			set
			{
				m_BrithModel = value;
			}
		}
		public float MaxDistance
		{
			get
			{
				return m_fMaxDist;
			}
			set
			{
				m_fMaxDist = value;
			}
		}
		public int StartFX
		{
			get
			{
				return m_iStartFX;
			}
			set
			{
				m_iStartFX = value;
			}
		}
		public int LoopFX
		{
			get
			{
				return m_iLoopFX;
			}
			set
			{
				m_iLoopFX = value;
			}
		}
		public int EndFX
		{
			get
			{
				return m_iEndFX;
			}
			set
			{
				m_iEndFX = value;
			}
		}

		/// <summary>
		/// There is no setter. Callers add or remove effect ids on the returned list itself, and
		/// the field sees those changes because the getter returns the same list object each time.
		/// </summary>
		public List<int> LoopSkillEffects
		{
			get
			{
				return m_ListLoopSkillEffects;
			}
		}

		public float LoopEffectTime
		{
			get { return m_LoopEffectTime; }
			set { m_LoopEffectTime = value; }
		}

		public int Effect
		{
			get
			{
				return m_iEffect;
			}
			set
			{
				m_iEffect = value;
			}
		}
		public float LifeTime
		{
			get
			{
				return m_fLifeTime;
			}
			set
			{
				m_fLifeTime = value;
			}
		}
		public float FlyingDistance
		{
			get
			{
				return m_fFlyingDistance;
			}
			set
			{
				m_fFlyingDistance = value;
			}
		}
		public bool UseNormalAttack
		{
			get
			{
				return m_bUseNormalAttack;
			}
			set
			{
				m_bUseNormalAttack = value;
			}
		}
		/// <summary>
		/// This setter and the setters for collision count, mask, collision team, destroy range
		/// type and destroy range are internal, so code outside the assembly can only read these
		/// values.
		/// </summary>
		public int MoveType
		{
			get
			{
				return m_iMoveType;
			}
			internal set
			{
				m_iMoveType = value;
			}
		}
		public int MaxCollisionCount
		{
			get
			{
				return m_iMaxCollCount;
			}
			internal set
			{
				m_iMaxCollCount = value;
			}
		}
		public int CollisionMask
		{
			get
			{
				return m_iCollisionMask;
			}
			internal set
			{
				m_iCollisionMask = value;
			}
		}

		/// <summary>
		/// An unset value is 0, which reads as CollidTeam_Enmy.
		/// </summary>
		public CollidTeamType CollidTeam
		{
			get
			{
				return m_eCollidTeamType;
			}
			internal set
			{
				m_eCollidTeamType = value;
			}
		}

		/// <summary>
		/// Like LoopSkillEffects, this property has no setter: contents are changed on the returned
		/// list, and the list reference itself cannot be replaced.
		/// </summary>
		public List<int> DestroySkillEffects
		{
			get
			{
				return m_ListDestroySkillEffects;
			}
		}

		public DestroyEffectRangeType DestroyRangeType
		{
			get
			{
				return m_eDestroyRangeType;
			}
			internal set
			{
				m_eDestroyRangeType = value;
			}
		}
		public float DestroyEffectRange
		{
			get
			{
				return m_fDestroyEffectRange;
			}
			internal set
			{
				m_fDestroyEffectRange = value;
			}
		}
		/// <summary>
		/// Both the target counter and the target mask start at 0 and have public setters, unlike
		/// the collision mask and collision count above.
		/// </summary>
		public int TargetMaxCounter
		{
			get { return m_TargetMaxCounter; }
			set { m_TargetMaxCounter = value; }
		}
		public int TargetMasker
		{
			get { return m_TargetMasker; }
			set { m_TargetMasker = value; }
		}
		/// <summary>
		/// The extra range, collision shape and same-player flag all have internal setters.
		/// </summary>
		public float CollidExtraRange
		{
			get { return m_fCollidExtraRange; }
			internal set { m_fCollidExtraRange = value; }
		}
		public CollidRangeType CollidType
		{
			get { return m_eCollidRangeType; }
			internal set { m_eCollidRangeType = value; }
		}
		public bool CollidSamePlayer
		{
			get { return m_bCollidSamePlayer; }
			internal set { m_bCollidSamePlayer = value; }
		}

		public CollidTeamType TargetTeamType
		{
			get
			{
				return m_TargetTeamType;
			}
			set
			{
				m_TargetTeamType = value;
			}
		}

		/// <summary>
		/// An unset value is 0, which reads as Target_Self.
		/// </summary>
		public FristFindTargetRule FristTargetRule
		{
			get
			{
				return m_FristTargetRule;
			}
			set
			{
				m_FristTargetRule = value;
			}
		}

		/// <summary>
		/// The radius is an int, so fractional radii cannot be stored.
		/// </summary>
		public int FindTargetRadius
		{
			get
			{
				return m_FindTargetRadius;
			}
			set
			{
				m_FindTargetRadius = value;
			}
		}

		public string LuaPath
		{
			get
			{
				return m_strLuaPath;
			}
			set
			{
				m_strLuaPath = value;
			}
		}

		public MutuallyAIType MutuAItype
		{
			get
			{
				return m_MutuAItype;
			}
			set
			{
				m_MutuAItype = value;
			}
		}

		public int SameSceneMaxCounter
		{
			get
			{
				return m_SameSceneMaxCounter;
			}
			set
			{
				m_SameSceneMaxCounter = value;
			}
		}
		/// <summary>
		/// Returns the AIEffectType mode, not a bool, so checks must compare it with a specific
		/// member such as Effect_Halo.
		/// </summary>
		public AIEffectType IsHalo
		{
			get
			{
				return m_bHalo;
			}
			set
			{
				m_bHalo = value;
			}
		}
		public float HaloLoopTime
		{
			get
			{
				return m_fHaloLoopTime;
			}
			set
			{
				m_fHaloLoopTime = value;
			}
		}

		/// <summary>
		/// Returns the int stored in m_fUniqueAIObjClass.
		/// </summary>
		public int UniqueAIObjClass
		{
			get
			{
				return m_fUniqueAIObjClass;
			}
			set
			{
				m_fUniqueAIObjClass = value;
			}
		}
		public ShowEffectTeamType ShowEffectType
		{
			get
			{
				return m_fShowEffectTeamType;
			}
			set
			{
				m_fShowEffectTeamType = value;
			}
		}
		public int FeltedMaskType
		{
			get
			{
				return m_fFeltedMaskType;
			}
			set
			{
				m_fFeltedMaskType = value;
			}
		}
		public bool IsOnShowMiniMap
		{
			get
			{
				return m_fIsOnShowMiniMap;
			}
			set
			{
				m_fIsOnShowMiniMap = value;
			}
		}
		/// <summary>
		/// Starts as TeamRender_None unless it is set or restored from stored data.
		/// </summary>
		public TeamRenderType DifferTeamRenderType
		{
			get
			{
				return m_eTeamRender;
			}
			set
			{
				m_eTeamRender = value;
			}
		}
		public bool HaloSamePlayer
		{
			get
			{
				return m_bHaloSamePlayer;
			}
			set
			{
				m_bHaloSamePlayer = value;
			}
		}

        public int FogRange
        {
            get
            {
                return m_FogRange;
            }
            set
            {
                m_FogRange = value;
            }
        }

        /// <summary>
        /// The getter is public and the setter is internal, matching the other limited values.
        /// </summary>
        public float ChangeStateTime
        {
            get
            {
                return m_iChangeStateTime;
            }
            internal set
            {
                m_iChangeStateTime = value;
            }
        }

        /// <summary>
        /// The backing field has no [SerializeField], so the value is not among the stored values,
        /// and a new instance starts with it false.
        /// </summary>
        public bool IsCommon
		{
			get
			{
				return m_Common;
			}
			set
			{
				m_Common = value;
			}
		}
	}
}
