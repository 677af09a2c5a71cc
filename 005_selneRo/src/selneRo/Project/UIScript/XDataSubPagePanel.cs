/*
 * Abstract, so only subclasses attach; Awake binds under the concrete subclass name, since GetType
 * returns the runtime type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public abstract class XDataSubPagePanel : XDataNGUIBasePanel
    {
        public List<XDataUIItemHighLight> pageHighLights = new List<XDataUIItemHighLight>();

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
