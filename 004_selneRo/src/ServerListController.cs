/*
 * Decides which server category each list area shows. InitData copies the category keys from
 * RemoteDataMgr's server dictionary. After a frame delay, DelayInit gathers the ServerListDisplay
 * on each configured object, then SetServerListType asks GetTypeByIndex for a category per slot
 * and tells each display to show it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.RemoteScript.DataMgr;
using cybeZo;

public class ServerListController : MonoBehaviour 
{
    GameObject[] mServerListTypeObjs;

    ServerListDisplay[] mServerListDisplays;

    //服务器类型列表
    List<RemoteDataMgr.ServerType> mTypeList = new List<RemoteDataMgr.ServerType>();

    void Awake()
    {
        XDataServerListController xdata = GetComponent<XDataServerListController>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            this.mServerListTypeObjs = xdata.serverListType;
        }
    }

    void Start()
    {
        this.InitData();
        // mIsInitFinished is set only by DelayInit, so on the first Start this branch is not taken
        // and the coroutine path runs. An inactive object never starts the coroutine and shows no
        // lists.
        if (mIsInitFinished)
        {
            SetServerListType();
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                // Started by method name, so renaming DelayInit breaks this call.
                StartCoroutine("DelayInit");
            }
        }
    }

    bool mIsInitFinished = false;

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        if (mServerListTypeObjs != null)
        {
            int count = mServerListTypeObjs.Length;
            mServerListDisplays = new ServerListDisplay[count];
            for (int i = 0; i < count; i++)
            {
                // A slot object without a ServerListDisplay leaves a null entry, which
                // SetServerListType skips.
                mServerListDisplays[i] = mServerListTypeObjs[i].GetComponent<ServerListDisplay>();
            }
        }

        mIsInitFinished = true;
        SetServerListType();
    }
    private void InitData()
    {
        IDictionary<RemoteDataMgr.ServerType, List<RemoteDataMgr.ServerListInfo>> srvLDic = TSingleton<RemoteDataMgr>.GetInstance().serverDic;
        if (srvLDic != null)
        {
            // The list is cleared only when the dictionary exists; a null dictionary keeps any
            // earlier types.
            mTypeList.Clear();
            foreach (RemoteDataMgr.ServerType key in srvLDic.Keys)
            {
                this.mTypeList.Add(key);
            }
        }
    }

    private void SetServerListType()
    {
        if (mServerListDisplays != null)
        {
            bool isTwoType = mServerListDisplays.Length > 1;

            int lengh = this.mServerListDisplays.Length;
            for (int i = 0; i < lengh; i++)
            {
                ServerListDisplay display = this.mServerListDisplays[i];
                if (display != null)
                {
                    display.ShowServerList(GetTypeByIndex(i));
                }
            }
        }
    }

    //获取服务器列表显示
    //一个服务器：最上显示
    //两个服务器：上：0 下：1
    public RemoteDataMgr.ServerType GetTypeByIndex(int index)
    {
        // With more than one category the result depends on position, not on mTypeList contents:
        // index 0 is New, 1 is Recommend, and any other index falls through to Recommend. With
        // exactly one category, slot 0 gets that category. Any index at or past the category count
        // also gets Recommend, which covers every index when there are no categories.
        int typeCount = this.mTypeList.Count;
        if (index < typeCount)
        {
            if (this.mTypeList.Count > 1)
            {
                switch (index)
                {
                    case 0:
                        return RemoteDataMgr.ServerType.New;
                    case 1:
                        return RemoteDataMgr.ServerType.Recommend;
                    default:
                        break;
                }
            }
            else
            {
                return this.mTypeList[index];
            }
        }

        return RemoteDataMgr.ServerType.Recommend;
    }
}
