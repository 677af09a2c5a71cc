/*
 * Highlights one term-word button when the drag target points toward it. Each frame, Update
 * measures an angle in screen space, taken at the sibling "Inductor", between this button and the
 * target transform that the panel sets. It stores that angle in the panel's static mItemAngle
 * under this item's term type. The item selects itself when its angle is the smallest stored one
 * and the panel allows selection. All items share that dictionary and
 * BattleTermWordPanel.selectTermWordType, so on a tie the last item to update wins.
 */
using UnityEngine;

public class BattleTermWordItem : MonoBehaviour
{
    GameObject	objSelectState;
    GameObject	objUnselectState;
    TermWordType  termWordType;
    Transform targetTrans;
    Camera uiCamera;
    Transform transZero;
    TweenScale mTweenScale;

    void Awake()
    {
        XDataBattleTermWordItem studyItem = this.GetComponent<XDataBattleTermWordItem>();
		if (studyItem != null)
        {
			this.enabled		= studyItem.enabled;
			objSelectState		= studyItem.objSelectState;
			objUnselectState	= studyItem.objUnselectState;
            termWordType        = studyItem.termWordType;
        }
        Init();
    }

    void Update()
    {
        if (targetTrans != null && transZero != null)
        {
            Vector3 posToTarget = GetLocalPosition(transform.position) - GetLocalPosition(transZero.position);
            Vector3 tagetPos = GetLocalPosition(targetTrans.position) - GetLocalPosition(transZero.position);
            float angle = Vector3.Angle(posToTarget, tagetPos);
            SaveButtonAngle(angle);
            // Example: stored angles of 30, 50 and 100 give a minimum of 30, so only the item at
            // 30 degrees selects; other items' entries may still hold the previous frame's angles.
            if (angle <= GetMinAngle() && BattleTermWordPanel.canSelectTarget)
            {
                BattleTermWordPanel.selectTermWordType = termWordType;
                ButtonState(true);
            }
            else
            {
                // GetMinAngle caps its result at 90, so this branch resets the selection to normal
                // only when no item lies within 90 degrees.
                if(GetMinAngle() >= 90)
                    BattleTermWordPanel.selectTermWordType = TermWordType.EM_TYPE_NORMAL;
                ButtonState(false);
            }
        }
    }

	void Init()
	{
        InitComponent();
        InitData();
	}

    void InitComponent()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        }

        transZero = transform.parent.Find("Inductor");
        Transform buttonT = transform.FindChild("Button_On/button");
        if (buttonT)
        {
            mTweenScale = buttonT.GetComponent<TweenScale>();
        }
    }

    void InitData()
    {
        ButtonState(false);
    }

	void TerButtonDragOver(GameObject go)
	{
        BattleTermWordPanel.selectTermWordType = termWordType;
		ButtonState(true);
	}

    void ButtonState(bool bSelect)
    {
        // The select object's active flag serves as the current state; returning early stops the
        // tween from restarting every frame.
        if (objSelectState.activeSelf == bSelect)
            return;

        objSelectState.SetActive(bSelect);
        objUnselectState.SetActive(!bSelect);

		if (bSelect)
		{
			if (mTweenScale)
			{
				mTweenScale.PlayForward();
			}
		}
		else
		{
			if (mTweenScale)
			{
				mTweenScale.PlayReverse();
			}
		}
    }

    Vector3 GetLocalPosition(Vector3 pos)
    {
        // Using screen coordinates with z cleared makes the angle a flat 2D measure that ignores
        // depth.
        pos = uiCamera.WorldToScreenPoint(pos);
        pos.z = 0;

        return pos;
    }

    void SaveButtonAngle(float angle)
    {
        int index = (int)this.termWordType;
        if (!BattleTermWordPanel.mItemAngle.ContainsKey(index))
            BattleTermWordPanel.mItemAngle.Add(index, angle);
        else
            BattleTermWordPanel.mItemAngle[index] = angle;
    }

    float GetMinAngle()
    {
        float angleTmp = 90;
        foreach (float angle in BattleTermWordPanel.mItemAngle.Values)
        {
            float angletmp = angle;
            if (angletmp < angleTmp)
                angleTmp = angletmp;
        }
        return angleTmp;
    }

    public void SetTargetTrans(Transform worldTrans)
    {
        targetTrans = worldTrans;
    }
}
