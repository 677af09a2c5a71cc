/*
 * Plays a timed sequence of teaching tips under the "Root" child when combat starts. Tips appear
 * one per second, stay for ten seconds, then leave one by one from the last, each with an exit
 * animation. Clicking a tip before that automatic exit begins removes only that tip. index counts
 * the activated tips and is shared by both coroutines.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class TeachTipsPanel : MonoBehaviour
{
    private UIGrid rootGrid;
    private int index = 0;
    private Transform gridRootT;
    private bool hiding = false;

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

    void Init()
    {
        gridRootT = this.transform.FindChild("Root");
        rootGrid = gridRootT.GetComponent<UIGrid>();
        for (int i = 0; i < gridRootT.childCount; i++)
        {
            UIEventListener.Get(gridRootT.GetChild(i).gameObject).onClick = OnClick;
        }

        AddListener();
    }

    void AddListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ON_COMBAT_START, _OnCombatStart);
    }

    void RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ON_COMBAT_START, _OnCombatStart);
    }

    void OnClick(GameObject go)
    {
        if (!hiding)
        {
            StartCoroutine(StepHide(go));
        }
    }

    void _OnCombatStart(object sender, System.EventArgs e)
    {
        StartCoroutine(StepShow());
    }

    IEnumerator StepShow()
    {
        hiding = false;
        while (index < gridRootT.childCount)
        {
            gridRootT.GetChild(index).gameObject.SetActive(true);
            index++;
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(10f);
        // From this point clicks are ignored, so StepHide and this loop never both destroy the
        // same tip.
        hiding = true;
        index = gridRootT.childCount;
        while (index > 0)
        {
            gridRootT.GetChild(index - 1).FindChild("Anima").animation.Play("TeachGuideTuichangAnimation");
            yield return new WaitForSeconds(1f);
            Destroy(gridRootT.GetChild(index - 1).gameObject);
            yield return new WaitForSeconds(.1f);
            // Re-reading childCount after the short wait lets the loop end once every tip has been
            // destroyed.
            index = gridRootT.childCount;
        }
    }

    IEnumerator StepHide(GameObject go)
    {
        go.transform.FindChild("Anima").animation.Play("TeachGuideTuichangAnimation");
        yield return new WaitForSeconds(1f);
        // Destroy takes effect at the end of the frame, so detaching first makes childCount drop
        // at once. With index lowered as well, StepShow keeps pointing at the next tip not yet
        // shown. Example: with 4 tips, 2 shown and tip 0 removed, 3 tips remain and index is 1.
        go.transform.parent = null;
        index--;
        Destroy(go);
    }
}
