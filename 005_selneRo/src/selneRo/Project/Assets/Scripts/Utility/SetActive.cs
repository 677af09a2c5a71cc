/*
 * A bool property whose setter stores the value and immediately applies it to target's active
 * state through NGUITools. It does nothing while target is null.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.Utility{
    public class SetActive : MonoBehaviour {
        private bool _state;
        public bool state{
            get{ return _state; }
            set{
                _state = value;
                setActive();
            }
        }
        public GameObject target;

        void setActive(){
            if( target != null ){
                NGUITools.SetActive(target, state);
            }
        }
    }
}
