/*
 * Provides a static alert method that accepts a message; calling it has no effect.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.Utility{
    public class Util{

        public Util () {
        }

        public static void AlertShowSingleMessage(string msg)
        {
        }
    }
}
