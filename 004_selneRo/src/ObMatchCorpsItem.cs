/*
 * Shows one team's entry in an observer match list. Awake copies widget references from an
 * XDataObMatchCorpsItem on the same GameObject. ShowItemInfo then writes an OBTeamInfo into those
 * widgets, skipping any widget that is missing, and finishes by filling the member-name labels.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.OB;
using cybeZo;

public class ObMatchCorpsItem : MonoBehaviour
{
    UITexture mIconTex;
    UILabel mNameLb;
    UILabel mScoreLb;
    UILabel[] mMemberNames;
    UILabel mCorpsIDLb;

    void Awake()
    {
        var mXData = GetComponent<XDataObMatchCorpsItem>();
        if (mXData != null)
        {
            enabled = mXData.enabled;
            mIconTex = mXData.icon;
            mNameLb = mXData.name;
            mScoreLb = mXData.score;
            mMemberNames = mXData.memberNames;
            mCorpsIDLb = mXData.corpsID;
        }
    }

    public void ShowItemInfo(OBTeamInfo info)
    {
        if (mIconTex)
        {
            // The download request and the later GetTexture call build the same key (OB_TEAM,
            // TeamServerID, HeadIcon + ".jpg"), so both must change together. The texture is only
            // assigned inside the callback, at 100x100.
            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.OB_TEAM, info.TeamServerID,
             info.HeadIcon + ".jpg",
             (obj) =>
                 {
                     mIconTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.OB_TEAM
                         , info.TeamServerID, info.HeadIcon + ".jpg", 100, 100);
                 }, string.Empty);
        }
        if (mNameLb)
        {
            mNameLb.text = info.TeamName;
        }
        if (mScoreLb)
        {
            mScoreLb.text = info.Score.ToString();
        }
        if (mCorpsIDLb != null)
        {
            mCorpsIDLb.text = "(ID:" + info.TEAMID + ")";
        }
        
        SetPlayersInfo(info.mLstPlayerInfos);
    }

    /// <summary>
    /// Member labels are filled in order up to the shorter of the two lengths. For example, 5
    /// labels and 3 players set labels 0 to 2 and leave labels 3 and 4 with whatever text they
    /// already had.
    /// </summary>
    private void SetPlayersInfo(List<OBPlayerInfo> list)
    {
        // A null list logs an error and leaves every label unchanged.
        if (list == null)
        {
            Debug.LogError("The player list is null!");
            return;
        }

        int count = list.Count;
        if (mMemberNames != null)
        {
            for (int i = 0, imax = mMemberNames.Length; i < imax; i++)
            {
                if (i >= count) break;

                if (mMemberNames[i] != null)
                {
                    mMemberNames[i].text = list[i].PlayerName;
                }
            }
        }
    }

}
