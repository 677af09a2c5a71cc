/*
 * Base holder for battle notices whose virtual Awake binds the runtime type name.
 */
using UnityEngine;

public class XDataBaseBattleNotice : MonoBehaviour {
	public	GameObject		root;
	public Animation noticeAnimation;
	// Use this for initialization
    protected virtual void Awake(){
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
