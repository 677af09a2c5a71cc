/*
 * Drives an in-battle teaching banner with two blocks: a goal block with a check mark and an
 * unlock block. Callers pass the new type and text to UpdateTeachContent first, then call
 * PlaySwitchAnimation with the new and the previous type. For each transition, that method either
 * plays an animation, swaps which block is visible, or writes the stored text into the goal label.
 * When a goal follows a goal, a coroutine plays the check animation first and only afterwards
 * fades the check and shows the new text.
 */
using System.Collections;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.GameLogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;

public class BattleTeachPanel : NGUIBasePanel
{
    /// <summary>
    /// Last text given to UpdateTeachContent; goal text waits here until PlaySwitchAnimation or
    /// _DelayCheckAnim writes it to lbDesc_1.
    /// </summary>
    string strContent = string.Empty;

    bool bInit = false;

    GameObject objCheck;
    GameObject GoalDesc;
    GameObject UnLockDesc;

    UIWidget wgtCheck;
    UILabel lbDesc_1;
    UILabel lbDesc_2;

    Animation mAnimation;

    string strEnterAnim = "BattleTeachAnimation";
    string strSwitchAnim = "BattleTeachSwitchAnimation";
    string strCheckAnim = "BattleTeachCheckAnim";

    private const float fHideAlpha = 0.003921569f;

    public TeachType CurrentTeachType
    {
        get;
        private set;
    }

    public bool IsUnLock
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        // bInit limits the hierarchy lookups to a single run even if Awake is entered again.
        if (!bInit)
        {
            _Init();
        }
        base.Awake();
    }

    public override void Show()
    {
        base.Show();
    }

    void _Init()
    {
        _InitComponent();
        bInit = true;
    }

    void _InitComponent()
    {
        Transform trans = transform;

        // Children are resolved by fixed paths under "Animation", so renaming or moving them in
        // the prefab breaks these lookups.
        mAnimation = trans.Find("Animation").animation;

        lbDesc_1 = trans.Find("Animation/Desc_1/Label").GetComponent<UILabel>();
        lbDesc_2 = trans.Find("Animation/Desc_2/Label").GetComponent<UILabel>();

        GoalDesc = trans.Find("Animation/Desc_1").gameObject;
        UnLockDesc = trans.Find("Animation/Desc_2").gameObject;

        // The check mark is optional: if this path is missing, objCheck and wgtCheck stay null and
        // every later use of the check is skipped.
        Transform trannsCheck = trans.Find("Animation/Desc_1/Check/Check");

        if (trannsCheck != null)
        {
            objCheck = trannsCheck.gameObject;
            wgtCheck = trannsCheck.GetComponent<UIWidget>();
        }
    }

    public void UpdateTeachContent(TeachType type, string content)
    {
        strContent = content;

        // Only unlock text is written at once; goal text is applied later by PlaySwitchAnimation
        // or by _DelayCheckAnim.
        if (type == TeachType.UnLock)
        {
            if (lbDesc_2 != null)
            {
                lbDesc_2.text = content;
            }
        }

        CurrentTeachType = type;
    }

    public void PlayEnterAnimation()
    {
        if (mAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, strEnterAnim, true, 1.0f);
        }
    }

    public void PlaySwitchAnimation(TeachType cur, TeachType last)
    {
        // Any (cur, last) pair that matches none of the branches below leaves the panel unchanged.
        if (cur == TeachType.Goal && last == TeachType.UnLock)
        {
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, strSwitchAnim, true, 1.0f);
            }
        }
        else if (cur == 0 && last == TeachType.Goal)
        {
            if (lbDesc_1 != null)
            {
                lbDesc_1.text = strContent;
            }

            if (wgtCheck != null)
            {
                wgtCheck.alpha = fHideAlpha;
            }
        }
        else if (cur == TeachType.UnLock && last == TeachType.Goal)
        {
            // Going from goal to unlock hides the goal block and shows the unlock block, while
            // still refreshing the now hidden goal label and check.
            if (GoalDesc != null)
            {
                GoalDesc.SetActive(false);
            }

            if (UnLockDesc != null)
            {
                UnLockDesc.SetActive(true);
            }

            if (lbDesc_1 != null)
            {
                lbDesc_1.text = strContent;
            }

            if (wgtCheck != null)
            {
                wgtCheck.alpha = fHideAlpha;
            }
        }
        else if (cur == TeachType.Goal && last == TeachType.Goal)
        {
            // Stopping by name and starting again restarts a pending check sequence rather than
            // running two at once. The activeSelf test avoids starting a coroutine on an inactive
            // object.
            if (gameObject.activeSelf)
            {
                StopCoroutine("_DelayCheckAnim");
                StartCoroutine("_DelayCheckAnim");
            }
        }
    }

    IEnumerator _DelayCheckAnim()
    {
        if (mAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, strCheckAnim, true, 1.0f);

            // The wait equals the clip length, so the check fades to the near-zero alpha and the
            // new goal text replaces the old only after the check animation ends.
            float animLength = mAnimation.animation[strCheckAnim].length;

            yield return new WaitForSeconds(animLength);

            if (wgtCheck != null)
            {
                wgtCheck.alpha = fHideAlpha;
            }

            if (lbDesc_1 != null)
            {
                lbDesc_1.text = strContent;
            }
        }
    }
}
