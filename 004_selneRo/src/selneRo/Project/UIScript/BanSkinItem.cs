using selneRo.Project.Assets.Scripts.UIDataManager;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class BanSkinItem : HeroSkinItem
	{
		public override string GetItemType()
		{
			return "BanSkinItem";
		}

		protected override void ShowSkinIcon()
		{
			// The old texture is cleared first so the previous skin doesn't stay visible while the
			// new half-body picture loads.
			if (heroSkinIcon)
			{
				this.heroSkinIcon.mainTexture = null;
			}

			int requestedSkinId = CurHeroSkinId;
			HeroPictureManager.Instance.GetHeroSkinHalfBody(requestedSkinId, delegate(Texture2D tex)
			{
				// The loader calls back later, so the icon may have been destroyed by then;
				// Unity's null check on the component guards that. A result for a skin this item
				// no longer shows is ignored.
				if (heroSkinIcon && requestedSkinId == CurHeroSkinId)
				{
					this.heroSkinIcon.mainTexture = tex;
				}
			});
		}
	}
}
