/*
 * Holds player, service and content labels for one question record, plus two tunable values, and
 * binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo;



namespace selneRo.Project.UIScript
{
	// 问题记录条目的数据
	public class XDataQuestionRecordItem : MonoBehaviour
	{
		public UILabel lbPlayerName;
		public UILabel lbServiceName;
		public UILabel lbContent;
		
		//数据接收时候用到的几个信息。
		public string defaultServiceName = string.Empty;
		/// <summary>
		/// Defaults to 80; a value serialized in the inspector overrides it.
		/// </summary>
		public int totalEdgeSpace = 80;
		void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
		}

		// Use this for initialization
		void Start () {
		}
	}
}
