/*
 * One banner slot in the looping wrap. TextureWrapContentPanel calls ShowInfo with a TextureInfo
 * and then sets index, and the slot requests its image by name from HttpTextureManager. A tap
 * jumps by the banner's buttonJump value, and a press pauses the panel's automatic page turning
 * until release.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;

public class TextureWrapContentItem : MonoBehaviour
{
    private UITexture mTexture;
    private TextureWrapContentPanel mWrapPanel;

    private TextureWrapContentPanel.TextureInfo mTexInfo;

    /// <summary>
    /// Set by the panel to the banner's position in its array; the recommend panel reads it to
    /// choose which indicator to light.
    /// </summary>
    public int index { get; internal set; }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitXData();
    }

    private void InitXData()
    {
        XDataTextureWrapContentItem lXData = this.GetComponent<XDataTextureWrapContentItem>();
        if (null != lXData)
        {
            enabled = lXData.enabled;

            mTexture = lXData.texture;
        }
    }

    public void ShowInfo(TextureWrapContentPanel.TextureInfo info)
    {
        if(mWrapPanel == null)
        {
            mWrapPanel = NGUITools.FindInParents<TextureWrapContentPanel>(transform);
        }

        mTexInfo = info;
        //宽高比：638/380
        string lName = info.name;
        // The texture is assigned in the download callback; a callback for a banner this slot no
        // longer shows is ignored.
        HttpTextureManager.GetInstance().GetHttpTexture(info.type, -1, lName, (obj) =>
        {
            if (mTexInfo.name != lName)
            {
                return;
            }
            var t = HttpTextureManager.GetInstance().GetTexture(info.type, -1, lName, 100, 100);
            mTexture.mainTexture = t;
        }, info.url);
    }

    private void OnClick()
    {
        int buttonJump = mTexInfo.buttonJump;
        UIJumpStateManager.GetInstance().OnJump(buttonJump);
    }

    private void OnPress(bool bPress)
    {
        if (mWrapPanel != null)
        {
            if (bPress)
            {
                mWrapPanel.StopAutoTurnPage();
            }
            else
            {
                // Releasing restarts auto-turning, which also sets the next target one page from
                // the current scroll position.
                mWrapPanel.StartAutoTurnPage();
            }
        }
    }
}
