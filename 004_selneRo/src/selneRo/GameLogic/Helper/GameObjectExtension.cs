using UnityEngine;

namespace selneRo.GameLogic.Helper
{
    /// <summary>
    /// GameObject helpers that tolerate a missing object.
    /// </summary>
    public static class GameObjectExtension
    {
        /// <summary>
        /// Shows or hides the object; a null object is skipped and an object already in that state is
        /// left alone.
        /// </summary>
        public static void CustomSetActive(this GameObject obj, bool active)
        {
            if (obj != null && obj.activeSelf != active)
            {
                obj.SetActive(active);
            }
        }
    }
}
