/*
 * Makes a label count toward TargetValue. Update compares the shown value with the target every
 * frame and starts the _Run coroutine when they differ. Increases step by about a twentieth of the
 * gap, one step per moveInterval; decreases jump straight to the target. Stop halts the count and
 * blocks new runs until Resume. _running stops a run from restarting while one is in progress.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    ///     让显示内容跟随某个数值变化
    /// </summary>
    public class FollowTargetValue : UILabelBaseAction
    {
        private int _targetValue;
        private int _curShowValue;
        public float moveInterval = 0.03f;
        int _changeStep = 1;
        bool _enable = true;

        bool _running;

        public int TargetValue
        {
            get { return _targetValue; }
            // Only stores the value; Update starts the count on the next frame.
            set
            { 
                _targetValue = value;
            }
        }

        public int CurShowValue
        {
            get { return _curShowValue; }

            // Writes the label on every change. ContextLabel is set only by
            // UILabelBaseAction.GetAction, so an instance added another way shows nothing.
            private set
            {
                _curShowValue = value;
                if (ContextLabel != null)
                {
                    ContextLabel.text = _curShowValue.ToString();
                }
            }
        }

        public void InitValue(int val)
        {
            CurShowValue = val;
        }

        public void Stop()
        {
            _enable = false;
            StopAllCoroutines();
            _running = false;
        }

        public void Resume()
        {
            _enable = true;
        }

        void Awake()
        {
            CurShowValue = 0;
        }

        void Update()
        {
            if (!_enable)
            {
                return;
            }

            if (CurShowValue != _targetValue)
            {
                Run();
            }
        }

        void Run()
        {
            if (_running)
                return;
            _running = true;

            AdjustChangeStep();

            // Clears any earlier run before starting by name.
            StopAllCoroutines();
            StartCoroutine("_Run");
        }

        void AdjustChangeStep()
        {
            int diffValue = Mathf.Abs(CurShowValue - _targetValue);
            // Example: going from 0 to 1000 gives a step of 50, so 20 ticks of 0.03 s. The step is
            // fixed per run, so a target changed mid-run keeps the old step.
            _changeStep = Mathf.Max(diffValue / 20,1);
        }

        IEnumerator _Run()
        {
            while (CurShowValue != _targetValue)
            {
                if (CurShowValue < _targetValue)
                {
                    // The last step is clamped so the value never passes the target.
                    if (_targetValue - CurShowValue >= _changeStep)
                        CurShowValue += _changeStep;
                    else
                        CurShowValue = _targetValue;
                    yield return new WaitForSeconds(moveInterval);
                }
                else if (CurShowValue > _targetValue)
                {
                    CurShowValue = _targetValue;
                }
            }

            _running = false;
        }

        void OnDisable()
        {
            // Resets the flag so Update can start a fresh run after the component is enabled
            // again.
            _running = false;
        }
    }
}
