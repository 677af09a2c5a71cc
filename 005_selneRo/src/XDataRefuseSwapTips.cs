/*
 * Holds title and tip labels and an animation for a refuse-swap tip. It binds by type name on
 * Awake.
 */
using UnityEngine;

public class XDataRefuseSwapTips : MonoBehaviour
{
	#region SerializeField

	public UILabel titleLabel;
	public UILabel tipsLabel;
	public Animation mAnimation;
	#endregion

	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}
}
