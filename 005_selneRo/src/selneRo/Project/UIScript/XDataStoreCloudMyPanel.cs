/*
 * Holds award and progress labels and binds its GameObject to CodeUpdateManager in Awake.
 */
using System;
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataStoreCloudMyPanel : XDataNGUIBasePanel
    {
        public UILabel Award;
        public UILabel Progress;


        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }
    }
}
