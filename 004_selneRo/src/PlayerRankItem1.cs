/*
 * Fills one honor-rank row from a PlayerHonorData record. UpdateInfo parses the record's Icon
 * string as an image id, and only when that id differs from the last one does _SetInfo set the
 * medal, star and rank-name visuals, show or hide CharIcon, and write MinLimitation to Num. The
 * character icon texture is refreshed on every call, either from the summoner-icon cache or
 * through a download whose callback reads the cache again. Awake replaces the inspector references
 * with those on an XDataPlayerRankItem1 component when one is attached.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.HonorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;

public class PlayerRankItem1 : MonoBehaviour
{
    public UITexture MedalTexture;
    public UITexture[] StarTextures;
    public UITexture CharIcon;

    public UILabel Num;

    public UISprite RankName;

    /// <summary>
    /// Last image id applied. It starts at 0, so a first record whose Icon parses to 0 never
    /// triggers _SetInfo.
    /// </summary>
    int currentIconId;

    PlayerHonorData mHonorData;

    public void UpdateInfo(PlayerHonorData Info)
    {
        if(Info==null)
        {
            return;
        }
        mHonorData = Info;
        int iconID=0;
        // If Icon is not an integer, or matches the current id, the row keeps its previous labels.
        // For example, two records that share an Icon but differ in MinLimitation leave Num
        // showing the first value.
        if (int.TryParse(Info.Icon, out iconID))
        {
            if (currentIconId != iconID)
            {
                currentIconId = iconID;
                _SetInfo();
            }
        }
        _UpdateIcon();
    }

    void _SetInfo()
    {
        if (mHonorData == null)
            return;
        string _medalImageName = string.Empty;
        string _starImageName = string.Empty;
        HonorImageData _right =null;
        // _right is filled by ref. When the lookup fails, medal, stars and rank name stay
        // unchanged, but the CharIcon toggle and Num below still run.
        if (HonorDataImageManager.GetInstance().GetImageDateByID(currentIconId, ref _right))
        {
            _medalImageName = _right.MedalImageName;
            _starImageName = _right.StarImageName;
            if (null != MedalTexture)
            {
                MedalTexture.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(_medalImageName);
            }

            // Every star slot receives the same star texture.
            for (int i = 0, max = StarTextures.Length; i < max; ++i)
            {
                if (null != StarTextures[i])
                {
                    StarTextures[i].mainTexture = HonorImageManager.Instance.GetHonorStarTexture(_starImageName);
                }
            }

            if (null != RankName)
            {
                RankName.spriteName = _right.RankDesc;
            }
        }
        // CharIcon is shown only on the row whose HonorLevel equals the player's current honor
        // level.
        if (mHonorData.HonorLevel == PlayerRankManager.Instance.GetCurrentHonorData().HonorLevel)
        {
            if (null != CharIcon)
            {
                GameObject charObj = CharIcon.gameObject;
                if (!charObj.activeSelf)
                    charObj.SetActive(true);
            }
        }
        else
        {
            if (null != CharIcon)
            {
                GameObject charObj = CharIcon.gameObject;
                if (charObj.activeSelf)
                        charObj.SetActive(false);
            }
        }
        int number = mHonorData.MinLimitation;
        if (null != Num)
        {
            Num.text = string.Format("{0}", number);
        }
    }

    /// <summary>
    /// The param argument is ignored. The cache is read again, and the texture is assigned only if
    /// it is now present.
    /// </summary>
    void _OnHttpDownloadComplete(object param)
    {
        if (null != CharIcon)
        {
            int serverId = UserData.GetInstance().serverId;
            Texture2D texture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, UserData.GetInstance().charHead.ToString());
            if (null != texture)
                CharIcon.mainTexture = texture;
        }
    }

    void _UpdateIcon()
    {
        if (null != CharIcon)
        {
            int serverId = UserData.GetInstance().serverId;
            Texture2D texture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, UserData.GetInstance().charHead.ToString());
            if (null != texture)
                CharIcon.mainTexture = texture;
            else
            {
                // The request is for charHead plus ".jpg". _OnHttpDownloadComplete assigns the
                // texture when the download finishes.
                SummonerIconMgr.GetInstance().requestGetSummonerIcon(serverId, UserData.GetInstance().charHead + ".jpg", _OnHttpDownloadComplete);
            }
        }
    }

    void Awake()
    {
        XDataPlayerRankItem1 xData = GetComponent<XDataPlayerRankItem1>();

        if (xData != null)
        {
             enabled = xData.enabled;
            MedalTexture = xData.MedalTexture;
            StarTextures = xData.StarTextures;
            CharIcon = xData.CharIcon;
            Num = xData.Num;
            RankName = xData.RankName;
        }
        _Init();
    }

    void _Init()
    {
    }
}
