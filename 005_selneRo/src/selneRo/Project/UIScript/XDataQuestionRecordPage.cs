/*
 * Holds an item root, a background sprite, a clipping panel, a scroll view and a left margin, and
 * binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;



namespace selneRo.Project.UIScript
{
	public class XDataQuestionRecordPage : MonoBehaviour
	{
		public Transform itemRoot;
		public UISprite rightBg;
		public UIPanel clipPanel;
		public UIScrollView scrollView;
		
		//动态响应滚动条显示的对象
		public int leftEdgeSpace = 35;//左侧边距
		
		void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
		}

		// Use this for initialization
		void Start () 
		{
		}
	}
}
