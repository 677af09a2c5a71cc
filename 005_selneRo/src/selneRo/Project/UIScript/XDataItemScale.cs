/*
 * Scaling settings for a target transform. Move direction defaults to Vertical, scale limits run
 * from 0.8 to 1.2, and the max-scale distance is 350. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataItemScale : MonoBehaviour
	{
		public Transform scaleTarget;
		public MoveDirection mMoveDirection = MoveDirection.Vertical;
		public float maxScale = 1.2f;
		public float minScale = 0.8f;
		public float maxScaleDistance = 350f;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
	}
}
