/*
 * Prepare-battle panel with an int click-slot sound ID, a scroll view and a recommend tag select
 * state. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPrepareBattlePanel : XDataNGUIBasePanel
	{
		public int clickSlotSoundID;
		public UIScrollView scrollView;
		public XDataUIItemSelectState recommendTagSelectState;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}

		private void Start()
		{
		}
	}
}
