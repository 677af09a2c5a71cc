/*
 * Holds an item image, remaining and buyable count labels, two name labels, a progress bar sprite
 * with its label, a unit price label and weapon and gem roots. Awake binds the GameObject to
 * CodeUpdateManager.
 */
using System;
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataStoreCloudDetailPanel : XDataNGUIBasePanel
    {
        public UITexture ItemImage;
        public UILabel RemainCnt;
        public UILabel CanBuyCnt;
        public UILabel ItemName1;
        public UILabel ItemName2;
        public UISprite ProgressBar;
        public UILabel Progress;
        public UILabel UnitPrice;

        public GameObject WeaponRoot;
        public GameObject GemRoot;
        

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }
    }
}
