/*
 * Adds a button, a switch tag, a green marker and a linked panel to the inherited type and key;
 * Awake runs base.Awake before its own bind call.
 */
using UnityEngine;
using selneRo;


public class XDataBooleanSetting : XDataBaseSystemSetting
{
	public GameObject button;
	public Transform switchTag;
	public GameObject green;
	public GameObject relevanceSetting; //关联的面板(光效，粒子聊天面板)
	

	protected override void Awake ()
	{
		base.Awake ();
		
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
