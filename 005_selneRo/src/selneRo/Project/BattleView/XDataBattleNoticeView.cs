/*
 * Notice view component whose only work is binding its type name and GameObject in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.BattleView
{
	public class XDataBattleNoticeView : MonoBehaviour
	{	
        // Use this for initialization
        void Awake()
        {	
        	CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
		
        void Start()
        {
        }
	}
}
