/*
 * Holds inspector-set animation name lists for looping idle, extension and ending clips.
 */
using UnityEngine;

public class AnimationCfg: MonoBehaviour
{
    //循环动画(待机动画实现)
    public string[] Animations;
    //扩展动画
    public string[] AnimationsEx;
    //结尾动画
    public string[] AnimationsEnd;
}
