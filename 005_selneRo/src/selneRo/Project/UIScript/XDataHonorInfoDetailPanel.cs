/*
 * Honor detail panel holding an animation name and the current hero ID; bound in Awake.
 */
using System;
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataHonorInfoDetailPanel : XDataNGUIBasePanel
    {

        /// <summary>
        /// The initializer only gives the default name; a value serialized on the component
        /// overrides it.
        /// </summary>
        public string ClickHonorHeroAnimation = "HonorDetailInfoAnimation";

        public Int32 CurrentHonorHeroID;
        public XDataHonorInfoDetailPanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }
    }
}
