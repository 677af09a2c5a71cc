/*
 * Shows an honour title label, a medal texture and up to three visible stars. It caches the last
 * title, icon id and star count, so UpdateHonorInfo redraws only what changed. Awake reads the
 * label, medal and star root from an XDataHonorInfoManager and collects the star textures in child
 * order. UpdateHonorInfo stores the rank type before any drawing, because the medal and star
 * lookups read mRankType. SetHonorInfo skips the cache: it redraws the title and images and hides
 * all stars. Star changes end with a table reposition and a MarkAsChanged on the child widgets.
 */
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.HonorData;
using cybeZo;
using UnityEngine;

public class HonorInfoManager : MonoBehaviour
{
    private UILabel lbHonorTitle;
    private UITexture HonorMedal;
    private Transform StarsRoot;
    /// <summary>
    /// Starts at 0, which no non-negative HonorLevel maps to, so the first UpdateHonorInfo draws
    /// the stars.
    /// </summary>
    protected int StarLevel;

    /// <summary>
    /// Empty by default, so an empty incoming title or icon id matches the cache and is not drawn
    /// on the first update.
    /// </summary>
    protected string IconID = string.Empty;
    protected string Title = string.Empty;
    private PlayerRankTypeDefine mRankType;

    private UITable mTable;
    private List<UITexture> mListStarTexture = new List<UITexture>();

    private void Awake()
    {
        var data = GetComponent<XDataHonorInfoManager>();
        if (data != null)
        {
            enabled = data.enabled;
            lbHonorTitle = data.HonorTitle;
            HonorMedal = data.HonorMedal;
            StarsRoot = data.StarsRoot;
        }

        _Init();
    }

    private void _Init()
    {
        _InitComponent();
    }

    private void _InitComponent()
    {
        if (StarsRoot != null)
        {
            mTable = StarsRoot.GetComponent<UITable>();

            mListStarTexture.Clear();
            for (int i = 0; i < StarsRoot.childCount; i++)
            {
                mListStarTexture.Add(StarsRoot.GetChild(i).GetComponent<UITexture>());
            }
        }
    }

    public void UpdateHonorInfo(PlayerHonorData honorData, PlayerRankTypeDefine rankType = PlayerRankTypeDefine.PRTD_Honor)
    {
        if (honorData == null)
        {
            Debug.LogError("The Honor Data is Null");
            return;
        }

        mRankType = rankType;

        var title = honorData.Title;
        if (Title != title)
        {
            Title = title;
            _SetTitle(title);
        }

        var iconId = honorData.Icon;
        if (IconID != iconId)
        {
            IconID = iconId;
            _SetHonorMedalAndStars(iconId);
        }

        // Same mapping as HonorInfoDisplay: HonorLevel 2 gives 3 stars and 3 gives 1. The
        // comparison uses the mapped value, so a change from level 1 to level 4 (2 stars each)
        // causes no redraw.
        var starLevel = (honorData.HonorLevel % 3) + 1;
        if (StarLevel != starLevel)
        {
            StarLevel = starLevel;
            _SetStarsInfo(starLevel);
        }
    }

    public void SetHonorInfo(string strTitle, int iZoneLevel, string strIcon)
    {
        Title = strTitle;
        IconID = strIcon;
        // StarLevel is reset to 0 so that a later UpdateHonorInfo sees a change and shows its
        // stars again.
        StarLevel = 0;
        _SetTitle(strTitle);
        _SetHonorMedalAndStars(strIcon);
        _SetStarsInfo(0);
    }

    private void _SetTitle(string title)
    {
        if (lbHonorTitle != null)
        {
            lbHonorTitle.text = title;
        }
    }

    private void _SetHonorMedalAndStars(string strIconId)
    {
        string medalName = string.Empty, starName = string.Empty;
        int imageId = 0;
        // On an unparsable id or a missing image entry, the medal and star textures keep what they
        // showed before; unlike HonorInfoDisplay, no empty name is applied.
        if (int.TryParse(strIconId, out imageId))
        {
            HonorImageData imgData = null;
            if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(imageId, ref imgData))
            {
                medalName = imgData.MedalImageName;
                starName = imgData.StarImageName;
                if (HonorMedal != null)
                {
                    HonorMedal.mainTexture = HonorImageManager.Instance.GetMedelTexture(medalName, mRankType);
                    HonorMedal.MarkAsChanged();
                }
                for (int i = 0; i < mListStarTexture.Count; i++)
                {
                    mListStarTexture[i].mainTexture = HonorImageManager.Instance.GetStarTexture(starName, mRankType);
                    mListStarTexture[i].MarkAsChanged();
                }
            }
        }
    }

    private void _SetStarsInfo(int level)
    {
        // A level larger than the number of star children returns early and leaves activation and
        // layout untouched; level 0 hides every star.
        if (level > mListStarTexture.Count)
            return;
        for (int i = 0; i < mListStarTexture.Count; i++)
        {
            if (i < level)
            {
                var go = mListStarTexture[i].gameObject;
                if (!go.activeSelf)
                    go.SetActive(true);
            }
            else
            {
                var go = mListStarTexture[i].gameObject;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }

        if (mTable != null)
        {
            mTable.repositionNow = true;
        }

        FreshUI();
    }

    private IEnumerator _UpdateStarsShow()
    {
        yield return new WaitForEndOfFrame();
        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
        FreshUI();
    }

    private void FreshUI()
    {
        // Without an includeInactive argument, GetComponentsInChildren returns only widgets on
        // active objects, so hidden stars are skipped.
        var widgets = transform.GetComponentsInChildren<UIWidget>();
        for (int i = 0, imax = widgets.Length; i < imax; i++)
            widgets[i].MarkAsChanged();
    }
}
