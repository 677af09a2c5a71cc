/*
 * Destroys its own GameObject whenever this component is disabled.
 */
using UnityEngine;

namespace galvaTra.FX
{
    public class FXDelegate : MonoBehaviour
    {
        void OnDisable()
        {
            Destroy(this.gameObject);
        }
    }
}
