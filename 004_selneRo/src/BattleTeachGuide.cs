/*
 * Shows a tip label with an intro animation and hides it with an outro animation, deactivating the
 * object once the outro's length has passed. Show stops pending coroutines first, so a DelayHide
 * started earlier cannot deactivate the newly shown guide.
 */
using UnityEngine;
using System.Collections;
using Project = selneRo.Project;

public class BattleTeachGuide : MonoBehaviour
{

    #region 脚本工具生成的代码
    private Animation mAnim; //用于 背景 文本动画 
    private UILabel lbTips; //文字提示 
    private UILabel lbTitle; //标题 

    #endregion
    string mAnimInStr = "TeachGuideAnimation";
    string mAnimaOutStr = "TeachGuideTuichangAnimation";
    void Awake()
    {
        XDataBattleTeachGuide data = GetComponent<XDataBattleTeachGuide>();
        if ( data!= null)
        {
            mAnim = data.mAnim;
            lbTips = data.lbTips;
            lbTitle = data.lbTitle;
        }
        Init();
    }

    void Init()
    {

    }

    public void Show(string content)
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        if (lbTips)
        {
            lbTips.text = content;
        }
        Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnim, mAnimInStr);
    }

    public void Hide()
    {
        // With no Animation assigned, the object is deactivated after 0.1 seconds.
        float time = 0.1f;
        if (null != mAnim)
        {
            time = mAnim[mAnimaOutStr].length;
            Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnim, mAnimaOutStr);
        }
        StartCoroutine(DelayHide(time));
    }
	
    IEnumerator DelayHide(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
