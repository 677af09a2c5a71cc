namespace evvaRa.Animation
{
    /// <summary>
    /// 动作帧数据相关定义
    /// </summary>
    public class AnimationKeyDefine
    {
        /// <summary>
        /// 动作帧类型
        /// </summary>
        public enum KeyType : int
        {
            /// <summary>
            /// Values are stored as ints in serialized data; reordering them changes the meaning of
            /// saved keys.
            /// </summary>
            AnimKeyAction = 0x00, // 动作类型: 技能，普通攻击，受击，擦混，闪避
            AnimKeySkillEffect = 0x01, // 技能特效帧
            AnimKeyAudio = 0x02, // 音效 
            AnimKeyFX = 0x03, // 顿帧 
            AnimLuaFunc = 0x04, // Lua函数
            /// <summary>
            /// Used both as the unset default and as the "any type" wildcard in MoveKeyPercent.
            /// </summary>
            AnimKeyMax = 0x05, // 帧类型最大值 
            // The names the animation key test manager gives these types.
            EKT_Effect = AnimKeySkillEffect,
            EKT_sliense = AnimKeyAudio,
            EKT_Sfx = AnimKeyFX,
        }
        /// <summary>
        /// 动作帧错误类型定义
        /// </summary>
        public enum AddKeyErrorType : int
        {
            /// <summary>
            /// Callers compare against AddKeySuccess; the other values mean nothing was changed.
            /// </summary>
            AddKeyErrorAlreadyExis = 0,// 帧已经添加
            AddKeyNothingChangeds = 1,// 没有任何修改
            AddKeySuccess = 2// 添加动作帧成功
        }
    }
}
