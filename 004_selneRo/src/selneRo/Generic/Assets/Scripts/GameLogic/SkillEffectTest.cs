/*
 * Debug helper for trying animations, camera lock and GM tools at runtime. Start loads shop item
 * combination data and caches the object's Animation. Update maps keys to actions: Tab opens the
 * GM panel, Y toggles the free camera lock, T plays the "shengli" clip once and P freezes that
 * clip 30% in. OnGUI draws one button for the GM panel and one for cycling the skill operation
 * type.
 */
using UnityEngine;
using selneRo.DataManager.Item;
using selneRo.Project.Assets.GameScripts;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.GameLogic
{
    public class SkillEffectTest : MonoBehaviour
    {
        Animation m_anim;
        public float h = 2f;
        public float w = 2f;
        public float h1 = 2f;
        public float w1 = 2f;
        int key = 1;
        void Start()
        {
            TSingleton<ShopItemCombinationDataMgr>.GetInstance().Init();
            m_anim = gameObject.GetComponent<Animation>();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.None))
            {
            }
            else
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<GMPanel>("UIPrefab/GMPanel", true).Show();
                }
                else if (Input.GetKeyDown(KeyCode.Y))
                {
                    // Only the switch to locked calls OnLockCamera; unlocking just flips the flag.
                    FreeMoveCameraController.Instance.LockCamera = !FreeMoveCameraController.Instance.LockCamera;
                    if(FreeMoveCameraController.Instance.LockCamera)
                    {
                        FreeMoveCameraController.Instance.OnLockCamera();
                    }
                }
                else
                {
                    // T and P are tested independently inside this branch, so both can fire in the
                    // same frame.
                    if (Input.GetKeyDown(KeyCode.T))
                    {
                        if (m_anim != null)
                        {
                            // Restores normal speed in case P froze the clip earlier.
                            m_anim["shengli"].speed = 1;
                            m_anim.wrapMode = WrapMode.Once;
                            m_anim.Play("shengli");
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.P))
                    {
                        if (m_anim != null)
                        {
                            // Speed 0 holds the clip, and setting normalizedTime after Play shows
                            // a fixed pose 30% of the way into it.
                            m_anim["shengli"].speed = 0;
                            m_anim.Play("shengli");
                            m_anim["shengli"].normalizedTime = 0.3f;
                        }
                    }
                }
        }

        void OnGUI()
        {
            if (GUILayout.Button("Press Me", GUILayout.Width(120f), GUILayout.Height(60f)))
            {
                PlayerUIManager.UIManager.Instance.GetPanel<GMPanel>("UIPrefab/GMPanel",true).Show();
			}
            if (GUILayout.Button("Skill OP", GUILayout.Width(120f), GUILayout.Height(120f)))
            {
                // Pre-increments the shared setting and wraps it at EKST_MAX. For instance, if
                // EKST_MAX were 3, repeated presses would give 0 → 1 → 2 → 0.
                DefaultSettingDefine.SkillOpType = (++DefaultSettingDefine.SkillOpType) % (int)(EK_SKILL_OP_TYPE.EKST_MAX);
            }
        }

    }

}
