/*
 * Weekly award message row with name, tag, root and gem count; bound in Awake.
 */
using UnityEngine;

public class XDataWeekAwardMsgItem : MonoBehaviour
{
    public UILabel name;
    public GameObject tag;
    public GameObject root;
    
    public UILabel gemNum;
    private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
