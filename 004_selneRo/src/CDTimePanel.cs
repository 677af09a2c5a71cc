/*
 * Shows a countdown number above a character's head. InitData points the attached HPFollowTarget
 * at the actor's "Dummy_head" transform, moves the panel up and hides it. After that, UpdateCDTime
 * sets visibility and the label text.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

public class CDTimePanel : MonoBehaviour 
{
	private UILabel lbCDNum;

    void Awake()
    {
        XDataCDTimePanel xData = GetComponent<XDataCDTimePanel>();
        if (xData != null)
        {
            lbCDNum = xData.lbCDNum;
        }
    }

    public void InitData(DynamicCharactor mActor)
    {
        HPFollowTarget tmpGo = this.GetComponent<HPFollowTarget>();          
        Transform headTrans = mActor.findUserTransform("Dummy_head");
        // If there is no head transform or follower, the panel keeps its current position and
        // active state.
        if (headTrans == null || tmpGo == null)
            return;

        tmpGo.target = headTrans;
        base.gameObject.transform.localPosition = new Vector3(0, 2200, 0);
        base.gameObject.SetActive(false);
    }

    public void UpdateCDTime(int CDTimeNum, bool bShow)
    {
        base.gameObject.SetActive(bShow);
        if (lbCDNum)
        {
            lbCDNum.text = CDTimeNum.ToString();
        }
        return;
    }

    void OnDestroy()
    {
    }
}
