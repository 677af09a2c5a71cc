/*
 * Equipment bag view. It holds edit, console, ok and reset objects, a hero list root, a rank
 * button, a hero-select animation, a hero button and icon, a mask, and a slot per equipment item.
 * Bound on Awake.
 */
using System;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPrepareEquipmentBag : MonoBehaviour
	{
		/// <summary>
		/// Sizes items to six slots.
		/// </summary>
		private const int MaxEquipmentNum = 6;

		public GameObject Edit;

		public GameObject Console;

		public GameObject Ok;

		public GameObject Reset;

		public GameObject HeroListRoot;

		public GameObject PrepareBattleRankButton;

		public Animation selectHeroPanelAnimation;

		public GameObject HeroButton;

		public UITexture HeroIcon;

		public GameObject mask;

		/// <summary>
		/// Six slots only for a newly added component. A serialized array on the prefab or scene
		/// replaces it with its own length.
		/// </summary>
		public GameObject[] items = new GameObject[MaxEquipmentNum];

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
		
		private void Start()
		{
		}
	}
}
