/*
 * Drives a scripted ban-and-pick round by feeding timed notifications into the BanTest singleton,
 * in two variants that differ only in the announced ban list and the wait lengths. Each component
 * starts its Begin coroutine on Start. The coroutine announces the ban list, waits one second,
 * then reads three friendly and three enemy players from the BanSelHeroModel select info. It then
 * gives four ban turns and four selection turns, waiting a fixed interval after each notification.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.SelectHero;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Long-paced variant: fifteen ids in the ban list, 12 seconds per ban turn and 15 per
    /// selection turn, so the script runs 1 + 4×12 + 4×15 = 109 seconds.
    /// </summary>
    public class BanTest1 : MonoBehaviour
    {
        /// <summary>
        /// Filled in Begin with friendly players at indexes 0 to 2; eList holds the enemy team in
        /// the same way.
        /// </summary>
        private List<BanPlayerInfo> fList = new List<BanPlayerInfo>();
        private List<BanPlayerInfo> eList = new List<BanPlayerInfo>();

        void Start()
        {
            // The coroutine is started by its name, so renaming Begin breaks this call without any
            // compile error.
            StartCoroutine("Begin");
        }

        IEnumerator Begin()
        {
            float banInterval = 12.0f;
            float selInterval = 15.0f;

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyAllBanList(
                new List<int> { 211, 212, 214, 215, 217, 301, 302, 304, 305, 410, 411, 412, 413, 414, 415 });


            // Player info is read only after this one-second wait, not at the same moment as the
            // ban list announcement.
            yield return new WaitForSeconds(1.0f);

            // Later steps index up to [2] in both lists, so each team must yield three players
            // here; a null entry makes the PlayerCharID reads below throw a
            // NullReferenceException.
            for (int i = 0; i < 3; ++i )
            {
                fList.Add(cybeZo.TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.TeamType_Friended, i));
                eList.Add(cybeZo.TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.TeamType_Enemiy, i));
            }


            // Ban turns alternate friendly, enemy, friendly, enemy, always through the first
            // player of each team; the second argument is 15 for every ban turn and 20 for every
            // selection turn.
            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(fList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(eList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(fList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(eList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            // Selection turns go to enemy 0, then friendly 0 and 1 together, then enemy 1 and 2,
            // then friendly 2, so each of the six players appears exactly once.
            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { eList[0].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { fList[0].PlayerCharID, fList[1].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { eList[1].PlayerCharID, eList[2].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { fList[2].PlayerCharID}, 20);
            yield return new WaitForSeconds(selInterval);

        }
    }

    /// <summary>
    /// Short-paced variant with the same turn order as BanTest1: six ids in the ban list and
    /// 5-second ban and 8-second selection intervals, for a run of 1 + 4×5 + 4×8 = 53 seconds.
    /// </summary>
    public class BanTest2 : MonoBehaviour
    {
        private List<BanPlayerInfo> fList = new List<BanPlayerInfo>();
        private List<BanPlayerInfo> eList = new List<BanPlayerInfo>();

        void Start()
        {
            StartCoroutine("Begin");
        }

        IEnumerator Begin()
        {
            float banInterval = 5.0f;
            float selInterval = 8.0f;

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyAllBanList(new List<int> { 211, 212, 214, 215, 217, 301 });


            yield return new WaitForSeconds(1.0f);

            for (int i = 0; i < 3; ++i)
            {
                fList.Add(cybeZo.TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.TeamType_Friended, i));
                eList.Add(cybeZo.TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(TeamType.TeamType_Enemiy, i));
            }


            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(fList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(eList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(fList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(eList[0].PlayerCharID, 15);
            yield return new WaitForSeconds(banInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { eList[0].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { fList[0].PlayerCharID, fList[1].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { eList[1].PlayerCharID, eList[2].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

            cybeZo.TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(new List<int> { fList[2].PlayerCharID }, 20);
            yield return new WaitForSeconds(selInterval);

        }
    }
}
