/*
 * Exposes a hero UITexture to the Inspector and, in Awake, passes its runtime class name and
 * GameObject to the CodeUpdateManager singleton's bind.
 */
using UnityEngine;

public class XDataAcquireHeroPanel : XDataNGUIBasePanel
{
	public UITexture hero;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
