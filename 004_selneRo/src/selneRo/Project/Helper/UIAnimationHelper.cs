using UnityEngine;

namespace selneRo.Project.Helper
{
    /// <summary>
    /// UI Animation Helper
    /// </summary>
    public class UIAnimationHelper : System.IDisposable
    {
        private static UIAnimationHelper _instance = null;

        //get instance
        public static UIAnimationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIAnimationHelper();
                }
                
                return _instance;
            }    
        }

        //dispose
        public void Dispose()
        {
            _instance = null;
        }

        //play animation
        public void PlayAnimation(Animation anim, string animName, bool bForward = true, float fSpeed = 1.0f)
        {
            // Reverse play starts at the clip's end with negative speed, so the same clip runs
            // backwards at the given rate.
            if (anim != null && anim[animName] != null)
            {
                if (bForward)
                {
                    anim[animName].time = 0;
                    anim[animName].speed = fSpeed;
                    anim.Play(animName);
                }
                else
                {
                    anim[animName].time = anim[animName].length;
                    anim[animName].speed = -fSpeed;
                    anim.Play(animName);
                }
            }
            else
            {
                if (anim == null)
                {
                    Debug.LogError("Animation Component is Null");
                }
                else
                {
                    // This message is also logged when the name is not found on the component, not
                    // only when it is null.
                    Debug.LogError("Animation Name is Null");
                }
            }
        }

        /// <summary>
        /// The first clip interrupts whatever is playing; the rest queue after it in order. fSpeed
        /// is not applied.
        /// </summary>
        public void PlayAnimationQueue(Animation anim, float fSpeed, params string[] animNames)
        {
            if( anim != null )
            {
                int animNameLen= animNames.Length;
                if (animNameLen > 0)
                {
                    anim.PlayQueued(animNames[0], QueueMode.PlayNow);
                    for (int i = 1; i < animNameLen; ++i)
                    {
                        anim.PlayQueued(animNames[i]);
                    }
                }
            }
        }

        public float GetTotalLength(Animation anim, string animName)
        {
            if (anim != null && anim[animName] != null)
            {
                return anim[animName].length;
            }

            return 0f;
        }

        public float GetTotalLength(Animation anim, string[] animNames)
        {
            if ( anim != null && animNames != null)
            {
                float totalLength = 0f;
                // Missing clip names count as zero, so the total is only the sum of the clips
                // found.
                for (int i = 0, imax = animNames.Length; i < imax; ++i)
                {
                     if (anim[animNames[i]] != null)
                     {
                         totalLength += anim[animNames[i]].length;
                     }
                }
                 return totalLength;
            }

            return 0f;
        }
    }
}
