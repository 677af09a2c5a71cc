/*
 * Shows a panel listing StoreItem packages. Show plays the open animation, registers back-key
 * handling and fills one PackageListItem per store item under the table root. Hide plays the same
 * clip with its flag set to false and waits for the clip's length, then collapses every row before
 * hiding the base panel. Rows call RepositionTable when their Desc section opens or closes.
 * Escape, the return button and a click on the panel itself all close it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Helper;

using cybeZo;
using selneRo.Project;

public class PackageListPanel : NGUIBasePanel 
{
	#region 引用
    private Transform mRoot;
	private GameObject mItemPrefab;

	private UITable mTable;

	private Animation mAnimation;
	/// <summary>
	/// Clip played on both show and hide; its length sets the hide delay.
	/// </summary>
	private string mAnimName = "StoreCloudMineAnimation";

    private List<StoreItem> mStoreList;
    #endregion

    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
		InitData();
        InitComponent();
    }
	
	private void InitXData() 
	{
		XDataPackageListPanel mXData = base.GetComponent<XDataPackageListPanel>();
		if (mXData != null) 
		{
			base.enabled = mXData.enabled;
            mRoot = mXData.root;
		}

		if(mRoot)
		{
			mTable = mRoot.GetComponent<UITable>();
		}
	}

	private void InitData()
	{
		mItemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["PackageListItem"],typeof(GameObject));
	}

    private void InitComponent()
    {
		Transform mTrans = transform;
        mAnimation = mTrans.animation;

        GameObject ReturnButton = UITools.GetUIGameObject(mTrans,"Anchor/Anim/ReturnButton");
		if(ReturnButton)
		{
			UIEventListener.Get(ReturnButton).onClick = OnClickReturn;
		}

		//实际点击效果为返回
		UIEventListener.Get(gameObject).onClick = OnClickReturn;
    }

    public void Show(List<StoreItem> list)
    {
        base.Show();

		// Registers this panel for back-key checks by instance ID and name; Hide resets the same
		// registration.
		ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

		// Stopping first lets the open clip restart even while a hide animation is still playing.
		if(mAnimation != null && mAnimation.isPlaying)
			mAnimation.Stop();

		UIAnimationHelper.Instance.PlayAnimation(mAnimation, mAnimName, true,1f);    

        mStoreList = list;
        if (mStoreList != null) 
        {
           ShowList();
        }
    }

	void Update()
	{
		// Escape closes the panel only while the back-key manager reports support for this
		// instance.
		if(ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID())
		   && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickReturn(null);
		}
	}
	
    /// <summary>
    /// Returns true at once; the base Hide runs later, at the end of PlayHideAnimation.
    /// </summary>
    public override bool Hide()
    {
		ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(),this.gameObject.name);

		StartCoroutine("PlayHideAnimation");
        return true;
    }

	private IEnumerator PlayHideAnimation()
	{
		if(mAnimation != null)
		{
			if(mAnimation.isPlaying)
				mAnimation.Stop();
		
			UIAnimationHelper.Instance.PlayAnimation(mAnimation,mAnimName,false,1f);

			yield return new WaitForSeconds(mAnimation[mAnimName].length);
		}

		// Rows are collapsed before hiding so the list reopens with every Desc section closed.
		Reset();

		base.Hide();
	}

	private void Reset()
	{
		if(mRoot != null)
		{
			for (int i = 0; i < mRoot.childCount; i++) 
			{
				Transform child = mRoot.GetChild(i);
				PackageListItem item = child.GetComponent<PackageListItem>();
				if(item != null)
				{
					item.SetDetailState(false);
				}
			}
		}
	}

	private void ShowList()
	{
		if(mRoot == null || mStoreList == null || mItemPrefab == null)	return;

		// The loop stops at childCount in case fewer children exist. The parent scroll view is
		// then told to reset its position, and no error occurs if nothing handles the message.
		UIHelper.PreparePrefab(mRoot, mStoreList.Count,mItemPrefab);
		for (int i = 0; i < mStoreList.Count; i++) 
		{
			if(i >= mRoot.childCount)
				break;
			Transform child = mRoot.GetChild(i);
		    PackageListItem item = child.GetComponent<PackageListItem>();
			if(item != null)
			{
				item.ShowItemInfo(mStoreList[i]);
			}
		}
		//水平翻页滚动面板
		mRoot.parent.SendMessage("ResetPosition",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Called by rows after their height changes; lays out the table now and then runs
	/// UITools.DelayFresh on it as a coroutine.
	/// </summary>
	public void RepositionTable()
	{
		if(mTable != null)
		{
			mTable.Reposition();
			StartCoroutine(UITools.DelayFresh(mTable.transform));
		}
	}

    #region OnClick
    void OnClickReturn(GameObject go)
    {
        Hide();
    }
    #endregion
}
