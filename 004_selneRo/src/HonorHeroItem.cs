/*
 * Shows one hero's head icon in the honor UI and remembers that hero's id and name.
 * UpdateHonorHeroItem looks up the hero's data and changes nothing if none exists; the texture is
 * delivered through a callback from HeroPictureManager. Awake copies the enabled flag and icon
 * reference from an XDataHonorHeroItem component when one is present.
 */
using UnityEngine;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.UIDataManager;
using evvaRa.Charactor;

public class HonorHeroItem : MonoBehaviour
{
    public UITexture HeroIcon;

    private int _curHeroId;
    public int CurHeroID { get { return _curHeroId; } }

    private string _curHeroName = string.Empty;
    public string CurHeroName { get { return _curHeroName; } }

    private void UpdateHonorHeroItem(int heroId)
    {
        DynamicCharactorData dataNode = DynamicCharactorDataMgr.GetInstance().GetData(heroId);
        if(null == dataNode)
        {
            return;
        }
        if (HeroIcon != null)
        {
            HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, delegate(Texture2D tex)
            {
                // HeroIcon is checked again inside the callback in case it has become null by the
                // time the texture arrives.
                if (HeroIcon != null)
                    HeroIcon.mainTexture = tex;
            });
            HeroIcon.MarkAsChanged();
        }
        
        _curHeroId = heroId;
        _curHeroName = dataNode.Name;
    }

    void Awake()
    {
        // xData
        XDataHonorHeroItem xData = GetComponent<XDataHonorHeroItem>();
        if(null != xData)
        {
            this.enabled = xData.enabled;
            HeroIcon = xData.HeroIcon;
        }
    }
}
