/*
 * Drives one hero portrait in the video UI: it loads the hero's head texture, toggles the search
 * and MVP flags, and reports selection changes to a callback. A click flips the selection, calls
 * the callback with the hero id and new state, and updates the mask. Init reloads the texture only
 * when the hero id changes, and it clears the selection either way. A first Init with hero id 0
 * matches the default field value and skips loading.
 */
using selneRo.Project.Assets.Scripts.UIDataManager;
using System;
using UnityEngine;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript
{
    public class VideoHeroIcon : MonoBehaviour
    {
        UITexture m_HeroIcon;
        GameObject m_selectHeroMask;
        GameObject m_searchFlag;
        GameObject m_mvpFlag;
        Action<int, bool> m_selectHero;

        public int m_HeroId;
        bool isSelect = false;

        void Awake()
        {
            XDataVideoHeroIcon m_gameObjectData = this.GetComponent<XDataVideoHeroIcon>();
            if (m_gameObjectData != null)
            {
                m_HeroIcon = m_gameObjectData.m_HeroIcon;
                m_selectHeroMask = m_gameObjectData.m_SelectHeroMask;
                m_mvpFlag = m_gameObjectData.obj_MVPFlag;
                m_searchFlag = m_gameObjectData.obj_SearchFlag;
            }
        }

        public void Init(int heroId, bool isShowSearchFlag, Action<int, bool> selectHero, bool isMvp = false)
        {
            m_selectHero = selectHero;
            if (m_HeroId != heroId)
            {
                m_HeroId = heroId;
                searchUI();
            }
            else
            {
                setSelectItem(false);
            }
            videoUi(isShowSearchFlag, isMvp);
        }

        private void searchUI()
        {
            setSelectItem(false);
            HeroPictureManager.Instance.GetHeroHeadTexture2(m_HeroId, tex => 
            {
                if (m_HeroIcon != null && tex != null)
                {
                    m_HeroIcon.mainTexture = tex;
                }
            });
        }

        private void videoUi(bool isShowSearchFlag, bool isMvp)
        {
            m_searchFlag.SetActive(isShowSearchFlag);
            m_mvpFlag.SetActive(isMvp);
        }

        private void OnClick()
        {
            // Without a callback, clicks change nothing.
            if (m_selectHero != null)
            {
                isSelect = !isSelect;
                m_selectHero(m_HeroId, isSelect);
                setSelectItem(isSelect);
            }
        }
        public void setSelectItem(bool _isSelect)
        {
            isSelect = _isSelect;
            m_selectHeroMask.SetActive(_isSelect);
        }

        private void OnDestroy()
        {
            m_selectHero = null;
        }
    }
}
