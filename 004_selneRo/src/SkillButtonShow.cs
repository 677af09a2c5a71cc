/*
 * Shows or hides a skill button according to the cooldown of the active hero's skill at a fixed
 * slot. Awake copies references from XDataSkillButtonShow and subscribes to the battle-started
 * flag. When that flag turns true, the handler unsubscribes itself, reads the current active hero
 * and its skill model, and creates a SkillCDListener that reports cooldown changes to
 * OnSkillCDTimeChange. OnDestroy disposes that listener.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;

//节点：战场 HUD 
public class SkillButtonShow : MonoBehaviour {

    public GameObject objSkillButton;

	/// <summary>
	/// Skill slot that is watched; it is read once, when the battle starts.
	/// </summary>
	private int mSkillIndex = 4;

    private DynamicCharactor mRelatedHero;
	protected HeroSkillModel mCurSkillModel;

    private SkillCDListener mCachedSkillCDListener;

    void Awake()
    {
		XDataSkillButtonShow xDataComponent = GetComponent<XDataSkillButtonShow>();
		if (xDataComponent != null)
		{
			this.enabled = xDataComponent.enabled;
			objSkillButton = xDataComponent.objSkillButton;
		}
		
        // Init runs whatever enabled value was copied above.
        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    private void Init()
    {
        InitData();
        InitListener();
    }

    private void InitData()
    {
    }

    private void InitListener()
    {
        LevelInfoManager.GetInstance().m_BattleStarted.AddListener(OnBattleStartStateChanged);
    }

    private void RemoveListener()
    {
        if (null != mCachedSkillCDListener)
        {
            mCachedSkillCDListener.Dispose();
        }
    }

    private void OnBattleStartStateChanged(bool cur, bool last)
    {
        if (cur)
        {
            // One-shot: later changes to the flag no longer reach this handler.
            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(OnBattleStartStateChanged);

            mRelatedHero = BvEventProcess.Instance.CurActiveHero;

            // With no active hero, no cooldown listener exists and the button keeps its current
            // state.
            if (null != mRelatedHero)
            {
                mCurSkillModel = mRelatedHero.GetSkillModelByIndex(mSkillIndex);
                mCachedSkillCDListener = new SkillCDListener(mRelatedHero, mCurSkillModel, OnSkillCDTimeChange);
            }
        }
    }

    private void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        // Without a skill model, the button is forced visible.
        if (null == mCurSkillModel || null == objSkillButton)
        {
            if (null != objSkillButton)
            {
                objSkillButton.SetActive(true);
            }
            return;
        }

		// A running cooldown hides the button only for a skill that cannot be cancelled. A
		// cancellable skill's button stays as it is until the cooldown ends, and then it is shown.
		if (curCDTime > 0f && mCurSkillModel.IsCanCancel.Value == false)
		{
			if (objSkillButton.activeSelf)
			{
				objSkillButton.SetActive(false);
			}
		}
		else if (curCDTime <= 0f)
		{
			if (mCurSkillModel.IsCanCancel.Value == true || !objSkillButton.activeSelf)
			{
				objSkillButton.SetActive(true);
			}
		}
    }
}
