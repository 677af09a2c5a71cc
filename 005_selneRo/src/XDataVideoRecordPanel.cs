/*
 * Panel holding two record-option buttons (can-record and auto-record), with Awake passing its
 * class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataVideoRecordPanel : XDataNGUIBasePanel
{
	public GameObject objCanRecordButton;
	public GameObject objAutoRecordButton;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
