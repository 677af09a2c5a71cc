/*
 * Shows a hero's kill, soldier-kill, death and assist counts and keeps them current through a
 * HeroScoreListener whose callbacks write into the four labels. InitInfo resolves the hero from
 * the given actor, fills the eye item, then swaps in the new listener; OnDestroy releases it.
 */
using UnityEngine;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using galvaTra.Charactor;

public class PcDetailPanel : MonoBehaviour
{
    public UILabel killSoliderNum;   //补兵
    public UILabel killHeroNum;    //击杀英雄
    public UILabel deathNum;         //死亡
    public UILabel assistNum;        //助攻

    HeroScoreListener _curHeroListener = null;

    private void Awake()
    {
        XDataPcDetailPanel data = GetComponent<XDataPcDetailPanel>();
        if (data != null)
        {
            killSoliderNum = data.killSoliderNum;
            killHeroNum = data.killHeroNum;
            deathNum = data.deathNum;
            assistNum = data.assistNum;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="actor"></param>
    public void InitInfo(DynamicCharactor actor)
    {
		if(actor == null){
			return ;
		}

        // The hero is looked up by the actor's OwnerID, so the panel shows the owner's figures,
        // not necessarily the actor's own; nothing changes if no owner is found.
        DynamicCharactor monsterActor = DynamicCharactorMgr.GetInstance().FindCharactor(actor.OwnerID);
        if(monsterActor == null) return;

        // The eye item is optional and is set up only when the child and its OBBattleEye both
        // exist.
        Transform itemEye = this.transform.FindChild("Item_eye");
        if (itemEye != null)
        {
            OBBattleEye obEye = itemEye.GetComponent<OBBattleEye>();
            if (obEye != null)
            {
                obEye.InitInfo(monsterActor);
            }
        }
      
        _SetHero(monsterActor.InstanceID);
    }
    bool _SetHero(int heroInstanceId)
    {
        HeroScoreListener heroScoreListener = HeroScoreListener.Create(heroInstanceId);
        // On failure the previous listener and the labels are left as they were.
        if (heroScoreListener == null) return false;

        // The old listener is cleared before the new one takes over, so callbacks tied to the
        // previous hero are released first.
        _ClearListener();
        _curHeroListener = heroScoreListener;
        // Each callback checks its label for null, so a panel missing one label still tracks the
        // others.
        _curHeroListener.InitScore(ScoreType.KILL, (score) =>
        {
            if (killHeroNum != null)
            {
                killHeroNum.text = score.ToString();
            }
        });
        _curHeroListener.InitScore(ScoreType.SOLDIERKILL, (score) =>
        {
            if (killSoliderNum != null)
            {
                killSoliderNum.text = score.ToString();
            }
        });
        _curHeroListener.InitScore(ScoreType.DIE, (score) =>
        {
            if (deathNum != null)
            {
                deathNum.text = score.ToString();
            }
        });
        _curHeroListener.InitScore(ScoreType.ASSIST, (score) =>
        {
            if (assistNum != null)
            {
                assistNum.text = score.ToString();
            }
        });

        return true;
    }

    #region override functions
    void OnDestroy()
    {
        _ClearListener();
    }
    #endregion

    #region private functions:
    void _ClearListener()
    {
        if (_curHeroListener != null)
        {
            _curHeroListener.ClearAll();
            // Nulled so that a later call, such as from OnDestroy, does nothing.
            _curHeroListener = null;
        }
    }
    #endregion
}
