/*
 * A test harness for animation key events on a character with a BasicAnimationController. Start
 * registers _OnEvent for every animation listed in the controller's key data, adds empty child
 * anchors under known dummy bones, and enables the FX and audio singletons. OnGUI draws one button
 * per collected animation name to cross-fade into it, plus buttons to stop playback and to remove
 * looping effects. When a key fires, _OnEvent plays audio, spawns an effect (remembering it if it
 * loops), or logs action and FX keys. Update ticks the FX controller and a local controller
 * manager each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using evvaRa.Animation;
using galvaTra;
using galvaTra.Audio;
using galvaTra.FX;
using galvaTra.GameObjectController.AnimationController;
using cybeZo;
using cybeZo.Helper;

namespace selneRo.Tester.Assets.Designer.Script
{
    class KeyEventTester : MonoBehaviour
    {
        BasicAnimationController m_animController;
        Transform m_trans;
        /// <summary>
        /// Created by the field initializer, so OnDestroy can dispose it even when Start disabled
        /// the component early.
        /// </summary>
        TControllerManager<GameObject> m_controllerMgr = new TControllerManager<GameObject>();
        /// <summary>
        /// Holds only effects that PlayEffect reported as looping; it is cleared after they are
        /// removed.
        /// </summary>
        List<FXActor> m_listLoopEffect = new List<FXActor>();
        /// <summary>
        /// Filled once in Start and used only to build OnGUI buttons; a name repeated in KeyData
        /// produces a duplicate button.
        /// </summary>
        List<string> m_listAnims = new List<string>();

        void Start()
        {
            m_animController = gameObject.GetComponent<BasicAnimationController>();
            // Without the controller, disabling stops Update and OnGUI, and everything below,
            // including the tag and the dummies, is skipped.
            if (null == m_animController)
            {
                this.enabled = false;
                return;
            }

            gameObject.tag = "Player";

            // Every key-data entry routes its animation's key events to _OnEvent, which dispatches
            // on KeyType.
            foreach (AnimationKeyData data in m_animController.KeyData)
            {
                m_listAnims.Add(data.AnimName);
                m_animController.RegisterKeyEvent(data.AnimName, _OnEvent);                
            }

            // Cached so that effect parameters built in _OnEvent target this object.
            m_trans = gameObject.transform;
            _AddDummy();
            // The tester drives the FX controller itself in Update, so it is switched on here
            // after setup.
            TSingleton<FXController>.GetInstance().Enable = true;
            TSingleton<AudioController>.GetInstance().enabled = true;
        }

        /// <summary>
        /// For each of five anchors that exists, adds two empty children named anchor_0 and
        /// anchor_1 at identity local position, rotation and unit scale. A missing anchor is
        /// skipped silently. Called only once from Start; repeat calls would add more children.
        /// </summary>
        void _AddDummy()
        {
            Transform trans1 = transform.FindChild("Dummy_root/Dummy_foot");
            if (trans1 != null)
            {
                GameObject o1 = new GameObject("Dummy_foot_0");
                o1.transform.parent = trans1;
                o1.transform.localScale = Vector3.one;
                o1.transform.localPosition = Vector3.zero;
                o1.transform.localRotation = Quaternion.identity;

                GameObject o2 = new GameObject("Dummy_foot_1");
                o2.transform.parent = trans1;
                o2.transform.localScale = Vector3.one;
                o2.transform.localPosition = Vector3.zero;
                o2.transform.localRotation = Quaternion.identity;
            }


            Transform trans2 = transform.FindChild("Dummy_root/Dummy_head");
            if (trans2 != null)
            {
                GameObject o1 = new GameObject("Dummy_head_0");
                o1.transform.parent = trans2;
                o1.transform.localScale = Vector3.one;
                o1.transform.localPosition = Vector3.zero;
                o1.transform.localRotation = Quaternion.identity;

                GameObject o2 = new GameObject("Dummy_head_1");
                o2.transform.parent = trans2;
                o2.transform.localScale = Vector3.one;
                o2.transform.localPosition = Vector3.zero;
                o2.transform.localRotation = Quaternion.identity;
            }


            Transform trans3 = transform.FindChild("Dummy_root/Dummy_middle");
            if (trans3 != null)
            {
                GameObject o1 = new GameObject("Dummy_middle_0");
                o1.transform.parent = trans3;
                o1.transform.localScale = Vector3.one;
                o1.transform.localPosition = Vector3.zero;
                o1.transform.localRotation = Quaternion.identity;

                GameObject o2 = new GameObject("Dummy_middle_1");
                o2.transform.parent = trans3;
                o2.transform.localScale = Vector3.one;
                o2.transform.localPosition = Vector3.zero;
                o2.transform.localRotation = Quaternion.identity;
            }

            // The attack anchors use FindTransform with a bare name, unlike the fixed Dummy_root
            // paths used for foot, head and middle.
            Transform trans4 = transform.FindTransform("Dummy_attack1");
            if (trans4 != null)
            {
                GameObject o1 = new GameObject("Dummy_attack1_0");
                o1.transform.parent = trans4;
                o1.transform.localScale = Vector3.one;
                o1.transform.localPosition = Vector3.zero;
                o1.transform.localRotation = Quaternion.identity;

                GameObject o2 = new GameObject("Dummy_attack1_1");
                o2.transform.parent = trans4;
                o2.transform.localScale = Vector3.one;
                o2.transform.localPosition = Vector3.zero;
                o2.transform.localRotation = Quaternion.identity;
            }

            Transform trans5 = transform.FindTransform("Dummy_attack2");
            if (trans5 != null)
            {
                GameObject o1 = new GameObject("Dummy_attack2_0");
                o1.transform.parent = trans5;
                o1.transform.localScale = Vector3.one;
                o1.transform.localPosition = Vector3.zero;
                o1.transform.localRotation = Quaternion.identity;

                GameObject o2 = new GameObject("Dummy_attack2_1");
                o2.transform.parent = trans5;
                o2.transform.localScale = Vector3.one;
                o2.transform.localPosition = Vector3.zero;
                o2.transform.localRotation = Quaternion.identity;
            }
        }

        void OnDestroy()
        {
            m_controllerMgr.Dispose(true);
        }

        void Update()
        {
            // Elapsed time is passed in explicitly, so effects advance only while this component
            // is enabled.
            TSingleton<FXController>.GetInstance().Update(Time.deltaTime);
            m_controllerMgr.Update(Time.deltaTime);
        }

        void OnGUI()
        {
            // The label reads "stop looping effects". Each remembered looping actor is handed back
            // to the FX controller before the list is emptied.
            if (GUILayout.Button("停止循环特效"))
            {
                foreach (FXActor actor in m_listLoopEffect)
                {
                    TSingleton<FXController>.GetInstance().RemoveLoopEffect(actor);
                }
                m_listLoopEffect.Clear();
            }

            GUILayout.BeginVertical("box");
            // The label reads "stop"; it halts the current animation, and the buttons below
            // cross-fade to the named clip.
            if (GUILayout.Button("停止"))
            {
                m_animController.Stop();
            }

            foreach (string strAnimName in m_listAnims)
            {
                if (GUILayout.Button(strAnimName))
                {
                    m_animController.CrossFade(strAnimName);
                }
            }
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Dispatches on KeyType, using KeyAction as the audio name, effect name or log text. Key
        /// types other than these four are ignored.
        /// </summary>
        void _OnEvent (AnimationKeyInfo keyInfo)
        {
            if (keyInfo.KeyType == AnimationKeyDefine.KeyType.AnimKeyAudio)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(keyInfo.KeyAction);
            }
            else if (keyInfo.KeyType == AnimationKeyDefine.KeyType.AnimKeySkillEffect)
            {
                // The parameters carry only the target transform, which is this object.
                FXParam param = TPoolClass<FXParam>.AutoCreate();
                param.targetTrans = m_trans;
                // Passed by reference, so PlayEffect can write back the effect's duration.
                float duration = 1f;
                FXActor actor = TSingleton<FXController>.GetInstance().PlayEffect(keyInfo.KeyAction, param, ref duration);

                // The code treats a returned duration of -1f as a looping effect. Keeping the
                // actor lets the stop-loop button remove it later; one-shot effects are not
                // tracked.
                if (actor != null && duration == -1f)
                {
                    m_listLoopEffect.Add(actor);
                }
            }
            else if (keyInfo.KeyType == AnimationKeyDefine.KeyType.AnimKeyAction)
            {
                // The log text reads "triggered action {0}". Action and FX keys, below, are only
                // logged with their KeyAction.
                Debug.Log(string.Format("触发行为{0}", keyInfo.KeyAction));
            }
            else if (keyInfo.KeyType == AnimationKeyDefine.KeyType.AnimKeyFX)
            {
                // The log text reads "triggered effect {0}".
                Debug.Log(string.Format("触发效果{0}", keyInfo.KeyAction));
            }
        }
    }
}
