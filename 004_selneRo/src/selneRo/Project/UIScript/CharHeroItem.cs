/*
 * Drives one hero icon in a hero list: it loads the head picture, grays the icon when the player
 * does not own the hero, and reacts to selection. UpdateHeroItem stores the store entry, resolves
 * the role through the dynamic character data and fetches the head texture. UpdateOwn decides
 * ownership by searching the user's heroes for the store item id. On selection, the chosen item is
 * ungrayed if unowned, or turned white with its scale and position tweens played forward if owned.
 * Every other item goes back to gray, or to the dim color with reversed tweens.
 */
using UnityEngine;
using selneRo.DataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.UIDataManager;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager;


// 英雄icon Item
namespace selneRo.Project.UIScript
{
    public class CharHeroItem : MonoBehaviour
    {
        public UITexture HeroIcon;
        public GameObject HightLight;
       
        /// <summary>
        /// Ownership flag. The IsOwn setter regrays the icon, while UpdateOwn writes the field and
        /// the gray state directly.
        /// </summary>
        private bool b_own;
        private StoreItem _storeHeroItem;

        /// <summary>
        /// Owned icons that are not selected are tinted half gray; the selected one is white.
        /// </summary>
        Color _clrNoSelect = new Color(0.5f, 0.5f, 0.5f);
        Color _clrSelect = Color.white;

        TweenScale _tweenScale;
        TweenPosition _tweenPosition;

        Transform mTransIcon;

        public StoreItem StoreHeroItem
        {
            get
            {
                return _storeHeroItem;
            }
        }

        public bool IsOwn
        {
            get 
            { 
                return b_own; 
            }
            set 
            { 
                b_own = value;
                _SetGray();
            }
        }

        void Awake()
        {
            XDataCharHeroItem xData = GetComponent<XDataCharHeroItem>();
            if (xData != null)
            {
                this.enabled = xData.enabled;

                HeroIcon = xData.HeroIcon;
                HightLight = xData.HightLight;
            }

            // Expects a child named Icon; both tweens are read from it.
            mTransIcon = this.transform.Find("Icon");
            _tweenScale = mTransIcon.GetComponent<TweenScale>();
            _tweenPosition = mTransIcon.GetComponent<TweenPosition>();
        }

        /// <summary>
        /// Returns early on a null entry or on missing character data. In the second case
        /// _storeHeroItem is already replaced, but ownership and the picture keep their old state.
        /// </summary>
        void UpdateHeroItem(StoreItem storeItem)
        {
            if (storeItem == null)
            {
                return;
            }

            _storeHeroItem = storeItem;

            int item_id = _storeHeroItem.ItemID;

            DynamicCharactorData dyn_data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(item_id);
            if (dyn_data == null)
            {
                return;
            }

            UpdateOwn();

            // The head texture is looked up by RoleID from the character data, not by the store
            // item id.
            HeroPictureManager.Instance.GetHeroHeadTexture2(dyn_data.RoleID, (Texture2D tex) =>
            {
                if (HeroIcon != null)
                {
                    HeroIcon.mainTexture = tex;
                }
            });
        }

        public void UpdateOwn()
        {
            
            // Needs _storeHeroItem to be set. The hero counts as owned when the enumerator yields
            // at least one hero whose id matches.
            var itor = TSingleton<UserData>.GetInstance().FinderHeroByFun((ch) => { return ch.hero_id == _storeHeroItem.ItemID; });
            if (itor.MoveNext())
            {
                HeroIcon.Gray = false;
                b_own = true;
            }
            else if (HeroIcon != null)
            {
                HeroIcon.Gray = true;
                b_own = false;
            }
        }

        /// <summary>
        /// Applies the selected look directly, the same way as the selected branch of
        /// OnItemSelected.
        /// </summary>
        public void OnSelectFrist()
        {
            if (!b_own)
            {
                HeroIcon.Gray = false;
            }
            else
            { 
                HeroIcon.color = _clrSelect;

				if( _tweenScale != null )
				{
                    _tweenScale.PlayForward();
				}

				if( _tweenPosition != null )
				{
                    _tweenPosition.PlayForward();
				}
            }
        }

        private void _SetGray()
        {
            HeroIcon.Gray = !b_own;
        }

        void OnItemSelected(GameObject selectedItem)
        {
            if (HeroIcon == null)
            {
                return;
            }

            // Every item receives the same selection call; comparing the game object decides which
            // branch runs.
            if (selectedItem == this.gameObject)
            {
                if (!b_own)
                {
                    HeroIcon.Gray = false;
                }
                else
                { 
                    HeroIcon.color = _clrSelect;
               
                    if( _tweenScale != null )
					{
                        _tweenScale.PlayForward();
					}
					
					if( _tweenPosition != null )
					{
                        _tweenPosition.PlayForward();
					}
                }
            }
            else
            {      
                // Not the selected item: unowned icons return to gray, and owned ones dim and
                // reverse their tweens.
                if (!b_own)
                {
                    HeroIcon.Gray = true;
                }
                else
                { 
                    HeroIcon.color = _clrNoSelect;

					if( _tweenScale != null )
					{
						_tweenScale.PlayReverse();
					}
					
					if( _tweenPosition != null )
					{
						_tweenPosition.PlayReverse();
					}
                }
            }
        }

        /// <summary>
        /// Puts the icon back at unit scale, zero position and the dim color. The tweens themselves
        /// are not reset.
        /// </summary>
        void ResetHeroItem()
        {
            if (mTransIcon != null)
            {
                mTransIcon.localScale = Vector3.one;
                mTransIcon.localPosition = Vector3.zero;
                HeroIcon.color = _clrNoSelect;
            }
        }
    }
}
