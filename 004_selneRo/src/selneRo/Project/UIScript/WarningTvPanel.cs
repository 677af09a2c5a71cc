/*
 * Fades out a warning overlay in step with a sound clip and hides the panel once the overlay is
 * transparent. Awake reads the sound and root widget from XDataWarningTvPanel, derives the timings
 * and resets alpha. Each Show resets again and starts the PlayWarningTvTexture coroutine, which
 * waits 20% of the clip and then lowers alpha every frame until it reaches zero.
 */
using UnityEngine;
using System.Collections;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class WarningTvPanel : NGUIBasePanel
    {
        bool init = false;

        public AudioSource mSound;

        public UIWidget mRoot;

        float mWaitTime;

        float mSpeed;

        float mDeltaTime;

        float mSoundLength;

        bool mLeave;

        void Awake()
        {
            XDataWarningTvPanel data = GetComponent<XDataWarningTvPanel>();  
            if(data != null)
            {
                this.enabled = data.enabled;
                this.mSound = data.mSound;
                this.mRoot = data.mRoot;
            }
            Init();
            Reset();
        }

        void Start()
        {
            Debug.Log("MovieTexturePanel start");
        }

        void Update()
        {
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
            {
                OnClick();
            }
        }

        void Init()
        {
            if(mSound)
            {
                mSoundLength = mSound.clip.length;

                // Example: a 5 s clip gives a 1 s wait, leaving a 4 s fade window.
                mWaitTime = mSoundLength * 0.2f;
            }
            else
            {
                // Without a sound the fade window is 3.1 - 3.0 = 0.1 s.
                mSoundLength = 3.1f;

                mWaitTime = 3.0f;
            }

            mSpeed = 3.0f;

            init = true;
        }

        void OnClick()
        {
        }

        public override void Show()
        {
            base.Show();

            // Reset runs before the fade starts, so each Show begins fully opaque with mLeave
            // false.
            Reset();

            // Started by name, so StopCoroutine with the same string can stop it.
            StartCoroutine("PlayWarningTvTexture");
        }

        IEnumerator PlayWarningTvTexture()
        {
            yield return new WaitForSeconds( mWaitTime );    

            while (!mLeave)
            {
                mDeltaTime = Time.deltaTime;

                yield return new WaitForSeconds( mDeltaTime );

                if (mSoundLength - mWaitTime > 0)
                {
                    // Alpha drops by deltaTime * speed / window on each step, so with speed 3 it
                    // reaches zero in about a third of the window; a 4 s window fades in roughly
                    // 1.3 s.
                    var deltaAlpha = mDeltaTime * mSpeed / (mSoundLength - mWaitTime);

                    if(mRoot)
                    {
                        if(mRoot.alpha > 0)
                        {
                            mRoot.alpha -= deltaAlpha;
                        }
                        else
                        {
                            mLeave = true;
                            init = false;
                            mRoot.alpha = 255;

                            Hide();
                        }
                    }
                }
            }
        }


        void Reset()
        {
            if (mRoot)
            {
                mLeave = false;
                mRoot.alpha = 1.0f;
            }
        }
    }
}
