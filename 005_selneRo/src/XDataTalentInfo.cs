/*
 * Links an array of XDataTalentItem components with name and description labels and frame widgets.
 * It carries four alpha defaults and binds to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataTalentInfo : MonoBehaviour 
{
    /// <summary>
    /// Typed as XDataTalentItem, so each element must be a GameObject carrying that component.
    /// </summary>
    public XDataTalentItem[] talentItems;
    public UILabel TalentName;
    public UILabel TalentDesc;
    public UIWidget[] TalentFrames;

    //标签未激活的时候增加的透明度
    public float ActivedAlpha = 0.15f;

    //标签曾经激活过的时候增加的透明度
    public float CanActivedApha = 0.8f;

    //标签在当前阶段不能激活的透明度
    public float FutureActivedAlpha = 0.4f;

    //标签被锁定的时候增加的透明度
    public float LockAlpha = 0.4f;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
