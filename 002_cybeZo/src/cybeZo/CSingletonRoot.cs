using UnityEngine;

namespace cybeZo
{
    /// <summary>
    /// Sits on the object that holds the managers' roots (the GameObject pool's PoolRoot) and
    /// keeps it alive across scene loads.
    /// </summary>
    public class CSingletonRoot : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
