/*
 * Gray loading mask with a background and a loading indicator, both taken from
 * XDataLoadingGrayPanel in Awake. Show and Hide first call Reset, which turns both parts on again
 * but keeps the background off while LevelInfoManager reports observer mode. UpdateShow and the
 * timed Show go straight to base.Show, so they skip Reset; the label type then hides both parts.
 */
using System.Collections;
using UnityEngine;

public class LoadingGrayPanel : NGUIBasePanel
{
    private GameObject objBg;
    private GameObject objLoading;

    public override void Show()
    {
        Reset();
        base.Show();
    }

    public override bool Hide()
    {
        Reset();
        return base.Hide();
    }

    protected override void Awake()
    {
        XDataLoadingGrayPanel data = this.GetComponent<XDataLoadingGrayPanel>();
        if (data != null)
        {
            this.enabled = data.enabled;
            objBg = data.Background;
            objLoading = data.Loading;
        }

        base.Awake();
    }

    public void UpdateShow(LoadingShowType type)
    {
        // Other show types leave the children as the last Reset set them.
        base.Show();

        if (type == LoadingShowType.LoadingShowType_Label)
        {
            if (objBg != null)
            {
                objBg.SetActive(false);
            }

            if (objLoading != null)
            {
                objLoading.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 带时间的遮罩 到时后自动隐藏
    /// </summary>
    public void Show(float waitTime)
    {
        base.Show();
        // Stopping by name first means only the latest wait counts, so an earlier timer can't hide
        // the panel early.
        StopCoroutine("WaitTime");
        StartCoroutine("WaitTime", waitTime);
    }

    IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        Hide();
    }

    /// <summary>
    /// 重置表现
    /// </summary>
    public void Reset()
    {
        if (objBg != null)
        {
            objBg.SetActive(true);
        }

        if (objLoading != null)
        {
            objLoading.SetActive(true);
        }

        if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            if (objBg != null)
            {
                objBg.SetActive(false);
            }
        }
    }
}
