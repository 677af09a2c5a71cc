/*
 * Draws an honour medal and a row of star textures on NGUI widgets. Awake copies the medal texture
 * and the star root from an XDataHonorInfoDisplay on the same object, then caches the root's
 * UITable and one UITexture per child, in child order. The data overload of ShowInfo turns the
 * numeric icon id into medal and star image names, then hands them to the string overload. That
 * overload sets the medal texture, puts the star texture on every star and sets the visible star
 * count. HonorItem calls MakeMedalSize right after ShowInfo.
 */
using selneRo.DataManager.HonorData;
using cybeZo;
using UnityEngine;

public class HonorInfoDisplay : MonoBehaviour
{
    private Transform mStarRoot;
    private UITable mTable;
    private UITexture[] mStars;
    private UITexture mMedalTex;

    private void Awake()
    {
        var data = GetComponent<XDataHonorInfoDisplay>();
        if (data != null)
        {
            // Init runs even when the data component is missing; the fields then stay null, and
            // each later step skips its widget.
            enabled = data.enabled;
            mMedalTex = data.medal;
            mStarRoot = data.starRoot;
        }

        Init();
    }

    private void Init()
    {
        InitComponent();
        InitData();
    }

    private void InitComponent()
    {
        if (mStarRoot != null)
            mTable = mStarRoot.GetComponent<UITable>();
    }

    private void InitData()
    {
        if (mStarRoot != null)
        {
            var imax = mStarRoot.childCount;
            mStars = new UITexture[imax];
            for (var i = 0; i < imax; i++)
                mStars[i] = mStarRoot.GetChild(i).GetComponent<UITexture>();
        }
    }

    public void ShowInfo(PlayerHonorData data, PlayerRankTypeDefine rankType)
    {
        if (data != null)
        {
            var medalName = string.Empty;
            var starName = string.Empty;
            var imageId = 0;
            var imageIdStr = data.Icon;
            // If Icon is not a number or has no image entry, both names stay empty and the string
            // overload still runs with them, so the star count is updated anyway.
            if (int.TryParse(imageIdStr, out imageId))
            {
                HonorImageData imageData = null;
                if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(imageId, ref imageData))
                {
                    medalName = imageData.MedalImageName;
                    starName = imageData.StarImageName;
                }
            }
            ShowInfo(medalName, starName, data.HonorLevel);
        }
    }

    public void ShowInfo(string medalName, string starName, int honorlevel)
    {
        SetMedal(medalName);
        SetStar(starName);

        SetStarLevel(honorlevel);
    }

    private void SetMedal(string medalName)
    {
        if (mMedalTex != null)
        {
            mMedalTex.mainTexture = HonorImageManager.Instance.GetMedalTexture(medalName);
            mMedalTex.MarkAsChanged();
        }
    }

    public void MakeMedalPixelPerfect()
    {
        if (mMedalTex != null)
        {
            mMedalTex.MakePixelPerfect();
        }
    }

    public void MakeMedalSize(int width, int height)
    {
        if (mMedalTex != null)
        {
            mMedalTex.width = width;
            mMedalTex.height = height;
            mMedalTex.MarkAsChanged();
        }
    }

    private void SetStar(string starName)
    {
        if (mStars != null)
        {
            for (int i = 0, imax = mStars.Length; i < imax; i++)
            {
                mStars[i].mainTexture = HonorImageManager.Instance.GetStarTexture(starName);
                mStars[i].MarkAsChanged();
            }
        }
    }

    private void SetStarLevel(int honorLevel)
    {
        // Stars cycle in groups of three: HonorLevel 0 gives 1 star, 4 gives 2, 5 gives 3 and 6
        // gives 1 again. A negative level yields zero or less, which hides every star. A result
        // larger than the number of star children changes nothing, not even the layout.
        var level = (honorLevel % 3) + 1;
        if (mStars == null || level > mStars.Length)
            return;

        for (int i = 0, imax = mStars.Length; i < imax; i++)
        {
            if (i < level)
            {
                var go = mStars[i].gameObject;
                if (!go.activeSelf)
                    go.SetActive(true);
            }
            else
            {
                var go = mStars[i].gameObject;
                if (go.activeSelf)
                    go.SetActive(false);
            }
        }

        // The refresh and table reposition come after the activation changes, so both work on the
        // new set of visible stars.
        UIHelper.FreshUI(transform);

        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
    }
}
