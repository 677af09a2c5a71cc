/*
 * Highlight data holding the objects for the selected and unselected looks.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class TwoStateHighLight : XDataUIItemHighLight
    {
        public GameObject objSelectState;
        public GameObject objUnselectState;
    }
}
