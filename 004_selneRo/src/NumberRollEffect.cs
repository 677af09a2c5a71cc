/*
 * Animates a UILabel toward a target integer. SetRollNum stores the number, sizes a per-digit
 * array from its decimal length, and starts one coroutine chosen by RollType. UnitRoll counts
 * upward in fixed steps. SameTimeRollAndTurnStop shows random digits that settle one by one, from
 * the units upward. Both call m_OnFinish when done. Awake copies settings from an
 * XDataNumberRollEffect on the same object when one exists.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///     数字滚动效果
/// </summary>
public class NumberRollEffect : MonoBehaviour
{
    /// <summary>
    /// Digit position counted from the right, 1-based. It serves both as array index + 1 and as the
    /// number of divisions by 10.
    /// </summary>
    public enum Digit
    {
        Unit = 1,
        Ten = 2,
        Hundred = 3,
    }

    public UILabel LabelNum;
    /// <summary>
    /// Example: for a 3-digit number the units settle at 0.6 s, the tens at 0.9 s and the hundreds
    /// at 1.2 s.
    /// </summary>
    public float StartTime = 0.6f;
    public float DigitDeltaTime = 0.3f;
    public float RollDeltaTime = 0.01f;

    public XDataNumberRollEffect.RollEffectType RollType = XDataNumberRollEffect.RollEffectType.SameTimeRollAndTurnStop;

    int iNumber;
    int iLengthOfNumber;
    float TotalTime;

    int[] mArrayShowNumber;

    public delegate void OnFinish_Handle();

    OnFinish_Handle m_OnFinish;
    public event OnFinish_Handle onFinished
    {
        add { m_OnFinish += value; }
        remove { m_OnFinish -= value; }
    }

    public void SetRollNum(int num, OnFinish_Handle callback)
    {
        iNumber = num;
        iLengthOfNumber = _GetLengthOfNumber(iNumber);
        mArrayShowNumber = new int[iLengthOfNumber];
        // Replaces every handler added through onFinished.
        m_OnFinish = callback;
        _RollNum();
    }

    void _RollNum()
    {
        if (RollType == XDataNumberRollEffect.RollEffectType.UnitRoll)
        {
            // Same as the settle time of the highest digit. everyNumTime stays 0 when the number
            // is 0 or negative, and _GetRollDeltaTime raises it to at least 0.02.
            float totalTime = StartTime + (iLengthOfNumber - 1) * DigitDeltaTime;
            float everyNumTime = 0;
            if (iNumber > 0)
                everyNumTime = totalTime / iNumber;

            float deltaTime = _GetRollDeltaTime(everyNumTime);
            StartCoroutine(_UnitRoll(deltaTime));
        }
        else if (RollType == XDataNumberRollEffect.RollEffectType.SameTimeRollAndTurnStop)
        {
            //每次roll的时间间隔
            float deltaTime = RollDeltaTime;
            StartCoroutine(_SameTimeRollAndTurnStop(deltaTime));
        }
    }

    IEnumerator _UnitRoll(float deltaTime)
    {
        // Example: 500 with 3 digits gives a total of 1.2 s and a tick of 0.02 s. The step is
        // (int)(0.02 * 500 / 1) = 10, so about 50 ticks.
        int step = _GetRollStep(StartTime + (iLengthOfNumber - 1) * DigitDeltaTime, deltaTime, iNumber);
        int dis = 0;
        while (true)
        {
            if (dis < iNumber)
            {
                yield return new WaitForSeconds(deltaTime);
                // dis can overshoot; the else branch then shows the exact target.
                dis += step;
                _UpdateShow(dis);
            }
            else
            {
                _UpdateShow(iNumber);
                if (null != m_OnFinish)
                    m_OnFinish();
                break;
            }
        }
    }

    IEnumerator _SameTimeRollAndTurnStop(float deltaTime)
    {
        TotalTime = 0;

        while (true)
        {
            // Advanced before the digits are set, so the first frame already counts one tick.
            TotalTime += deltaTime;
            for (int i = 0; i < iLengthOfNumber; i++)
            {
                _SetEveryDigit(TotalTime, (Digit) (i + 1));
            }
            yield return new WaitForSeconds(deltaTime);

            // Checked after the wait. By then every digit was set with TotalTime past its settle
            // time, so the label shows the final number.
            if (TotalTime > StartTime + (iLengthOfNumber - 1)*DigitDeltaTime)
            {
                if (null != m_OnFinish)
                    m_OnFinish();

                break;
            }
        }
    }

    void _SetEveryDigit(float totalTime, Digit type)
    {
        float needTime = StartTime + ((int) type - 1)*DigitDeltaTime;
        if (totalTime >= needTime)
        {
            mArrayShowNumber[(int) type - 1] = _GetNumberOfDigit(iNumber, type);
        }
        else
        {
            mArrayShowNumber[(int) type - 1] = UnityEngine.Random.Range(0, 9);
        }

        // Refreshes the label once per digit per tick; the last call of each tick shows all
        // digits.
        _UpdateShow(_GetValueOfArray());
    }

    int _GetValueOfArray()
    {
        int value = 0;
        // Index 0 holds the units digit, so the value is built from the highest index down.
        // Example: [3, 2, 1] gives 123.
        for (int i = iLengthOfNumber - 1; i >= 0; i--)
        {
            value *= 10;
            value += mArrayShowNumber[i];
        }

        return value;
    }

    void _UpdateShow(int value)
    {
        if (null != LabelNum)
        {
            LabelNum.text = string.Format("{0}", value);
        }
    }

    //计算数字长度
    int _GetLengthOfNumber(int num)
    {
        // Length of the decimal string, so 0 has length 1.
        string temp = num.ToString();
        return temp.Length;
    }

    /// <summary>
    ///     获得指定位置的数字
    /// </summary>
    /// <param name="num"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    int _GetNumberOfDigit(int num, Digit type)
    {
        int temp = num;
        // Example: 472 with Ten divides once to 47, then 47 % 10 gives 7.
        for (int i = 0; i < (int) type - 1; i++)
        {
            temp = temp / 10;
        }

        temp = temp % 10;
        return temp;
    }

    /// <summary>
    ///     修正
    /// </summary>
    /// <param name="wantTime"></param>
    /// <returns></returns>
    float _GetRollDeltaTime(float wantTime)
    {
        return Mathf.Max(wantTime, 0.02f);
    }

    /// <summary>
    ///     单次滚动的数字
    /// </summary>
    /// <param name="totalTime">总时间</param>
    /// <param name="deltaTime">每次回调的时间</param>
    /// <param name="num">目标数字</param>
    /// <returns></returns>
    int _GetRollStep(float totalTime, float deltaTime, int num)
    {
        int temp = 0;
        // totalTime is truncated to whole seconds. Under one second the step falls back to 1.
        if ((int) totalTime != 0)
            temp = (int) (deltaTime*num/(int) totalTime);

        temp = Mathf.Max(temp, 1);
        return temp;
    }

    void OnDestroy()
    {
        m_OnFinish = null;
    }

    void Awake()
    {
        XDataNumberRollEffect datarollresult = GetComponent<XDataNumberRollEffect>();
        if (null != datarollresult)
        {
            enabled = datarollresult.enabled;
            LabelNum = datarollresult.LabelNum;
            StartTime = datarollresult.StartTime;
            DigitDeltaTime = datarollresult.DigitDeltaTime;
            RollDeltaTime = datarollresult.RollDeltaTime;
            RollType = datarollresult.RollType;
        }
    }
}
