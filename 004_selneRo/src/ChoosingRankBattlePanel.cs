/*
 * Drives the panel for choosing a ranked battle size. Awake pulls its widgets and Animation from a
 * sibling XDataChoosingRankBattlePanel and, only when that component exists, wires the rule
 * button. Show and Hide choose between two enter/exit animation pairs by map mode. Show also
 * publishes the enter clip's length to ObjectPosition.delayAnimationTime so other objects can wait
 * for it.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;

public class ChoosingRankBattlePanel : MonoBehaviour
{
    GameObject objBattle5V5;
    GameObject objBattle3V3;

    GameObject objBattleRule;

    GameObject obj5V5HeroCountLimitWarning;
    GameObject obj3V3HeroCountLimitWarning;

    UILabel lab5V5NeedHeroMiniNumber;
    UILabel lab3V3NeedHeroMiniNumber;

    GameObject objBack;

    Animation mAnimation;

    /// <summary>
    /// Clip names passed to Animation.Play: the first pair is used for RANKING and NEW_PLAYER_3V3,
    /// the 5v5 pair for every other map mode.
    /// </summary>
    string animationInString = "ModetoChoosingAnimation";
    string animationOutString = "ModetoChoosingtuichangAnimation";

    string animationIn5v5String = "ModetoChoosingBattle5v5";
    string animationOut5v5String = "ModetoChoosingBattle5v5tuichang";

    void Awake()
    {
        XDataChoosingRankBattlePanel mData = GetComponent<XDataChoosingRankBattlePanel>();
        if (mData != null)
        {
            this.objBattle5V5 = mData.ObjBattle5V5;
            this.objBattle3V3 = mData.ObjBattle3V3;
            this.objBattleRule = mData.ObjBattleRule;
            this.obj5V5HeroCountLimitWarning = mData.Obj5V5HeroCountLimitWarning;
            this.obj3V3HeroCountLimitWarning = mData.Obj3V3HeroCountLimitWarning;
            this.lab5V5NeedHeroMiniNumber = mData.Lab5V5NeedHeroMiniNumber;
            this.lab3V3NeedHeroMiniNumber = mData.Lab3V3NeedHeroMiniNumber;
            this.objBack = mData.ObjBack;
            this.mAnimation = mData.mAnimation;

            // Init runs only inside this branch, so without the data component the rule button
            // never gets a click handler.
            Init();
        }
    }

    void Init()
    {
        if(objBattleRule)
        {
            UIEventListener.Get(objBattleRule).onClick = onClickBattleRuleButton;
        }
    }

    private void onClickBattleRuleButton(GameObject go)
    {
         // Shows the rule text, UI string 3182, in a long-lasting OK message box.
         UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(3182), MessageTipType.Long);
    }

    public void Show(CombatMapMode mapMode)
    {
        if(mapMode == CombatMapMode.RANKING || mapMode == CombatMapMode.NEW_PLAYER_3V3)
        {
            if(mAnimation)
            {
                mAnimation.Play(animationInString);
            }
            // Publishes the clip length in seconds through a static field, so any reader of
            // ObjectPosition.delayAnimationTime sees the length from the most recent Show.
            ObjectPosition.delayAnimationTime = mAnimation.animation[animationInString].length;
        }
        else
        {
            if (mAnimation)
            {
                mAnimation.Play(animationIn5v5String);
            }
            ObjectPosition.delayAnimationTime = mAnimation.animation[animationIn5v5String].length;
        }
    }

    public bool Hide(CombatMapMode mapMode)
    {
        if (mapMode == CombatMapMode.RANKING || mapMode == CombatMapMode.NEW_PLAYER_3V3)
        {
            if (mAnimation)
            {
                mAnimation.Play(animationOutString);
            }
        }
        else
        {
            if (mAnimation)
            {
                mAnimation.Play(animationOut5v5String);
            }
        }

        // Always returns true; the exit clip plays on its own and nothing here waits for it to
        // finish.
        return true;
    }

    private void initPanelUI()
    {
        // The 3v3 minimum comes from BattleModeManager's ladderMinHeroCount, while the 5v5 minimum
        // is written as the fixed text 16.
        lab3V3NeedHeroMiniNumber.text = TSingleton<BattleModeManager>.GetInstance().ladderMinHeroCount.ToString();
        lab5V5NeedHeroMiniNumber.text = "16";

        this.showHeroCountLackWarning();
    }

    private void showHeroCountLackWarning()
    {
        // Both warnings are switched on whatever the hero counts are.
        this.obj3V3HeroCountLimitWarning.SetActive(true);
        this.obj5V5HeroCountLimitWarning.SetActive(true);
    }
}
