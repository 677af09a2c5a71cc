/*
 * A hidden gesture opens the GM panel: click btn2 at least three times, then hold btn for four
 * seconds. Each press records the time and restarts the Timer coroutine, which wakes once a second
 * while the press lasts. Once four seconds have passed, it shows GMMainPanel if the click count
 * reached three, then resets the count either way. Releasing early ends the loop but keeps the
 * count; disabling the component resets it.
 */
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.GM;

public class GMButton : MonoBehaviour
{
    private GameObject mBtn = null;
    private GameObject mBtn2 = null;
    private bool mIsStartPress = false;
    private float mPressTime = 0.0f;
    private GMMainPanel mGMPanel;
    private int mClickTime;

    private void Awake()
    {
        XDataGMButton xData = GetComponent<XDataGMButton>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mBtn = xData.btn;
            this.mBtn2 = xData.btn2;
        }

        Init();
    }

    private void Init()
    {
        if (mBtn)
        {
            UIEventListener.Get(mBtn).onPress = OnPressGMBtn;
        }

        if (mBtn2)
        {
            UIEventListener.Get(mBtn2).onClick = OnClickGMBtn;
        }
    }

    private void OnDisable()
    {
        mClickTime = 0;
    }

    private void OnClickGMBtn(GameObject go)
    {
        mClickTime++;
    }

    private void OnPressGMBtn(GameObject go, bool bPress)
    {
        if (bPress)
        {
            mIsStartPress = true;
            mPressTime = Time.time;

            if (this.gameObject.activeSelf)
            {
                // Stopping first keeps a single Timer running when the button is pressed again.
                StopCoroutine("Timer");
                StartCoroutine("Timer");
            }
        }
        else
        {
            mIsStartPress = false;
        }
    }

    private IEnumerator Timer()
    {
        while (mIsStartPress)
        {
            yield return new WaitForSeconds(1f);

            // Checked only after each one-second wait, so the panel opens at about the fourth
            // check rather than exactly at four seconds.
            if (Time.time - mPressTime >= 4f)
            {
                Debug.Log(mClickTime);

                if (mClickTime >= 3)
                {
                    if (mGMPanel == null)
                    {
                        mGMPanel = PlayerUIManager.UIManager.Instance.GetPanel<GMMainPanel>("UIPrefab/GM/GMMainPanel", true);
                    }

                    if (mGMPanel != null)
                    {
                        // Obtains the GMManager singleton before showing the panel; GMMainPanel
                        // tears that singleton down in its OnDestroy.
                        GMManager.GetInstance();
                        mGMPanel.Show();
                    }
                }

                mClickTime = 0;
                break;
            }
        }
    }
}
