/*
 * Fills a rank badge (medal texture, star textures, rank-name sprite and score label) from a
 * PlayerHonorData record, and dims or restores it on request. Awake takes the widget references
 * from a companion XDataPlayerRankType component when one is present. Init then looks up the root
 * UIWidget and the optional "Integral" child that holds the score. SetHonorData and SetGodData run
 * the same image lookup by icon ID and differ only in which HonorImageManager texture getters they
 * call. Both share mIconID to skip repeated work, and ResetShow and ResetHide switch the badge
 * between full and dimmed display.
 */
using UnityEngine;
using selneRo.DataManager.HonorData;

public class PlayerRankType : MonoBehaviour
{
	private PlayerRankTypeDefine mRankType;
    //排位等级名字，头像
    private UISprite mRankName;
    private UITexture mMedal;
    //星星
    private UITexture[] mStars;
    //分数
    private UILabel mScore;

    /// <summary>
    /// Icon ID last applied by SetHonorData or SetGodData; it starts at 0, so a record whose Icon
    /// parses to 0 is ignored until another ID has been shown.
    /// </summary>
    private int mIconID;
    private UIWidget mWidget;
    private GameObject mScoreObj;


	// Use this for initialization
	void Awake ()
    {
        // The copy runs before Init so the references are in place before any setter uses them;
        // without the component these private fields stay unset.
        XDataPlayerRankType data = this.GetComponent<XDataPlayerRankType>();
        if(null != data)
        {
            this.enabled = data.enabled;
            mRankName = data.rankName;
            mMedal = data.medal;
            mStars = data.stars;
            mScore = data.score;
        }
        Init();
	}

    void Init()
    {
        Transform transThis = this.transform;
        mWidget = transThis.GetComponent<UIWidget>();
        Transform transScore = transThis.Find("Integral");
        if (null != transScore)
            mScoreObj = transScore.gameObject;
    }

    public void SetHonorData(PlayerHonorData honorData)
    {
        if (null == honorData)
            return;

        //这个Icon对应着HonorHonor.xml中的ID，现在是与Rank.xml中的Icon对应的
        int iconID = 0;
        // A non-numeric Icon leaves the badge as it was, and an ID equal to mIconID redoes
        // nothing, so two calls with Icon "12" refresh only on the first, even if MinLimitation
        // changed in between.
        if (int.TryParse(honorData.Icon, out iconID))
        {
            if (mIconID != iconID)
            {
                mIconID = iconID;
                string medalImageName = string.Empty; //奖章图片名字
                string starImageName = string.Empty;  //星星图片的名字
                HonorImageData imageData = null;
                if (HonorDataImageManager.Instance.GetImageDateByID(mIconID, ref imageData))
                {
                    medalImageName = imageData.MedalImageName;
                    starImageName = imageData.StarImageName;
                    if (null != mMedal)
                    {
                        mMedal.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(medalImageName);
                    }
                    for (int index = 0, length = mStars.Length; index < length; ++index)
                    {
                        if (null != mStars[index])
                        {
                            mStars[index].mainTexture = HonorImageManager.Instance.GetHonorStarTexture(starImageName);
                        }
                    }
                    if (null != mRankName)
                    {
                        mRankName.spriteName = imageData.RankDesc;
                    }
                }
        
                // The score is written even when no image data exists for the ID; with
                // MinLimitation 1500 the label reads "1500".
                int integral = honorData.MinLimitation;
                if (null != mScore)
                {
                    mScore.text = string.Format("{0}",integral);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as SetHonorData but with the God texture getters; since mIconID is shared, a god
    /// call for ID 12 right after an honor call for ID 12 leaves the honor textures in place.
    /// </summary>
    public void SetGodData(PlayerHonorData honorData)
    {
        if (null == honorData)
            return;

        //这个Icon对应着HonorHonor.xml中的ID，现在是与Rank.xml中的Icon对应的
        int iconID = 0;
        if (int.TryParse(honorData.Icon, out iconID))
        {
            if(mIconID != iconID)
            {
                mIconID = iconID;
                string medalImageName = string.Empty; //奖章图片名字
                string starImageName = string.Empty;  //星星图片的名字
                HonorImageData imageData = null;
                if (HonorDataImageManager.Instance.GetImageDateByID(mIconID, ref imageData))
                {
                    medalImageName = imageData.MedalImageName;
                    starImageName = imageData.StarImageName;
                    if (null != mMedal)
                    {
                        mMedal.mainTexture = HonorImageManager.Instance.GetGodMedelTexture(medalImageName);
                    }
                    for (int index = 0, length = mStars.Length; index < length; ++index)
                    {
                        if (null != mStars[index])
                        {
                            mStars[index].mainTexture = HonorImageManager.Instance.GetGodStarTexture(starImageName);
                        }
                    }
                    if (null != mRankName)
                    {
                        mRankName.spriteName = imageData.RankDesc;
                    }
                }       
                      
                int integral = honorData.MinLimitation;
                if (null != mScore)
                {
                    mScore.text = string.Format("{0}", integral);
                }
            }
        }
    }

    public void ResetShow()
    {
        if(null != mWidget)
        {
            mWidget.alpha = 1f;
        }

        if(null != mRankName)
        {
            NGUITools.SetActive(mRankName.cachedGameObject, true);
            mRankName.alpha = 1f;
        }

        if(null != mScoreObj)
        {
            mScoreObj.SetActive(true);
        }
    }

    /// <summary>
    /// Dims the whole widget to 20% alpha and deactivates the rank name and score objects;
    /// ResetShow reverses this and also sets the rank name's own alpha back to 1.
    /// </summary>
    public void ResetHide()
    {
        if(null != mWidget)
        {
            mWidget.alpha = 0.2f;
        }

        if(null != mRankName)
        {
            NGUITools.SetActive(mRankName.cachedGameObject, false);
        }

        if(null != mScoreObj)
        {
            mScoreObj.SetActive(false);
        }
    }    
}
