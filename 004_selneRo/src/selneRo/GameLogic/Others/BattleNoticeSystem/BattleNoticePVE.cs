/*
 * Subscribes to actor deaths only while its game object is enabled and queues one notice per death
 * in BattleNoticeMgr. It keeps no streak or first-blood state, so every hero death gives the same
 * plain kill notice and every building death the same building notice.
 */
using System;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// In the tutorial, each death of a hero or building becomes a plain kill notice while this
    /// component lives on the notice panel.
    /// </summary>
    public class BattleNoticePVE : MonoBehaviour
    {
        void OnEnable()
        {
            // Pairing with OnDisable means a disabled panel hears no deaths and re-enabling does
            // not add a second listener.
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, OnActorDead);
        }

        void OnDisable()
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, OnActorDead);
        }

        private void OnActorDead(object sender, EventArgs e)
        {
            DeadEventArgs args = e as DeadEventArgs;
            // Death events with any other args type are ignored.
            if (args == null)
                return;
            BattleNoticeMgr mgr = TSingleton<BattleNoticeMgr>.GetInstance();
            BattleNoticeContent content = new BattleNoticeContent();
            content.attackID = args.iAttackActorID;
            content.defendID = args.iDeadActorID;
            content.attackTeamID = args.iAttackerTeam;
            bool build = mgr.IsBuild(args.iDeadActorID);
            content.type = BattleNoticeDefine.TypeDefine.NOTICE_TYPE_MONSTER_KILL;
            content.noticeID = (int)(build ? BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_ENEMY_GET_DESTOR : BattleNoticeDefine.NoticeID.SELF_SPELL_DEAD_HERO);
            mgr.AddNotice(content);
        }
    }
}
