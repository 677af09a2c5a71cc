/*
 * Shows a stacked feed of kill notices using a fixed pool of child PcBattleKillItem objects. Awake
 * subscribes ShowSkillNotice to the player-killed event, which filters the deaths worth showing
 * and queues a copy of their data. Each frame Update takes at most one queued notice, places a
 * pooled item in the next slot and slides it in; once shown items have been up for showTime, the
 * oldest fades out, returns to the pool, and the rest slide up one slot. The outAnimationTime flag
 * holds back new entries and further fades until that slide finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PcObKillNoticePanel : MonoBehaviour {
    /// <summary>
    /// Also reused as the fade-out duration in outAnimation.
    /// </summary>
    public float enterAnimationTime = 0.5f;
    public float upAnimationTime = 0.1f;

    public float showTime = 2.0f;
    public float enterAnimationPositionX = 180;
    /// <summary>
    /// Vertical gap between stacked notices; items are placed and moved up in steps of this size.
    /// </summary>
    public float distance = 65;
    Queue<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs> m_informationQueue;
    Queue<PcBattleKillItem> m_KillItemQueue;
    List<PcBattleKillItem> m_ShowKillItemList;

    /// <summary>
    /// True from the start of a fade-out until the following slide-up ends; while set, ShowNotice
    /// adds nothing and no second fade starts.
    /// </summary>
    bool outAnimationTime = false;
    /// <summary>
    /// One timer shared by all shown items and reset after each removal, so each following item
    /// stays at least showTime after the previous one left.
    /// </summary>
    float passTime = 0.0f;

    /// <summary>
    /// Set on every kill event from the player number mode and compared against the dead
    /// character's RoleID.
    /// </summary>
    int dalongId = 0;
    int xiaolongId = 0;

    void Awake() {
        XDataPcObKillNoticePanel dataScript = this.GetComponent<XDataPcObKillNoticePanel>();
        if (dataScript != null) {
            // The panel's enabled state follows the data script's; while disabled, Unity skips
            // Update, so queued notices are not shown.
            enabled = dataScript.enabled;
        }


        m_informationQueue = new Queue<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs>();
        m_KillItemQueue = new Queue<PcBattleKillItem>();
        m_ShowKillItemList = new List<PcBattleKillItem>();

        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>
            .GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.OnPlayerKilled,
            new System.EventHandler<System.EventArgs>(ShowSkillNotice));
    }

    // Use this for initialization  
    void Start() {
        initPcBattleKillItem();
    }


    void initPcBattleKillItem() {
        // Each child is hidden and becomes a free pool slot.
        for (int i = 0; i < this.transform.childCount; i++) {
            PcBattleKillItem script = this.transform.GetChild(i).GetComponent<PcBattleKillItem>();
            script.SetActive(false);
            m_KillItemQueue.Enqueue(script);
        }
    }

    void ShowSkillNotice(object sender, System.EventArgs e) {
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs eventArgs = e as selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs;

        // Builds a separate DeadEventArgs from the received one, copying the four fields that
        // ShowNotice later reads.
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs deadEventArgs = new selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs();
        deadEventArgs.iAttackActorID = eventArgs.iAttackActorID;
        deadEventArgs.iAttackerTeam = eventArgs.iAttackerTeam;
        deadEventArgs.iDeadActorID = eventArgs.iDeadActorID;
        deadEventArgs.mAssistList = eventArgs.mAssistList;

          selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor bCharactor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(deadEventArgs.iDeadActorID);
          selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor aCharactor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(deadEventArgs.iAttackActorID);

        if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.BigBattleFakeHuman) {
            dalongId = 47012;
            xiaolongId = 47013;
        } else {
            dalongId = 45002;
            xiaolongId = 45004;
        }

        if (bCharactor != null && aCharactor != null) {
            // Both killer and victim must be found by the manager, and only deaths of heroes,
            // pets, or characters whose RoleID matches one of the two mode-dependent ids qualify.
            if (bCharactor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO || bCharactor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.PET || bCharactor.staticData.RoleID == dalongId || bCharactor.staticData.RoleID == xiaolongId) {
                // Summoned characters are skipped even when they pass the role test above.
                if (bCharactor.staticData.SubRoleType == evvaRa.Charactor.CharactorDataDefine.EACTORACTIONTYPE.SUMMONED) {
                    return;
                }

                if (bCharactor.staticData.RoleID == 41901 || bCharactor.staticData.RoleID == 41902 || bCharactor.staticData.RoleID == 41903 || bCharactor.staticData.RoleID == 43001) {
                    // For these four RoleIDs a self-kill, where attacker and victim are the same
                    // actor, is not shown.
                    if (deadEventArgs.iAttackActorID == deadEventArgs.iDeadActorID) {
                        return;
                    }
                }

                m_informationQueue.Enqueue(deadEventArgs);
            }
        }
    }

    void ShowNotice() {
        // At most one notice per frame, and only with a free pool item and no fade-out in
        // progress; otherwise the data waits in the queue.
        if (m_informationQueue.Count != 0 && m_KillItemQueue.Count > 0 && !outAnimationTime) {
            selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DeadEventArgs useData = m_informationQueue.Dequeue();

            // Position is taken before the item leaves the pool, so it depends on the free count
            // at that moment.
            Vector3 position = getShowPosition();

            PcBattleKillItem obj = m_KillItemQueue.Dequeue();
            obj.SetActive(true);
            obj.transform.localPosition = position;

            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor aCharactor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(useData.iAttackActorID);
            if (aCharactor != null && aCharactor.staticData.SubRoleType == evvaRa.Charactor.CharactorDataDefine.EACTORACTIONTYPE.SUMMONED) {
                // A summoned attacker is credited through its OwnerID rather than its own actor
                // ID.
                obj.Init(aCharactor.OwnerID, useData.mAssistList, useData.iDeadActorID, useData.iAttackerTeam);
            } else {
                obj.Init(useData.iAttackActorID, useData.mAssistList, useData.iDeadActorID, useData.iAttackerTeam);
            }
            StartCoroutine(enterAnimation(obj));
        }
    }

    //计算即将进入对象的位置
    Vector3 getShowPosition() {
       
        // The free count sets the slot. Example with distance 65: three free items give y = -(4 -
        // 3) * 65 = -65; one free item gives -195.
        return  new Vector3(0, -(4 - m_KillItemQueue.Count) * distance, 0);
    }

    void moveUp() {
        // When called from outAnimation the pool has just gained an item, so the remaining shown
        // items slide up.
        if (m_KillItemQueue.Count != 0) {
            StartCoroutine(moveUpAnimation(m_ShowKillItemList));
        } else {
            outAnimationTime = false;
            passTime = 0;
        }
    }

    IEnumerator moveUpAnimation(List<PcBattleKillItem> obj) {
        foreach (PcBattleKillItem item in obj) {
            Vector3 curPosition = item.transform.localPosition;

            Vector3 position = new Vector3(curPosition.x, curPosition.y + distance, 0);
            TweenPosition.Begin(item.gameObject, upAnimationTime, position);
        }
        yield return new WaitForSeconds(upAnimationTime);

        outAnimationTime = false;
        passTime = 0;
    }

    IEnumerator enterAnimation(PcBattleKillItem obj) {
        // Zero-length tween makes the item fully opaque at once, undoing the fade from a previous
        // use.
        TweenAlpha.Begin(obj.gameObject, 0.0f, 1.0f);
        // Slides right by enterAnimationPositionX from the slot position.
        Vector3 position = new Vector3(enterAnimationPositionX + obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
        TweenPosition.Begin(obj.gameObject, enterAnimationTime, position);

        yield return new WaitForSeconds(enterAnimationTime);
        // Joined to the shown list only after the slide, so the display timer and slide-ups ignore
        // an item still entering.
        m_ShowKillItemList.Add(obj);
    }

    IEnumerator outAnimation(PcBattleKillItem obj) {
        TweenAlpha.Begin(obj.gameObject, enterAnimationTime, 0.0f);
        yield return new WaitForSeconds(enterAnimationTime);
        // Back in the pool before moveUp, so the next getShowPosition sees one more free item and
        // uses the slot freed at the bottom.
        m_KillItemQueue.Enqueue(obj);
        m_ShowKillItemList.Remove(obj);
        obj.SetActive(false);
        moveUp();
    }

    void Update() {
        ShowNotice();

        if (m_ShowKillItemList.Count != 0) {
            passTime = passTime + Time.deltaTime;
            // Only the oldest item, at index 0, fades; the flag stops this branch restarting the
            // fade on later frames.
            if (passTime >= showTime && !outAnimationTime) {
                outAnimationTime = true;
                StartCoroutine(outAnimation(m_ShowKillItemList[0]));
            }
        }
    }
}
