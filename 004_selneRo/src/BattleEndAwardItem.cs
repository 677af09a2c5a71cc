/*
 * Shows one reward entry on a battle-end screen as a count label, an icon texture and an extra
 * sprite. The widget references are copied in Awake from an XDataBattleEndAwardItem component on
 * the same object. The SetData overloads that take bAutoHide all pass through the count-only
 * overload, so the zero-count auto-hide rule applies to each of them. SetCoinData picks between a
 * "base+bonus" label with mObj shown and a plain signed count with mObj hidden.
 */
using UnityEngine;

public class BattleEndAwardItem : MonoBehaviour
{
    private UILabel mCountLabel;
    private UITexture mIconTex;
    private UISprite mExtraIconSprite;
    /// <summary>
    /// Optional extra object. Only SetCoinData toggles it, showing it exactly when a nonzero bonus
    /// is displayed.
    /// </summary>
    private GameObject mObj;

    public BattleEndAwardType type { get; private set; }

    private void Awake()
    {
        XDataBattleEndAwardItem xdataItem = GetComponent<XDataBattleEndAwardItem>();
        if (xdataItem != null)
        {
            enabled = xdataItem.enabled;
            type = xdataItem.type;
            mCountLabel = xdataItem.count;
            mIconTex = xdataItem.icon;
            mExtraIconSprite = xdataItem.extraIcon;
            mObj = xdataItem.obj;
        }
    }

    /// <summary>
    /// With baseNum 30 and firstWin 10, the label reads "30+10" and mObj is shown. With firstWin 0,
    /// the label reads "+30" and mObj is hidden, and the whole item hides itself if baseNum is also
    /// 0.
    /// </summary>
    public void SetCoinData(int baseNum,int firstWin)
    {
        if (0 != firstWin)
        {
            SetData(baseNum, firstWin);

            if(null != mObj)
            {
                mObj.SetActive(true);
            }
        }
        else
        {
            SetData(baseNum, true);
            if (null != mObj)
            {
                mObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Non-negative counts get a leading plus, so 5 shows "+5" and 0 shows "+0". Negative counts
    /// keep their own minus sign, so -3 shows "-3". Hiding deactivates the entire GameObject, not
    /// just the label.
    /// </summary>
    public void SetData(int count,bool bAutoHide)
    {
        if (mCountLabel)
        {
            if (count >= 0)
                mCountLabel.text = string.Format("+{0}", count);
            else
                mCountLabel.text = count.ToString();
        }

        if (bAutoHide && count == 0)
            Hide();
    }


    /// <summary>
    /// Has no auto-hide, so a "0+0" label stays visible.
    /// </summary>
    public void SetData(int firstNum,int secondNum)
    {
        if (mCountLabel)
        {
            mCountLabel.text = string.Format("{0}+{1}",firstNum,secondNum);
        }
    }

    public void SetData(int count, Texture2D tex,bool bAutoHide)
    {
        SetData(count,bAutoHide);

        if (mIconTex)
        {
            mIconTex.mainTexture = tex;
        }
    }

    public void SetData(int count, string spriteName,bool bAutoHide)
    {
        SetData(count,bAutoHide);

        if (mExtraIconSprite)
        {
            mExtraIconSprite.spriteName = spriteName;
        }
    }

    public void SetData(int count,Texture2D tex, string spriteName,bool bAutoHide)
    {
        SetData(count,tex,bAutoHide);

        if( mExtraIconSprite)
        {
            mExtraIconSprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// Updates only the images and leaves the count label and visibility untouched.
    /// </summary>
    public void SetData( Texture2D tex, string spriteName )
    {
        if (mIconTex)
        {
            mIconTex.mainTexture = tex;
        }

        if (mExtraIconSprite)
        {
            mExtraIconSprite.spriteName = spriteName;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        mIconTex = null;
        mExtraIconSprite = null;
        mCountLabel = null;
        mObj = null;
    }
}
