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

			HeroPictureManager.Instance.GetHeroSkinHalfBody(CurHeroSkinId, delegate(Texture2D tex)
			{
				// The loader calls back later, so the icon may have been destroyed by then;
				// Unity's null check on the component guards that.
				if (heroSkinIcon)
				{
					this.heroSkinIcon.mainTexture = tex;
				}
			});
		}
	}
}
