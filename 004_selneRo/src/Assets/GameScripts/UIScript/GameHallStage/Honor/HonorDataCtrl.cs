/*
 * Keeps per-honor-type leaderboards for the honor screen, one set for friends and one for kings,
 * with each list created on first access and then reused. The Init methods clear and refill that
 * same list object from PlayerHonorSystem, sort it and number it, so a list obtained earlier from
 * GetFriendList or GetKingList sees the new contents. Kings are ordered by HonorRank, and friends
 * by PlayerHonorSystem.SortHonor. UpdateFriendHonor rebuilds friend data for Pvp and Three before
 * reloading both lists, while UpdateMyHonorInfo patches only the local player's entry into those
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.HonorSystem;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager;
using evvaRa.Charactor;
using selneRo.Project;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

namespace Assets.GameScripts.UIScript.GameHallStage.Honor
{
    public class HonorDataCtrl
    {
        /// <summary>
        /// Keyed by honor type; the lists stay owned here and are changed in place, never replaced.
        /// </summary>
        private Dictionary<HonorTypeDefine, List<PlayerHonorInfo>> mFriendDict = new Dictionary<HonorTypeDefine, List<PlayerHonorInfo>>();
        private Dictionary<HonorTypeDefine, List<PlayerHonorInfo>> mKingDict = new Dictionary<HonorTypeDefine, List<PlayerHonorInfo>>();

        public List<PlayerHonorInfo> GetFriendList(HonorTypeDefine type)
        {
            if (!mFriendDict.ContainsKey(type))
                mFriendDict.Add(type, new List<PlayerHonorInfo>());

            return mFriendDict[type];
        }

        public List<PlayerHonorInfo> GetKingList(HonorTypeDefine type)
        {
            if (!mKingDict.ContainsKey(type))
                mKingDict.Add(type, new List<PlayerHonorInfo>());

            return mKingDict[type];
        }

        public void InitKingInfo(HonorTypeDefine type)
        {
            if (!mKingDict.ContainsKey(type))
                mKingDict.Add(type, new List<PlayerHonorInfo>());

            List<PlayerHonorInfo> list = mKingDict[type];
            list.Clear();
            list.AddRange(PlayerHonorSystem.GetInstance().kingMgr.GetKingList(type));
            // Sorting must come before SetSortRank because SortRank is taken from list position;
            // List.Sort is not stable, so players with equal HonorRank may come out in any order.
            SortListByRank(list);
            SetSortRank(list);
        }

        public void InitFriendInfo(HonorTypeDefine type)
        {
            if (!mFriendDict.ContainsKey(type))
                mFriendDict.Add(type, new List<PlayerHonorInfo>());
            
            List<PlayerHonorInfo> list = mFriendDict[type];
            list.Clear();
            list.AddRange(PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorList(type));
            SortListByInfo(list);
            SetSortRank(list);
        }

        public void UpdateFriendHonor()
        {
            //Pvp
            PlayerHonorSystem.GetInstance().friendMgr.CreateFriendHonor(HonorTypeDefine.Pvp);
            //3V3
            PlayerHonorSystem.GetInstance().friendMgr.CreateFriendHonor(HonorTypeDefine.Three);

            InitFriendInfo(HonorTypeDefine.Pvp);
            InitFriendInfo(HonorTypeDefine.Three);
        }

        public void UpdateMyHonorInfo()
        {
            PlayerHonorSystem.GetInstance().friendMgr.UpdateMyHonorFromeCharBattleInfo(HonorTypeDefine.Pvp);
            // The local entry is read back after UpdateMyHonorFromeCharBattleInfo so it carries
            // the latest battle info; a null result leaves the friend list untouched.
            PlayerHonorInfo info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.Pvp, UserData.GetInstance().charId);
            UpdateHonorInfo(HonorTypeDefine.Pvp, info);

            PlayerHonorSystem.GetInstance().friendMgr.UpdateMyHonorFromeCharBattleInfo(HonorTypeDefine.Three);
            PlayerHonorInfo info1 = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.Three, UserData.GetInstance().charId);
            UpdateHonorInfo(HonorTypeDefine.Three, info1);
        }

        private void UpdateHonorInfo(HonorTypeDefine type ,PlayerHonorInfo info)
        {
            if (info == null)
                return;

            // Upserts by PlayerID, either replacing the matching entry at its index or appending
            // at the end; the list is not re-sorted and SortRank values are not reassigned here.
            List<PlayerHonorInfo> list = GetFriendList(type);
            PlayerHonorInfo friendInfo = list.Find(data => data.PlayerID == info.PlayerID);
            if (friendInfo == null)
            {
                list.Add(info);
            }
            else
            {
                list[list.IndexOf(friendInfo)] = info;
            }
        }

        private void SortListByInfo(List<PlayerHonorInfo> list)
        {
            if (list == null)
                return;

            list.Sort(delegate(PlayerHonorInfo p1, PlayerHonorInfo p2)
            {
                return PlayerHonorSystem.GetInstance().SortHonor(p1, p2);
            });
        }

        private void SortListByRank(List<PlayerHonorInfo> list)
        {
            if (list == null)
                return;

            list.Sort(delegate(PlayerHonorInfo p1, PlayerHonorInfo p2)
            {
                if (p1.HonorRank < p2.HonorRank)
                {
                    return -1;
                }
                else if (p1.HonorRank > p2.HonorRank)
                {
                    return 1;
                }
                return 0;
            });
        }

        private void SetSortRank(List<PlayerHonorInfo> list)
        {
            if (list == null)
            {
                UnityEngine.Debug.LogError("Set Sort Rank: The list is null");
                return;
            }

            int count = list.Count;
            // Ranks are one-based and follow list order, e.g. three entries get SortRank 1, 2 and
            // 3; an empty list assigns nothing.
            for (int i = 0; i < count; i++)
            {
                list[i].SortRank = i + 1;
            }
        }
    }
}
