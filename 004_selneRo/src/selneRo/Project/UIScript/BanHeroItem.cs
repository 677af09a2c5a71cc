/*
 * Shows one banned-hero slot of the ban phase. Awake copies teamType, slotIndex and heroIcon from
 * an XDataBanHeroItem component when one is present. OnEnable then looks up that team's slot in
 * the ban model and subscribes to its hero ID and confirm state, so those two fields must be set
 * before the component is enabled. OnDisable unsubscribes from the same slot. A hero ID change
 * loads or clears the icon texture, and a confirm change tints the icon white or gray.
 */
namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using UnityEngine;
	using UnityEngine.Events;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using cybeZo;

	/// <summary>
	/// 界面上的禁用英雄头像项.
	/// </summary>
	public class BanHeroItem : MonoBehaviour 
	{
		public TeamType teamType = TeamType.TT_Mine;
		public int slotIndex = 0;
		public UITexture heroIcon;
        
        void Awake()
        {
            XDataBanHeroItem pXDataBanHeroItem = GetComponent<XDataBanHeroItem>();
            if (null != pXDataBanHeroItem)
            {
                this.enabled = pXDataBanHeroItem.enabled;
                this.teamType = (TeamType)pXDataBanHeroItem.teamType;
                this.slotIndex = pXDataBanHeroItem.slotIndex;
                this.heroIcon = pXDataBanHeroItem.heroIcon;
            }
        }

		void OnEnable()
		{
			InitEvent();
		}

		void InitEvent()
		{
			var bannedInfo = TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetBannedInfo();
			var slot = bannedInfo.GetBanSlot(teamType, slotIndex);
			// If no slot exists for this team and index, nothing is subscribed and the icon is
			// never updated.
			if(null != slot)
			{
				slot.AddSelectHeroIDListener(OnSelectBanHeroChanged);
				slot.AddConfirmStateListener(OnConfirmStateChanged);
			}
		}

		void RemoveEvent()
		{
			var bannedInfo = TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetBannedInfo();
			var slot = bannedInfo.GetBanSlot(teamType, slotIndex);
			if(null != slot)
			{
				slot.RemoveConfirmStateListener(OnConfirmStateChanged);
				slot.RemoveSelectHeroIDListener(OnSelectBanHeroChanged);
			}
		}

		void OnSelectBanHeroChanged(int cur, int last)
		{
			var heroid = cur;

			// IDs of zero or below mean the slot is empty, so the texture is cleared.
			if(heroid <= 0)
			{
				if(null != heroIcon)
				{
					heroIcon.mainTexture = null;
				}
			}
			else
			{
				// The texture arrives through a callback, so heroIcon is checked again when it
				// lands.
				HeroPictureManager.Instance.GetHeroHeadTexture2(heroid,
					(UnityEngine.Texture2D tex) =>
				   {
					   if (null != heroIcon)
					   {
						   heroIcon.mainTexture = tex;
					   }
				   }
				);
			}
		}


		void OnConfirmStateChanged(bool cur, bool last)
		{
			var isReady = cur;
			bool isGray = !isReady;
			ShowItemGray(isGray);
		}


		void OnDisable()
		{
			RemoveEvent();
		}

		void ShowItemGray(bool gray)
		{
			if (heroIcon)
			{
				// A confirmed slot (cur true) shows white and an unconfirmed one shows gray.
				heroIcon.color = (!gray) ? Color.white : Color.gray;
			}
		}
	}
}
