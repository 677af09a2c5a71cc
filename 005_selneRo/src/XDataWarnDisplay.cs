/*
 * Pairs a red-point object with a WarnPlaceType value, and Awake passes its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

using System;

	public class XDataWarnDisplay : MonoBehaviour
	{
		public GameObject RedPoint;
		public WarnPlaceType Type;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}
	}
