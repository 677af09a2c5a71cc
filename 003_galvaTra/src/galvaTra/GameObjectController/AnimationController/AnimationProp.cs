/*
 * Holds a single speed value for animation playback.
 */
using UnityEngine;

namespace galvaTra.GameObjectController.AnimationController
{
    /// <summary>
    /// 动画播放属性
    /// </summary>
    public class AnimationProp
    {
        public float fSpeed;

        public AnimationProp()
        {

        }
    }
}
