/*
 * Numbers effect quality levels from 1 upward; the alias names reuse the same values.
 */
using UnityEngine;

namespace galvaTra.FX
{
    /// <summary>
    /// 特效品质
    /// </summary>
    public enum EffectQuality : int
    {
        /// <summary>
        /// 简陋
        /// </summary>
        SIMPLE = 1,
        /// <summary>
        /// 好
        /// </summary>
        GOOD,
        /// <summary>
        /// 漂亮
        /// </summary>
        BEAUTIFUL,
        // The spellings other files use for the same levels; EQ_VeryHigh is a level above them.
        Qulity_Low = SIMPLE,
        EQ_Middle = GOOD,
        EQ_High = BEAUTIFUL,
        /// <summary>
        /// Takes 4, one past EQ_High, because it follows an alias equal to BEAUTIFUL, which is 3.
        /// </summary>
        EQ_VeryHigh,
    }
}
