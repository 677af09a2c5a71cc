/*
 * On Awake, hands its runtime type name and game object to CodeUpdateManager's bind.
 */
using UnityEngine;

//自动播放ngui动画-所有子物体上的所有动画
public class XDataAutoPlayNGUITween : MonoBehaviour
{
    void Awake()
    {        
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
   
}
