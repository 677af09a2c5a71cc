/*
 * Shows a scrollable description page with a back button that hides it; every Show first resets
 * the scroll view and its clip offset so the text opens at the top.
 */
using PlayerUIManager;
using UnityEngine;

public class LeagueDescriptionPanel : NGUIBasePanel
{
	private UIScrollView sv;

	private UIPanel panel;

	private GameObject backButton;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Awake()
	{
		this.sv = base.transform.Find("Scroll View").GetComponent<UIScrollView>();
		this.panel = base.transform.Find("Scroll View").GetComponent<UIPanel>();
		this.backButton = base.transform.Find("Return/Anc/ReturnButton").gameObject;
		// The back button is wired only if it was found; Find itself is not null-checked, so a
		// missing path fails in Awake.
		if (this.backButton)
		{
			UIEventListener.Get(this.backButton).onClick = new UIEventListener.VoidDelegate(this.onClickBackButton);
		}
	}

	public override void Show()
	{
		if (this.sv != null)
		{
			this.sv.ResetPosition();
			this.panel.clipOffset = Vector2.zero;
			this.panel.transform.localPosition = Vector3.zero;
		}
		base.Show();
	}

	private void onClickBackButton(GameObject go)
	{
		this.Hide();
	}
}
