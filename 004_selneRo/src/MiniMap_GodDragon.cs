/*
 * Animated marker that Show activates and Hide deactivates. Awake copies the enabled flag from
 * XDataMiniMap_GodDragon, destroys that component and caches the Animation on the same object.
 * Show then plays one of two named clips through UIAnimationHelper, chosen by direction.
 */
using UnityEngine;
using selneRo.Project.Helper;

public class MiniMap_GodDragon : MonoBehaviour
{
    #region 字段
    private bool mIsInit = false;
    private Animation mAnimation;

    private string mLeftAnim = "DragonHeadAnim";
    private string mRightAnim = "DragonHeadAnim2";

    public enum DirectionDefine
    {
        Left,
        Right,
    }

    #endregion

    #region Mono

    private void Awake()
    {
        XDataMiniMap_GodDragon data = GetComponent<XDataMiniMap_GodDragon>();
        if (data != null)
        {
            this.enabled = data.enabled;
            Destroy(data);
        }
        Init();
    }

    #endregion

    #region 成员方法

    private void Init()
    {
        InitComponent();
        mIsInit = true;
    }

    private void InitComponent()
    {
        Transform trans = this.transform;
        // The head is this object's own transform, so the Animation is read from the marker
        // itself.
        Transform dragonHead = trans;
        if (dragonHead)
        {
            // Without an Animation component this stays null, and Show only activates the object.
            mAnimation = dragonHead.animation;
        }
    }

    public void Show(DirectionDefine dir)
    {
        // The object is activated before any clip is played, so a shown marker is active even when
        // no Animation exists.
        gameObject.SetActive(true);
        if(dir == DirectionDefine.Left)
        {
            if(mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mLeftAnim, true, 1.0f);
            }
        }
        else if(dir == DirectionDefine.Right)
        {
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mRightAnim, true,1.0f);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    #endregion 成员方法

    private void OnDestroy()
    {
        mAnimation = null;
    }
}
