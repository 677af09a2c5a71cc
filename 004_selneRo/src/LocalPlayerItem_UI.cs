/*
 * Shows one player in the local room list. UpdateShow stores the Summoner, fills the name label
 * and icon, and shows ReadyState or WaitState from IsReady. An icon missing from the cache is
 * requested from SummonerIconMgr, and the download callback reads the cache again. A coroutine
 * started from UpdateShow waits for the end of the frame, finds the CloseButton child and sets its
 * active state from host and identity checks.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.Others;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;

public class LocalPlayerItem_UI : MonoBehaviour
{
    public UILabel Name;
    public UITexture Icon;
    public GameObject ReadyState;
    public GameObject WaitState;
    public GameObject closeButton;

    public int currentCharID { get; private set; }
    public Summoner currentPlayer { get; private set; }


    PlayerState currentState;

    bool isInitFinish = false;

    public enum PlayerState
    {
        Wait = 0,
        Ready,
    }



    #region 接口

    public void UpdateShow(Summoner player)
    {
        // A null player leaves the previous player and display unchanged.
        if (player == null)
        {
            return;
        }
       
        currentPlayer = player;
        currentCharID = player.Id;
        _SetPlayerInfo();
        Debug.Log("mac ==" + player.Mac + " ,is ready =" + player.IsReady);
        currentState = player.IsReady ? PlayerState.Ready : PlayerState.Wait;
        _UpdatePlayerStateInfo(currentState);
        if (!isInitFinish)
        {
            StartCoroutine("DelayInit");
        }
    }
    /// <summary>
    /// Only the ready/wait indicators revert to Wait; currentState and the stored player keep their
    /// values.
    /// </summary>
    public void ResetPlayerItemInfo()
    {
        if (currentPlayer != null)
        {
            _UpdatePlayerStateInfo(PlayerState.Wait);
        }
    }


    void _UpdatePlayerStateInfo(PlayerState state)
    {
        if (currentPlayer != null)
        {
            bool isReady = state == PlayerState.Ready ? true : false;
            NGUITools.SetActive(ReadyState, isReady);
            NGUITools.SetActive(WaitState, !isReady);

        }
    }

    void _SetPlayerInfo()
    {

        if (currentPlayer != null)
        {

            if (Name)
            {
                Name.text = string.Format("{0}", currentPlayer.Name);
            }

            if (Icon)
            {
                // The server id is the top byte of SrvID: 0x05000123 shifted right by 24 gives 5.
                int srvId = currentPlayer.SrvID >> 24;
                Texture2D tex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(srvId, currentPlayer.HeadID.ToString());
                // On a cache miss the icon is requested as HeadID plus ".jpg", and
                // _OnHttpDownloadNearComplete repeats this same cache lookup.
                if (null != tex)
                {
                    this.Icon.mainTexture = tex;
                }
                else
                {
                    //请求服务器下载icon
                    TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(srvId, currentPlayer.HeadID.ToString() + ".jpg", _OnHttpDownloadNearComplete);

                }
            }
                
        }
        
    }

    void _OnHttpDownloadNearComplete(object param)
    {
        // Reads currentPlayer when the download completes, so if UpdateShow switched players in
        // the meantime, the new player's icon is looked up.
        int srvId = currentPlayer.SrvID >> 24;
        Texture2D tex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(srvId, currentPlayer.HeadID.ToString());
        if (null != tex && Icon)
        {
            this.Icon.mainTexture = tex;
        }
    }

    #endregion

    IEnumerator DelayInit()
    {
        // Runs after the frame in which UpdateShow started it. A child named CloseButton, if
        // found, replaces the inspector reference.
        yield return new WaitForEndOfFrame();
        Transform closeBtnTrans = transform.FindChild("CloseButton");
        if (closeBtnTrans != null)
        {
            closeButton = closeBtnTrans.gameObject;
        }
        Summoner self = ZapyaAndroid.Instance.getMySummoner();
       
        if (closeButton != null)
        {
            if (ZapyaAndroid.Instance.bHost)
            {
                if (self != null && currentPlayer != null && self.Id == currentPlayer.Id)
                {
                    closeButton.SetActive(false);
                }
                else
                {
                    closeButton.SetActive(false);
                }
             
            }
            else
            {
                closeButton.SetActive(false);
            } 
        }
    }
    void closeButtonClick(GameObject go)
    {
        Debug.Log("踢出房间");
        isInitFinish = false;
    }
    /// <summary>
    /// Copies references from XDataLocalPlayerItem_UI when present. closeButton is not copied;
    /// DelayInit looks it up later.
    /// </summary>
    protected  void Awake()
    {
        XDataLocalPlayerItem_UI xData = GetComponent<XDataLocalPlayerItem_UI>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.Name = xData.Name;
            this.Icon = xData.Icon;
            this.ReadyState = xData.ReadyState;
            this.WaitState = xData.WaitState;
         }
    }
}
