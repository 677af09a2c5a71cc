/*
 * Represents one hero entry in a selection list: an icon texture, a selection marker and the hero
 * ID it stands for. Awake takes these from an XDataUserHeroItem on the same GameObject and caches
 * the TweenScale and TweenPosition of the child named Icon. OnItemSelected receives the selected
 * GameObject. It either highlights this item and plays its tweens forward, or greys the item out
 * and plays them in reverse, so the same call can be sent to every item. UpdateHeroItem loads the
 * hero's head texture asynchronously into HeroIcon.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using Assets.Scripts.UIDataManager;
    using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
    using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;


    public class UserHeroItem : MonoBehaviour
    {
        public UITexture HeroIcon;
        public GameObject IsChoose;
        public int CurrentHeroID;

        /// <summary>
        /// Unselected icons are tinted half grey, and alpha defaults to 1.
        /// </summary>
        private Color _clrNoSelect = new Color(0.5f,0.5f,0.5f);
        private Color _clrSelect = Color.white;

        private TweenScale _tweenScale;
        private TweenPosition _tweenPosition;
        private Transform mTransIcon; 

        void Awake()
        {

            XDataUserHeroItem data = GetComponent<XDataUserHeroItem>();
            if (data != null)
            {
                enabled = data.enabled;
                HeroIcon = data.HeroIcon;
                IsChoose = data.IsChoose;
                CurrentHeroID = data.CurrentHeroID;
            }
            mTransIcon = transform.Find("Icon");
            _tweenScale = mTransIcon.GetComponent<TweenScale>();
            _tweenPosition = mTransIcon.GetComponent<TweenPosition>();
        }
        private void UpdateHeroItem(int heroID)
        {
            // IDs of zero or below are ignored and leave CurrentHeroID unchanged. A valid ID is
            // stored even when no character data is found for it.
            if (heroID <= 0)
            {
                return;
            }
            CurrentHeroID = heroID;
            DynamicCharactorData charactorData = cybeZo.TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
            if (charactorData == null)
            {
                return;
            }
            // The texture arrives through the callback, so HeroIcon is checked again at that
            // moment.
            HeroPictureManager.Instance.GetHeroHeadTexture2(charactorData.RoleID, delegate(Texture2D tex)
            {
                if (HeroIcon != null)
                {
                    HeroIcon.mainTexture = tex;
                }
            });
        }

        /// <summary>
        /// 英雄被选中
        /// </summary>
        /// <param name="selectedItem">被选中的gameObject</param>
        public void OnItemSelected(GameObject selectedItem)
        {
            if (HeroIcon == null)
            {
                return;
            }
            //如果是被选中的对象
            if (selectedItem == this.gameObject)
            {
                HeroIcon.color = _clrSelect;
                if (_tweenScale != null)
                {
                    _tweenScale.PlayForward();
                }
                if (_tweenPosition != null)
                {
                    _tweenPosition.PlayForward();
                }
                
              
            }
            else
            {
                HeroIcon.color = _clrNoSelect;

                if (_tweenScale != null)
                {
                    _tweenScale.PlayReverse();
                }
                if (_tweenPosition != null)
                {
                    _tweenPosition.PlayReverse();
                }
            }
        }

        public void OnSelectFrist()
        {
        }

        void ResetHeroItem()
        {
            if (mTransIcon != null)
            {
                // Restores the icon to unit scale, zero position and the grey unselected tint.
                mTransIcon.localScale = Vector3.one;
                mTransIcon.localPosition = Vector3.zero;
                HeroIcon.color = _clrNoSelect;
            }
        }
    }
}
