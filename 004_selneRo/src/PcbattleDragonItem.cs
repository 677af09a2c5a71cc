/*
 * Drives one dragon timer entry. WhenShowInit loads the dragon's data from the boss ID, sets both
 * icon sprites, plays the intro animation and starts a once-per-second countdown from the given
 * born time. When the count reaches zero, the entry switches to a notice animation and the text
 * "Alive". When an actor with the same role ID dies, the label is cleared and the out animation
 * plays. Each animation played is followed, after its clip length, by a UI refresh of this
 * transform.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using galvaTra.Charactor;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.UIScript;

public class PcbattleDragonItem : MonoBehaviour
{
    /// <summary>
    /// Tick length in whole seconds; Update subtracts it from bossBornTime each time the
    /// accumulated frame time reaches it.
    /// </summary>
    private const int intervalTime = 1;
    private UISprite dragonIconSprite;
    private UISprite dragonIconSpriteClone;
    private UILabel dragonCDTimeLable;
    private DynamicCharactor m_actor;
    private DynamicCharactorData actorData;
    private float addTime;
    private bool canAddTime;
    /// <summary>
    /// Only a default; WhenShowInit replaces it with the param's born time before counting starts.
    /// </summary>
    private int bossBornTime = 60;
    private string dragonInAnimaString = "PcBattleDragonIn";
    private string dragonNoticeAnimaString = "PcBattleDragonNotice";
    private string dragonOutAnimaString = "PcBattleDragonOut";

    void Awake()
    {
        XDataPcbattleDragonItem mData = GetComponent<XDataPcbattleDragonItem>();
        if (mData != null)
        {
            this.enabled = mData.enabled;
            dragonCDTimeLable = mData.dragonCDTimeLable;
            dragonIconSprite = mData.dragonIconSprite;
            dragonIconSpriteClone = mData.dragonIconSpriteClone;
        }
    }

    public void WhenShowInit(BossBornParam Param)
    {
        bossBornTime = Param.bornTime;
        // actorData may be null when no data exists for the ID; the icons are then left unchanged
        // and the death handler never matches.
        actorData = DynamicCharactorDataMgr.GetInstance().GetData(Param.bossId);
        InitData();
        // Subscribing here rather than in Awake means the item reacts to deaths only once it has
        // been shown; Hide and OnDestroy remove the listener.
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, BossDead);
    }

    private void InitData()
    {

        PlayAnimation(dragonInAnimaString);
        if (actorData != null)
        {
            if (dragonIconSprite)
            {
                if (dragonIconSprite.atlas == null)
                {
                    // Assigns the shared battle atlas only when the sprite has none, so an atlas
                    // set in the prefab is kept.
                    dragonIconSprite.atlas = DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                }
                dragonIconSprite.spriteName = actorData.Icon;
            }
            if (dragonIconSpriteClone)
            {
                if (dragonIconSpriteClone.atlas == null)
                {
                    dragonIconSpriteClone.atlas = DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                }
                dragonIconSpriteClone.spriteName = actorData.Icon;
            }
        }
        if (dragonCDTimeLable)
        {
            dragonCDTimeLable.text = string.Empty;
        }
        // Turns on the countdown in Update.
        canAddTime = true;
    }

    private void RemvoveListener()
    {
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, BossDead);
    }

    void OnDestroy()
    {
        RemvoveListener();
    }

    void Update()
    {
        if (!canAddTime)
            return;
        // Accumulates frame time, and the reset to 0 on each tick drops any leftover fraction. For
        // example, a born time of 60 shows 59 after the first tick, formatted as minutes and
        // seconds.
        addTime += Time.deltaTime;
        if (addTime >= PcbattleDragonItem.intervalTime)
        {
            addTime = 0;
            bossBornTime-=PcbattleDragonItem.intervalTime;
            ShowDragonReliveCD(bossBornTime);
        }
    }
    private void Hide()
    {
        if (dragonCDTimeLable)
        {
            dragonCDTimeLable.text = string.Empty;
        }
        RemvoveListener();
        m_actor = null;
        
        PlayAnimation(dragonOutAnimaString);
    }

    private void ShowDragonReliveCD(int cur)
    {
        if (cur > 0)
        {
            if (dragonCDTimeLable)
            {
                // TimeToString is given milliseconds, hence the multiply by 1000.
                dragonCDTimeLable.text = TimeHelper.TimeToString((double)cur * 1000, "m-s");
                dragonCDTimeLable.MarkAsChanged();

            }
        }
        else
        {
            // At zero or below, the label is no longer updated here and the alive transition
            // starts instead.
            StartCoroutine("DelayInit");
        }

    }

    IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.5f);//预留提示动画时间
        PlayAnimation(dragonNoticeAnimaString);
        // Stops the countdown, so Update returns early from now on.
        canAddTime = false;
        dragonCDTimeLable.text = "Alive";
        dragonCDTimeLable.MarkAsChanged();
    }

    private void BossDead(object sender, EventArgs e)
    {
        DeadEventArgs tmpArgs = e as DeadEventArgs;
        DynamicCharactor deathActor = DynamicCharactorMgr.GetInstance().FindCharactor(tmpArgs.iDeadActorID);
        // Matches on role ID, not actor ID, so the death of any actor with the dragon's role hides
        // the entry.
        if (deathActor != null && actorData != null && deathActor.staticData.RoleID == actorData.RoleID)
        {
            Hide();
        }
    }

    private void PlayAnimation(string AnimaString)
    {
        Animation animation = GetComponent<Animation>();
        // A clip that is already playing is skipped, so repeated calls neither restart it nor
        // queue another refresh.
        if (animation != null && !animation.IsPlaying(AnimaString))
        {
            animation.Play(AnimaString);
            // The refresh waits for the clip's length, so it runs once the animation has finished.
            StartCoroutine(DeplayFreshUI(animation[AnimaString].length));
        }
    }
    IEnumerator DeplayFreshUI(float time)
    {
        yield return new WaitForSeconds(time);
        UIHelper.FreshUI(transform);
    }
}
