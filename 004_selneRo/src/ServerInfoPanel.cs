/*
 * Panel that hides itself in Start and, when destroyed, removes UpdateDelay from RemoteManager's
 * ServerDelay listeners.
 */
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;
using UnityEngine;
using UnityEngine.Events;

public class ServerInfoPanel : NGUIBasePanel
{
	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		Hide();
	}

	public void ShowState(string state)
	{
	}

	public void ShowDelay(string delay)
	{
	}

	public void ShowTime(string time)
	{
	}

	public void UpdateDelay(int cur, int last)
	{
	}

	private void OnDestroy()
	{
		RemoteManager.GetInstance().ServerDelay.RemoveListener(UpdateDelay);
	}
}
