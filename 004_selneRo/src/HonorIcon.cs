/*
 * Renders an honor badge made of a medal texture and a row of star textures taken from the
 * children of HonorStarRoot. SetHonorIcon stores the icon id, then sets ZoneLevel, whose setter
 * loads the medal and star textures for that id, then sets Level, which shows that many stars and
 * asks the star root's UICenterShow to reposition. Awake copies references from XDataHonorIcon and
 * then collects the star textures, so calls made before Awake find no stars.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.HonorData;

public class HonorIcon : MonoBehaviour
{
    public UITexture HonorMedalTexture;
    public Transform HonorStarRoot;//星星父节点;
    private List<UITexture> mListStarTexture = new List<UITexture>();
    /// <summary>
    /// Starts at -1 so that the first assignment of any other level counts as a change.
    /// </summary>
    private int iLevel = -1;
    private int iZoneLevel = -1;
    private string IconID = string.Empty;
    private UICenterShow _CenterShow;
    private bool _bInit = false;

    public int Level
    {
        set
        {
            // Only a changed level redraws; the value is cached even when _ShowHonorLevel returns
            // early, so assigning it again later does nothing.
            if (iLevel != value)
            {
                iLevel = value;
                _ShowHonorLevel(value);
                _UpdateShow();
            }
        }
    }

    public int ZoneLevel
    {
        set
        {
            // Unlike Level, this always reloads textures, using the IconID already stored.
            iZoneLevel = value;
            _ShowHonorZoneLevel(IconID);
        }
    }

    /// <summary>
    /// 设置荣誉级别和奖章类型。
    /// </summary>
    public void SetHonorIcon(int level, int zoneLevel, string strIconId)
    {
        IconID = strIconId;
        this.ZoneLevel = zoneLevel;
        this.Level = level;
    }

    /// <summary>
    /// 根据图标ID，显示荣誉标志
    /// </summary>
    private void _ShowHonorZoneLevel(string strIconId)
    {
        string strmdelname = string.Empty;
        string strstarname = string.Empty;
        int iTemp = 0;
        // A non-numeric id, or an id without image data, leaves the current textures unchanged;
        // when data is found, every star gets the same texture.
        if (int.TryParse(strIconId, out iTemp))
        {
            HonorImageData hotdata = null;
            if (HonorDataImageManager.GetInstance().GetImageDateByID(iTemp, ref hotdata))
            {
                strmdelname = hotdata.MedalImageName;
                strstarname = hotdata.StarImageName;
                //显示图标
                if (HonorMedalTexture != null)
                {
                    HonorMedalTexture.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(strmdelname);
                }
                //显示星级
                for (int i = 0; i < mListStarTexture.Count; i++)
                {
                    mListStarTexture[i].mainTexture = HonorImageManager.Instance.GetHonorStarTexture(strstarname);
                }
            }
        }
    }

    /// <summary>
    /// 显示荣誉级别
    /// 不符合条件的隐藏
    /// </summary>
    private void _ShowHonorLevel(int level)
    {
        // A level above the star count leaves the stars as they were. Otherwise the first level
        // stars are shown and the rest hidden, e.g. five stars with level 3 show indexes 0 to 2,
        // and level 0 or below hides them all.
        if (level > mListStarTexture.Count)
        {
            return;
        }

        for (int i = 0; i < mListStarTexture.Count; i++)
        {
            if (i < level)
            {
                GameObject go = mListStarTexture[i].gameObject;
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
            else
            {
                GameObject go = mListStarTexture[i].gameObject;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    private void _UpdateShow()
    {
        if (_CenterShow != null)
        {
            _CenterShow.IsRepositionNow = true;
        }
    }

    void Awake()
    {
        XDataHonorIcon xHonorIcon = GetComponent<XDataHonorIcon>();
        if (xHonorIcon != null)
        {
            this.enabled = xHonorIcon.enabled;
            HonorMedalTexture = xHonorIcon.HonorMedalTexture;
            HonorStarRoot = xHonorIcon.HonorStarRoot;
        }
        //如果没初始化
        if (!_bInit)
        {
            _Init();
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void _Init()
    {
        if (HonorStarRoot != null)
        {
            _CenterShow = HonorStarRoot.GetComponent<UICenterShow>();
            // Star order follows child order under HonorStarRoot.
            for (int i = 0; i < HonorStarRoot.childCount; i++)
            {
                mListStarTexture.Add(HonorStarRoot.GetChild(i).GetComponent<UITexture>());
            }
        }
        _bInit = true;
    }
}
