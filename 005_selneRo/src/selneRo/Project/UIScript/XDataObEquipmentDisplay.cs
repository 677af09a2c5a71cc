/*
 * Holds a player tag plus equipment icons, count labels and progress sprites, and binds its
 * runtime type name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataObEquipmentDisplay : MonoBehaviour
    {
        /// <summary>
        /// Sizes all three arrays below to six slots each; serialized scene data can replace these
        /// initial arrays.
        /// </summary>
        private const int MaxEquipmentNum = 6;
    
        public XDataPlayerTag playerTag;

        // Equipment icon record location.
        public UISprite[] iconSprites = new UISprite[MaxEquipmentNum];
    
        // Equipment num record location.
        public UILabel[] numLabels = new UILabel[MaxEquipmentNum];

        // Compete 3 slider progress.
        public UISprite[] m_SliderArray = new UISprite[MaxEquipmentNum];

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
        }

        void Start()
        {
            
        }
    }
}
