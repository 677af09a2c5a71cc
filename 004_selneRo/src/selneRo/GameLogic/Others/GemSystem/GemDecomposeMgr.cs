/*
 * Sends the instance IDs of the gems to decompose as a hall request; on a zero result in the reply
 * it updates the stone count, removes the gems named in the reply and then raises onDecomposeOK.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>Decomposing gems into gem stones.</summary>
    public class GemDecomposeMgr
    {
        public event Action onDecomposeOK;

        private GemSystem m_owner;

        public GemDecomposeMgr(GemSystem owner)
        {
            m_owner = owner;
        }

        public void RequestDecompose(List<int> instanceIDs)
        {
            JsonData body = HallRequest.NewBody();
            JsonData list = HallRequest.NewList();
            foreach (int id in instanceIDs)
                list.Add(id);
            body["list"] = list;
            HallRequest.Send(GemSystem.MSG_DECOMPOSE, body);
        }

        /// <summary>The gems the server took.</summary>
        public void OnDecompose(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            GemItemMgr.SetStones(data);
            // Removes the IDs the reply lists rather than those sent, and RemoveInstances has
            // already rebuilt the shown lists before onDecomposeOK runs.
            m_owner.itemMgr.RemoveInstances(HallRequest.GetList(data, "list").ConvertAll(j => (int)j));
            if (onDecomposeOK != null)
                onDecomposeOK();
        }
    }
}
