/*
 * Shows a list of up to four report reasons for a character and sends the chosen one as a report
 * event. On Awake it reads each reason's string ID and reason ID from the Lua manager, and links
 * the first four children of "Center" to those reasons by position. Show stores the character ID,
 * registers back-key handling and fills the labels. A click on a reason finds its reason ID by
 * matching the clicked object against the stored children, raises the event, calls
 * OnReportCallback and hides the panel. Escape or the return button also hides it, and Hide undoes
 * the back-key registration made in Show.
 */
using System;
using selneRo.GameLogic.UILogic;
using cybeZo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class ReportPanel : NGUIBasePanel
	{
		public const int MAX_REASON_COUNT = 4;
		public const int REASON_DATA_COUNT = 2;
		
		BaseBattleEnd mBattleEnd = null;
		
		public delegate void ReportDelegateHandler(int charId);
		public event ReportDelegateHandler OnReportCallback;
		
		/// <summary>
		/// Row i holds reason i's string ID in column 0 and its reason ID in column 1, read from
		/// reason index i + 1.
		/// </summary>
		private int[,] mReasonArray = new int[MAX_REASON_COUNT, REASON_DATA_COUNT];
		
		private UILabel[] mReasonLabelArray = new UILabel[MAX_REASON_COUNT];
		private GameObject[] mReasonObjArray = new GameObject[MAX_REASON_COUNT];

        private int mCharId = 0;
        		
		protected override void Awake()
        {
			base.Awake();
			
			Init();
		}
		
		public  void Show(int CharId)
        {
            mCharId = CharId;
			base.Show();
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
			
			ShowReportReason();
		}
		
		void Update(){
			// Escape closes the panel only while the platform manager reports back-key support for
			// this instance, which Show turns on and Hide resets.
			if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape) ){
				OnClickReturn(null);
			}		
		}
	
		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);
			return base.Hide();
		}
		
		private void Init()
		{
			_InitComponent();
			InitReasonDataArray();
		}
		
		private void _InitComponent()
		{
			Transform t = transform;
			
			Transform goButtonReturn = t.Find("Bottom/Button_Return");
			if(goButtonReturn != null)
			{
				UIEventListener.Get(goButtonReturn.gameObject).onClick = OnClickReturn;
			}

			Transform goBoxReason = t.Find("Center");
			if(goBoxReason != null)
			{
				InitReasonComponentArray(goBoxReason);
			}
		}
		
		private void InitReasonDataArray()
		{
			for(int i = 0; i < MAX_REASON_COUNT; ++i)
			{
				int Index = i + 1;
				int nStringID = 0;
				int nReasonID = 0;
				
			    TSingleton<UILuaManager>.GetInstance().GetReportReason(Index, out nStringID, out nReasonID);
				
				mReasonArray[i,0] = nStringID;
				mReasonArray[i,1] = nReasonID;
			}
		}
		
		private void InitReasonComponentArray(Transform parent)
		{
			if(parent == null)
			{
				Debug.LogError("The Parent Transform is Null!");
				return;
			}
			
			int nChildCount = parent.childCount;
			for(int i = 0; i < nChildCount; ++i)
			{
				// Children past the fourth are ignored, and child order decides which reason each
				// child reports: child i uses row i of mReasonArray.
				if(i >= MAX_REASON_COUNT) break;

				Transform childTransform = parent.GetChild(i);
				if(childTransform != null)
				{
					UIEventListener.Get(childTransform.gameObject).onClick = OnClickReason;
					mReasonObjArray[i] = childTransform.gameObject;
					
					UILabel label = childTransform.Find("Label").GetComponent<UILabel>();
					if(label != null)
					{
						mReasonLabelArray[i] = label;
					}
				}	
			}
		}
		
		private void ShowReportReason()
		{
			int nArrayCount = mReasonLabelArray.Length;
			for(int i = 0; i < nArrayCount; ++i)
			{
				// Length counts every element of the 4x2 array (8), so the four labels set the
				// real bound of this loop.
				if(i >= mReasonArray.Length) break;
				
				int nStringID = mReasonArray[i, 0];
				
				if(mReasonLabelArray[i] != null)
				{
				    mReasonLabelArray[i].text = UIStringHelper.GetUIStringInfo(nStringID);
				}
			}
		}

		private void OnClickReason(GameObject go)
		{
			int nReasonID = GetReasonID(go);
			
			BattleReportParam evt = new BattleReportParam();
			evt.CharID = mCharId;
			// The reason ID is narrowed to short, and a click that matches no stored child sends
			// -1.
			evt.Reason = (short)nReasonID;
			TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ON_REPOST_PLAYER,evt);
			
			// The callback runs after the event is raised and before the panel hides.
			if(OnReportCallback!=null)
            {
                OnReportCallback(mCharId);
            }

			Hide();
		}

        int GetReasonID(GameObject go)
		{
			if(go != null)
			{
				int nArrayCount = mReasonObjArray.Length;
				for(int i = 0;i < nArrayCount; ++i)
				{
					if(go == mReasonObjArray[i])
					{
						return mReasonArray[i,1];
					}	
				}
			}
			
			// Returns -1 when go is null or matches none of the stored children.
			return -1;
		}
		
		private void OnClickReturn(GameObject go)
		{
			Hide();			
		}	
	}
}
