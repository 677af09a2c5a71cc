/*
 * Shows a short back-home hint at most three times in total, keeping the count in PlayerPrefs
 * under the key held in teachCount so it persists between runs. Each ON_BEGIN_BACK_HOME level
 * event shows the hint when the count is below MAX_COUNT and the battle UI's back-home state is
 * Show. The hint hides itself after three seconds or when clicked, and either path adds one to the
 * count.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class BackHomeTeach : MonoBehaviour
{
    private const int MAX_COUNT = 3;
    public static string teachCount = "BackHomeTeachCount";

    void Awake()
    {
        XDataBackHomeTeach xDataBackHomeTeach = this.GetComponent<XDataBackHomeTeach>();
        if (xDataBackHomeTeach != null)
        {
            this.enabled = xDataBackHomeTeach.enabled;
        }

        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        // Hide deactivates the object, which stops this coroutine, so a click before the three
        // seconds end counts that showing once, not twice.
        StartCoroutine("AutoHide");
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void Init()
    {
        AddListener();
    }

    void AddListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ON_BEGIN_BACK_HOME, OnBeginBackHome);
    }

    void RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ON_BEGIN_BACK_HOME, OnBeginBackHome);
    }

    void OnClick()
    {
        Hide();
        AddTeachCount();
    }

    void OnBeginBackHome(object raise, System.EventArgs param)
    {
        // Example: a stored count of 2 still shows the hint; hiding it raises the count to 3, and
        // from then on this test fails.
        if (GetTeachCount() < MAX_COUNT && BattleViewManager.Instance.UIController.backHomeState == BackHomeState.Show)
        {
            Show();
        }
    }

    void AddTeachCount()
    {
        int teachCount = GetTeachCount();
        teachCount++;
        UpdateTeachCount(teachCount);
    }

    IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(3f);
        Hide();
        AddTeachCount();
    }

    public static int GetTeachCount()
    {
        int count = PlayerPrefs.GetInt(teachCount, 0);

        return count;
    }

    public static void UpdateTeachCount(int count)
    {
        PlayerPrefs.SetInt(teachCount, count);
    }
}
